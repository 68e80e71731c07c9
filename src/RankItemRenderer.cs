/*
 * Fills a leaderboard row from RankTileData with the name, formatted rank and points, and an arrow
 * turned by rank movement. The current user's row is recoloured and named from the stored player
 * account. A null data value hides the row, and any other value shows it and rebuilds it.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RankItemRenderer : ItemRenderer
{
	[NonSerialized]
    public static Signal0 onDetailClicked = new Signal0();

    public new static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/RankTile", typeof(RankItemRenderer));
	}
	
	public override void Awake() {}
	
	public RankTileData tileData;

	public tk2dUIItem uiItem;

	public tk2dTextMesh displayName;

	public tk2dTextMesh points;

	public tk2dTextMesh rank;

	public GameObject line;

	public tk2dSprite arrow;

	public override void prepareTile()
	{
		// When the data has no name, the row falls back to a generated label built from the player
		// id.
		if (!string.IsNullOrEmpty(tileData.name))
		{
			displayName.text = tileData.name;
		}
		else
		{
			displayName.text = "PLAYER" + tileData.playerId;
		}
		// A negative rankInt leaves the rank and points text as they were.
		if (tileData.rankInt >= 0)
		{
			// Any rank above 999,999,999 shows a capped label. Smaller ranks use group separators,
			// for example 12345 becomes "12,345" under an invariant-style format.
			rank.text = ((tileData.rankInt > 999999999) ? "10,000,000,000+" : tileData.rankInt.ToString("n0"));
			points.text = $"{tileData.pointInt.ToString("n0")} {StringsStore.Get("pts")}";
		}
		if (tileData.previousRank > 0)
		{
			// A higher rank number than before, meaning a worse place, turns the arrow 180°. An
			// equal rank turns it 270°, and a lower number leaves it at 0°.
			if (tileData.rankInt > tileData.previousRank)
			{
				arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
			}
			else if (tileData.rankInt == tileData.previousRank)
			{
				arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 270f);
			}
			else
			{
				arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			}
		}
		else
		{
			// When there is no previous rank (zero or below), the arrow shows the same 270° as an
			// unchanged rank.
			arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 270f);
		}
		if (RuntimeServices.EqualityOperator(tileData.id, "user"))
		{
			Color32 color = new Color32((byte)38, (byte)46, (byte)130, byte.MaxValue);
			displayName.color = color;
			rank.color = color;
			points.color = color;
			PlayerAccount playerAccount = App.Instance().storeManager.accountStore.retrievePlayer();
			string text = null;
			// The account's first and last names are used only when lastName is present; otherwise
			// displayName is used, all upper-cased.
			text = ((!string.IsNullOrEmpty(playerAccount.lastName)) ? $"{playerAccount.firstName.ToUpper()} {playerAccount.lastName.ToUpper()}" : playerAccount.displayName.ToUpper());
			displayName.text = text;
		}
		else
		{
			Color32 color2 = new Color32((byte)0, (byte)154, (byte)206, byte.MaxValue);
			displayName.color = color2;
			rank.color = color2;
			points.color = color2;
		}
	}

	public override void setData(TileData data)
	{
		if (!RuntimeServices.EqualityOperator(data, null))
		{
			if (!gameObject.active)
			{
				gameObject.SetActive(true);
			}
			// Data of another TileData subtype becomes null here.
			tileData = data as RankTileData;
			prepareTile();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public override TileData getData()
	{
		return tileData;
	}
	
	private void OnTileClick()
	{
		
	}
	
	public override float length
	{
		get
		{
			return 2.8f;
		}
	}
}
