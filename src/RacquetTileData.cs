/*
 * Holds a racquet as a store tile shows it: colours, owned and in-use flags, price, name, shown
 * and actual stats, and description, keyed by a string id. racquetToRacquetTile builds one from a
 * Racquet and looks up the name and description by its id.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class RacquetTileData : TileData
{
    public string _id;
    public Color lowColor;
    public Color highColor;
    public bool bought;
    public bool inUse;
    public double price;
    public string title;
    public double accuracy;
    public double power;
    public double actualAccuracy;
    public double actualPower;
    public string description;


    public RacquetTileData(string id, Color lowColor, Color highColor, bool bought, double price, string title,
        double accuracy, double power, double actualAccuracy, double actualPower, string description)
    {
        this.id = id;
        this.lowColor = lowColor;
        this.highColor = highColor;
        this.bought = bought;
        this.price = price;
        this.title = title;
        this.accuracy = accuracy;
        this.power = power;
        this.description = description;
        this.actualAccuracy = actualAccuracy;
        this.actualPower = actualPower;
    }

    /// <summary>
    /// The display values become accuracy and power, and the racquet's factors become
    /// actualAccuracy and actualPower. bought is false, the price is a fixed literal, and inUse is
    /// left false.
    /// </summary>
    public static RacquetTileData racquetToRacquetTile(Racquet racquet)
    {
        return new RacquetTileData(racquet.id, racquet.lowlightColour, racquet.highlightColour, false, 2.69f,
            Racquets.getDisplayNameFromRacquetId(racquet.id), racquet.displayAccuracy, racquet.displayPower,
            racquet.accuracyFactor, racquet.powerFactor, Racquets.getDescriptionFromRacquetId(racquet.id));
    }


    public override object id
    {
        get { return _id; }
        set { _id = (string) value; }
    }
}
