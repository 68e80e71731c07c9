/*
 * Holds a club best score (match id, score text, game difference and game count), filled from a
 * data row either by the DataRow constructor or by calling rowToEntity on an existing instance,
 * which returns the same object.
 */
using System;
using System.Data;

[System.Serializable]
public class BestScoreClub {

	public string		matchId;
	public string 		scoreText;
	public int 			gameDifference;
	public int 			gameCount;

	public BestScoreClub () {
	}
	
	public BestScoreClub( DataRow row ) {
		rowToEntity( row );
	}

	public virtual BestScoreClub rowToEntity( DataRow row ) {

		matchId = (string) row["matchId"];
		scoreText = (string) row["scoreText"];
		gameDifference = Convert.ToInt32(row["gameDifference"]);
		gameCount = Convert.ToInt32(row["gameCount"]);

		return this;
	}
}
