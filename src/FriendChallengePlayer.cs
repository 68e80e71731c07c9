/*
 * Maps one database row onto a serializable record of a player id, a pack name and an integer
 * difficulty, read by column name.
 */
using Boo.Lang.Runtime;

[System.Serializable]
public class FriendChallengePlayer
{
	public string playerId;
	public string pack;
	public int difficulty;
	
    public FriendChallengePlayer() {}

    public FriendChallengePlayer(DataRow row) {
        rowToEntity(row);
    }

    public virtual FriendChallengePlayer rowToEntity(DataRow row) {
		playerId =  (string) row["playerId"];
		pack =  (string) row["pack"];
		difficulty =  RuntimeServices.UnboxInt32(row["difficulty"]);
		
        return this;
    }
}
