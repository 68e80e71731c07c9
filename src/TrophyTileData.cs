/*
 * Wraps one trophy as tile data for a list renderer.
 */
using System;
using UnityEngine;

[Serializable]
public class TrophyTileData : TileData
{
	public STTrophy trophy;

	public TrophyTileData (STTrophy trophy)
	{
		this.trophy = trophy;
	}
}
