/*
 * Holds what a main menu tile needs to draw one kind of entry, keyed by a string id. The kind can
 * be a promo, a tour, an exhibition or daily match, or a match config. Each constructor sets the
 * id plus the fields of one kind and leaves the rest null or default. The updateState overloads
 * rewrite an existing tile in place for the exhibition and tour kinds.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class MainMenuTileData : TileData
{
    public string _id;
    public Promo promo;
    public PlayerConfig characterModel;
    public string tourTitle;
    public string tourRound;
    public int trainingLevel;
    public Color tileBackgroundColor;
    public Color tileCourtColor;
    public string tileImage;
    public ExhibitionMatch exhibitionMatch;
    public DailyMatchChallenge dailyMatch;
    public MatchConfig match;

    public MainMenuTileData(string id)
    {
        this.id = id;
    }

    public MainMenuTileData(string id, ExhibitionMatch exhibitionMatch)
    {
        this.id = id;
        this.exhibitionMatch = exhibitionMatch;
    }

    public MainMenuTileData(string id, string tourTitle, string tourRound, PlayerConfig characterModel,
        Color tileBackgroundColor, Color tileCourtColor, string tileImage)
    {
        this.id = id;
        this.characterModel = characterModel;
        this.tourTitle = tourTitle;
        this.tourRound = tourRound;
        this.tileBackgroundColor = tileBackgroundColor;
        this.tileCourtColor = tileCourtColor;
        this.tileImage = tileImage;
    }

    public MainMenuTileData(string id, MatchConfig matchConfig)
    {
        this.id = id;
        match = matchConfig;
    }

    public MainMenuTileData(string id, Promo promo)
    {
        this.id = id;
        this.promo = promo;
    }

    public MainMenuTileData(string id, DailyMatchChallenge dailyMatch)
    {
        this.id = id;
        this.dailyMatch = dailyMatch;
    }

    /// <summary>
    /// Backed by _id. The setter casts to string, so a non-string value throws
    /// InvalidCastException.
    /// </summary>
    public override object id
    {
        get { return _id; }
        set { _id = (string) value; }
    }

    /// <summary>
    /// Sets only the id and the exhibition match. Fields from an earlier kind, such as promo or
    /// tour text, keep their values.
    /// </summary>
    public virtual void updateState(string id, ExhibitionMatch exhibitionMatch)
    {
        this.id = id;
        this.exhibitionMatch = exhibitionMatch;
    }

    /// <summary>
    /// Overwrites the same tour fields that the matching constructor sets and leaves
    /// exhibitionMatch, promo, match and dailyMatch as they were.
    /// </summary>
    public virtual void updateState(string id, string tourTitle, string tourRound, PlayerConfig characterModel,
        Color tileBackgroundColor, Color tileCourtColor, string tileImage)
    {
        this.id = id;
        this.characterModel = characterModel;
        this.tourTitle = tourTitle;
        this.tourRound = tourRound;
        this.tileBackgroundColor = tileBackgroundColor;
        this.tileCourtColor = tileCourtColor;
        this.tileImage = tileImage;
    }
}
