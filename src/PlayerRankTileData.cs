/*
 * Turns a leaderboard entry or a friend entry into the display fields of a player rank tile. The
 * four constructors copy name, rank, id, online profile and avatar from either a PlayerRank or an
 * STFriend's player, with or without a character model. Each constructor clears hideLine. The
 * tile's id is always the player's id as a string.
 */
using System;

[Serializable]
public class PlayerRankTileData : TileData
{
    public string name;
    public int pointInt;
    public int rankInt;
    public string playerId;
    public string onlineProfile;
    public bool hideLine;
    public STAvatar avatar;
    public CharacterModel characterModel;
    /// <summary>
    /// These fields are static, so every tile shares one male and one female model instead of
    /// holding its own.
    /// </summary>
    [NonSerialized] public static CharacterModel male;
    [NonSerialized] public static CharacterModel female;

    public PlayerRankTileData(PlayerRank playerRank)
    {
        name = playerRank.displayName;
        pointInt = playerRank.points;
        rankInt = playerRank.rank;
        playerId = playerRank.playerid.ToString();
        onlineProfile = playerRank.onlineProfile;
        hideLine = false;
        id = playerId;
        avatar = playerRank.avatar;
        characterModel = null;
    }

    public PlayerRankTileData(PlayerRank playerRank, CharacterModel model)
    {
        name = playerRank.displayName;
        pointInt = playerRank.points;
        rankInt = playerRank.rank;
        playerId = playerRank.playerid.ToString();
        onlineProfile = playerRank.onlineProfile;
        hideLine = false;
        id = playerId;
        avatar = playerRank.avatar;
        characterModel = model;
    }

    /// <summary>
    /// A friend entry brings no points here, so pointInt is set to 0 and the rank comes from the
    /// caller.
    /// </summary>
    public PlayerRankTileData(STFriend friend, int rank, CharacterModel model)
    {
        name = friend.player.displayName;
        pointInt = 0;
        rankInt = rank;
        playerId = friend.player.playerId.ToString();
        onlineProfile = friend.player.onlineProfile;
        hideLine = false;
        id = playerId;
        avatar = friend.player.avatar;
        characterModel = model;
    }

    public PlayerRankTileData(STFriend friend, int rank)
    {
        name = friend.player.displayName;
        pointInt = 0;
        rankInt = rank;
        playerId = friend.player.playerId.ToString();
        onlineProfile = friend.player.onlineProfile;
        hideLine = false;
        id = playerId;
        avatar = friend.player.avatar;
        characterModel = null;
    }

    /// <summary>
    /// The setter ignores its value, so assigning id in the constructors or in TourTileData leaves
    /// it reading playerId.
    /// </summary>
    public override object id
    {
        get { return playerId; }
        set { }
    }

    public virtual void TourTileData(string id)
    {
        this.id = id;
    }
}
