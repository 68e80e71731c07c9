/*
 * Shows a tournament schedule row with title, points and status text from TourScheduleTileData.
 * The row is greyed when the data asks for it. setData casts the data and redraws at once.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class TourScheduleItemRenderer : ItemRenderer
{
	public new static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/TourScheduleTile", typeof(TourScheduleItemRenderer));
	}

	public TourScheduleTileData tileData;

	public tk2dTextMesh title;

	public tk2dTextMesh points;

	public tk2dTextMesh status;

	public override void prepareTile()
	{
		TourScheduleItemRenderer tourScheduleItemRenderer = this;
		title.text = tileData.title;
		points.text = tileData.points.ToString();
		status.text = tileData.status;
		// Colours change only when the flag is set; otherwise the prefab's colours stay.
		if (tileData.setTextColorToGrey)
		{
			tourScheduleItemRenderer.setTextColorToGrey();
		}
	}

	public override void setData(TileData data)
	{
		tileData = data as TourScheduleTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public override void OnDestroy()
	{
		tileData = null;
	}

	public override float length
	{
		get
		{
			// Fixed row length of 2.3 units.
			return 2.3f;
		}
	}

	private void setTextColorToGrey()
	{
		// Hex 9A9A9A is a mid grey; all three text fields share it.
		Color color = STCommon.HexToRGB("9A9A9A");
		title.color = color;
		status.color = color;
		points.color = color;
	}
}
