/*
 * Holds an energy drink store tile as a string id and the pack it offers.
 */
using System;

[Serializable]
public class EnergyDrinkTileData : TileData
{
    public string _id;
    public EnergyDrinkTileType tileType;

    public EnergyDrinkTileData(string id, EnergyDrinkTileType tileType)
    {
        this.id = id;
        this.tileType = tileType;
    }

    /// <summary>
    /// Backed by _id. The setter casts, so a non-string value throws InvalidCastException, while
    /// null is stored as is.
    /// </summary>
    public override object id
    {
        get { return _id; }
        set { _id = (string) value; }
    }


    [Serializable]
    public enum EnergyDrinkTileType
    {
        ThreePackTile,
        SixPackTile,
        TwentyPackTile,
        None
    }
}
