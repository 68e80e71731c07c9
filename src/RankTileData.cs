/*
 * Builds a rank tile from a leaderboard entry, a player's tournament results or a friend. It keeps
 * name, points, rank, id and an earlier rank to compare with.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable]
public class RankTileData : TileData
{
    public string name;
    public int pointInt;
    public int rankInt;
    public string playerId;
    public string onlineProfile;
    public bool hideLine;
    public int previousRank;

    public RankTileData(PlayerRank playerRank)
    {
        name = playerRank.displayName;
        pointInt = playerRank.points;
        rankInt = playerRank.rank;
        playerId = playerRank.playerid.ToString();
        onlineProfile = playerRank.onlineProfile;
        hideLine = false;
        id = playerId;
    }

    /// <summary>
    /// Takes name, points and id from the first result, so an empty list throws
    /// ArgumentOutOfRangeException. previousRank comes from the second result, and with only one
    /// result it stays 0.
    /// </summary>
    public RankTileData(List<TournamentResult> tournamentResult, int rank)
    {
        name = tournamentResult[0].playerName;
        pointInt = tournamentResult[0].cumlativePoints;
        rankInt = rank;
        playerId = tournamentResult[0].playerId;
        id = tournamentResult[0].playerId;
        if (tournamentResult.Count >= 2)
            previousRank = tournamentResult[1].rank;
    }

    public RankTileData(STFriend friend, int rank, int previousRank)
    {
        name = friend.player.displayName;
        pointInt = friend.points;
        rankInt = rank;
        playerId = friend.player.playerId;
        id = friend.player.playerId;
        this.previousRank = previousRank;
    }

    /// <summary>
    /// The setter discards its value, so id always reads playerId.
    /// </summary>
    public override object id
    {
        get { return playerId; }
        set { }
    }
}
