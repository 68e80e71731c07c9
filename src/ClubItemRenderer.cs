/*
 * Builds tappable club-menu tiles and forwards a tap, or an STClicked call, to the selected signal
 * together with the tile's data. create picks a prefab from the tile id, and setData stores the
 * data and wires the click handler.
 */
using System;
using UnityEngine;

[Serializable]
public class ClubItemRenderer : ItemRenderer
{
	public ClubTileData tileData;
	public Signal1 selected;
	public tk2dUIItem uiItem;
	
	public ClubItemRenderer() {
		selected = new Signal1 (typeof (ClubTileData));
	}
	
	public static Component create (TileData data) {

		string prefab;

		// An unknown id gives null, and both the friend and ranking ids share the friend prefab.
		switch (data.id as string) {

		case "clothing"	:	prefab = "Tiles/ClubTileClothing";	break;
		case "menuTrophy"	:	prefab = "Tiles/ClubTileTrophy";		break;
		case "menuRacquet"	:	prefab = "Tiles/ClubTileRacquet";	break;
		case "menuShoe"		:	prefab = "Tiles/ClubTileShoe";		break;
		case "menuFriend"	:	prefab = "Tiles/ClubTileFriend";		break;
		case "menuRanking"	:	prefab = "Tiles/ClubTileFriend";		break;
		default				:	return null;

		}

		return STUtils.createObject (prefab, typeof (ClubItemRenderer));

	}
	
	public override void Awake ()
	{
		uiItem = this.gameObject.GetComponent<tk2dUIItem> ();
	}
	
	public override void prepareTile ()
	{
		// Removing the handler before adding it keeps a single subscription when setData runs more
		// than once.
		uiItem.OnClick -= new Action( OnTileClick );
		uiItem.OnClick += new Action( OnTileClick );
	}
	
	public override void setData (TileData data)
	{
		tileData = data as ClubTileData;
		prepareTile ();
	}
	
	public override TileData getData ()
	{
		return tileData;
	}
	
	private void OnTileClick ()
	{
		selected.dispatch (tileData);
	}

	public override float length {
		get { return 15; }
	}

	/// <summary>
	/// Routes an external click through the same dispatch as a tap.
	/// </summary>
	public override void STClicked ()
	{
		this.OnTileClick ();
	}
}
