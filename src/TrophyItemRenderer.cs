/*
 * Displays a trophy tile with the date it was won and its image. A click dispatches selected with
 * the tile's data, not the renderer. The click handler is hooked once in Awake, so prepareTile can
 * run many times without adding handlers.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class TrophyItemRenderer : ItemRenderer
{
	public new static TrophyItemRenderer create(TileData data)
	{
		return (TrophyItemRenderer)STUtils.createObject("Tiles/TrophyTile", typeof(TrophyItemRenderer));
	}

	public readonly Signal1 selected;

	public TrophyTileData tileData;

	public tk2dUIItem uiItem;

	public BoxCollider box;

	public tk2dTextMesh time;

	public SmartSprite trophyImage;

	public TrophyItemRenderer()
	{
		selected = new Signal1(typeof(TrophyTileData));
	}

	public override void Awake()
	{
		uiItem = gameObject.GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnTileClick;
	}

	public override float length
	{
		get
		{
			// The length comes from the collider width, unlike the fixed lengths of the other
			// tiles.
			return box.size.x;
		}
	}

	public override void prepareTile()
	{
		// The trophy time is read as a Unix timestamp in seconds and cast to uint before it is
		// converted to a DateTime.
		DateTime dateTime = timestamp.unixTimeStampToDateTime((uint)tileData.trophy.time);
		// The date is written month/day/two-digit year, for example 03/07/21.
		time.text = dateTime.ToString("MM/dd/yy");
		trophyImage.load(tileData.trophy.image.normalURL, "trophySilhouette");
	}

	public override void setData(TileData data)
	{
		tileData = data as TrophyTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	private void OnTileClick()
	{
		selected.dispatch(tileData);
	}

	public override void OnDestroy()
	{
		tileData = null;
		uiItem = null;
	}
}
