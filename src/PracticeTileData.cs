/*
 * Holds a practice tile's match, lock and completion state, stars and both sides' scores.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PracticeTileData : TileData
{
    public MatchConfig match;
    public bool isLocked;
    public bool isCompleted;
    public int stars;
    public List<int> playerScore;
    public List<int> opponentScore;

    public PracticeTileData()
    {
    }


    /// <summary>
    /// Every instance reports the same id, and any assignment to it is discarded.
    /// </summary>
    public override object id
    {
        get { return "practiceTile"; }
        set { }
    }
}
