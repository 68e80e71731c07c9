/*
 * Describes an energy tile by its type alone and, unlike the drink tile, does not override id.
 */
using System;

[Serializable]
public class EnergyTileData : TileData
{
    public EnergyTileType tileType;

    public EnergyTileData(EnergyTileType tileType)
    {
        this.tileType = tileType;
    }


    [Serializable]
    public enum EnergyTileType
    {
        EnergyPack,
        UpgradeCoach,
        PromoVideo,
        None
    }
}
