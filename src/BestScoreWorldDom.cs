/*
 * Holds a best score with set and game counts, a won flag and a star count, filled from a data
 * row; rowToEntity overwrites the fields in place and returns the same instance, so one object can
 * be refilled from successive rows.
 */
using System;
using System.Data;

[System.Serializable]
public class BestScoreWorldDom {

	public string		matchId;
	public string 		scoreText;
	public int 			matchStatsId;
	public int 			gameDifference;
	public int 			gameCount;
	public int			setDifference;
	public int 			setCount;
	public bool			won;
	public int 			stars;

	public BestScoreWorldDom () {
	}
	
	public BestScoreWorldDom( DataRow row ) {
		rowToEntity( row );
	}

	public virtual BestScoreWorldDom rowToEntity( DataRow row ) {

		matchId = (string) row["matchId"];
		scoreText = (string) row["scoreText"];
		gameDifference = Convert.ToInt32(row["gameDifference"]);
		gameCount = Convert.ToInt32(row["gameCount"]);
		setDifference = Convert.ToInt32(row["setDifference"]);
		setCount = Convert.ToInt32(row["setCount"]);
		// Convert.ToBoolean accepts a bool, a number (any non-zero is true) or the text
		// True/False, so the won column may use any of these.
		won = Convert.ToBoolean(row["won"]);
		stars = Convert.ToInt32(row["stars"]);
			
		return this;
	}
}
