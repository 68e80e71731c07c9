/*
 * Holds one best slam result for a player (rounds won and times won) and fills it from a data row,
 * taking slamId from the row's matchId column.
 */
using System;
using System.Data;

[System.Serializable]
public class BestResultSlam {

	public string slamId;
	public string playerId;
	public int roundsWon;
	public int timesWon;

	public BestResultSlam () {
	}

	public BestResultSlam( DataRow row ) {
		rowToEntity( row );
	}

	public virtual BestResultSlam rowToEntity( DataRow row ) {
		slamId = (string)row["matchId"];
		playerId = (string)row["playerId"];
		roundsWon = Convert.ToInt32(row["roundsWon"]);
		timesWon = Convert.ToInt32(row["timesWon"]);
		return this;
	}

}
