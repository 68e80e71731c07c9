using System;
using UnityEngine;

/// <summary>
/// Shop tile for a kit, built from a Clothes config row; bought and inUse are set by the menu.
/// </summary>
[Serializable]
public class ClotheTileData : TileData
{
    public string _id;
    public bool bought;
    public bool inUse;
    public bool female;
    public Color primaryColor;
    public Color secondaryColor;
    public int position;

    public ClotheTileData(Clothes clothes)
    {
        this.id = clothes.id;
        this.primaryColor = clothes.kitColour;
        this.secondaryColor = clothes.kitSecondaryColour;
        this.female = clothes.female;
        this.position = clothes.position;
    }

    /// <summary>
    /// Setter casts to string, so assigning any other type throws InvalidCastException.
    /// </summary>
    public override object id
    {
        get { return _id; }
        set { _id = (string) value; }
    }
}
