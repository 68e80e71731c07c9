/*
 * Holds a shoe as a store tile shows it: two colours, owned and in-use flags, price, name, shown
 * and actual stats, and description, keyed by a string id. shoeToShoeTile builds one from a Shoe
 * and picks male or female stats by the female flag on the player account held by App.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class ShoeTileData : TileData
{
    public string _id;
    public Color color1;
    public Color color2;
    public bool bought;
    public bool inUse;
    public double price;
    public string title;
    public double reaction;
    public double speed;
    public double actualReaction;
    public double actualSpeed;
    public string description;

    public ShoeTileData(string id, Color color1, Color color2, bool bought, double price, string title, double reaction,
        double speed, double actualReaction, double actualSpeed, string description)
    {
        this.id = id;
        this.color1 = color1;
        this.color2 = color2;
        this.bought = bought;
        this.price = price;
        this.title = title;
        this.reaction = reaction;
        this.speed = speed;
        this.description = description;
        this.actualReaction = actualReaction;
        this.actualSpeed = actualSpeed;
    }

    public static ShoeTileData shoeToShoeTile(Shoe shoe)
    {
        // Read once and used for all four stat picks. When it is true, displayReactionTimeFemale
        // goes to reaction and reactionTimeFemale goes to actualReaction, and running speed
        // follows the same pattern. Otherwise the male values are used.
        var isFemale = App.Instance().storeManager.accountStore.playerAccount.female;
        return new ShoeTileData(shoe.id, shoe.color1, shoe.color2, false, 2.69f, Shoes.getDisplayNameFromShoeId(shoe.id),
            !isFemale ? shoe.displayReactionTimeMale : shoe.displayReactionTimeFemale,
            !isFemale ? shoe.displayRunningSpeedMale : shoe.displayRunningSpeedFemale,
            !isFemale ? shoe.reactionTimeMale : shoe.reactionTimeFemale,
            !isFemale ? shoe.runningSpeedMale : shoe.runningSpeedFemale,
            Shoes.getDisplayDescriptionFromShoeId(shoe.id));
    }


    public override object id
    {
        get { return _id; }
        set { _id = (string) value; }
    }
}
