/*
 * Maps one row of the matches table onto a serializable record: identity and venue fields as
 * strings, level and set count as integers, and tuning values as doubles. Filling happens through
 * rowToEntity, which the row constructor calls, so a subclass override of rowToEntity also runs
 * during construction.
 */
using Boo.Lang.Runtime;

[System.Serializable]
public class MatchStoreItem
{
	public string id;
	public string gameMode;
	public int level;
	public string venueId;
	public string playerId;
	public string opponentId;
	
	public int numberOfSets;
	public double runSpeed;
	public double serveSpeed;
	public double smashSpeed;
	public double forehandSpeed;
	public double backhandSpeed;
	public double followThroughTime;
	public double reactionTime;
	public double accuracy;
	public double netApproachProbability;
	
    public MatchStoreItem() {}

    public MatchStoreItem(DataRow row) {
        rowToEntity(row);
    }

    /// <summary>
    /// Columns are read by name, so a missing column or a value of the wrong type fails here
    /// instead of later. Numeric columns go through the Boo runtime unboxing helpers rather than
    /// direct casts. These helpers convert whatever numeric type the row holds to int or double.
    /// </summary>
    public virtual MatchStoreItem rowToEntity(DataRow row) {
		id =  (string) row["id"];
		gameMode =  (string) row["gameMode"];
		level =  RuntimeServices.UnboxInt32(row["level"]);
		venueId =  (string) row["venueId"];
		playerId =  (string) row["playerId"];
		opponentId =  (string) row["opponentId"];
		
		numberOfSets = RuntimeServices.UnboxInt32(row["numberOfSets"]);
		runSpeed = RuntimeServices.UnboxDouble(row["runSpeed"]);
		serveSpeed = RuntimeServices.UnboxDouble(row["serveSpeed"]);
		forehandSpeed = RuntimeServices.UnboxDouble(row["forehandSpeed"]);
		backhandSpeed = RuntimeServices.UnboxDouble(row["backhandSpeed"]);
		reactionTime = RuntimeServices.UnboxDouble(row["reactionTime"]);
		accuracy = RuntimeServices.UnboxDouble(row["accuracy"]);
		
        return this;
    }
}
