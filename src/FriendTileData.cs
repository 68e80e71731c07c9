/*
 * Copies a friend entry into the display fields of a friend list tile. Both constructors read the
 * same STFriend fields and differ only in whether they store a character model. The tile's id is
 * always the player's id as a string.
 */
using System;

[Serializable]
public class FriendTileData : TileData
{
    public string name;
    public string pointInt;
    public string rankInt;
    public string playerId;
    public bool following;
    public string onlineProfile;
    public bool hideLine;
    public STFriend stFriend;
    public STAvatar avatar;
    [NonSerialized] public static CharacterModel female;
    [NonSerialized] public static CharacterModel male;
    public CharacterModel characterModel;

    public FriendTileData(STFriend playerRank, int rankInt, CharacterModel model)
    {
        name = playerRank.player.displayName;
        onlineProfile = playerRank.player.onlineProfile;
        playerId = playerRank.player.playerId.ToString();
        id = playerId;
        following = playerRank.following;
        // Stored as text, so rank 3 becomes "3". Neither constructor assigns pointInt, so it stays
        // null.
        this.rankInt = rankInt.ToString();
        hideLine = false;
        stFriend = playerRank;
        avatar = playerRank.player.avatar;
        characterModel = model;
    }

    public FriendTileData(STFriend playerRank, int rankInt)
    {
        name = playerRank.player.displayName;
        onlineProfile = playerRank.player.onlineProfile;
        playerId = playerRank.player.playerId.ToString();
        id = playerId;
        following = playerRank.following;
        this.rankInt = rankInt.ToString();
        hideLine = false;
        stFriend = playerRank;
        avatar = playerRank.player.avatar;
        characterModel = null;
    }


    /// <summary>
    /// The setter discards its value. Assigning id, as the constructors and TourTileData do, leaves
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
