/*
 * Holds the stored score breakdown of one match for both sides plus a latitude and longitude,
 * filled from a data row by rowToEntity.
 */
using System;
using System.Data;


[System.Serializable]
public class DailyMatchStats {

	public string id;
	public string playerScore;
	public int playerSets;
	public int playerGames;
	public int playerPoints;
	public string opponentScore;
	public int opponentSets;
	public int opponentGames;
	public int opponentPoints;
	public double latitude;
	public double longitude;

	public DailyMatchStats () {
	}
	
	public DailyMatchStats(DataRow row) {
		rowToEntity(row);
	}

	public virtual DailyMatchStats rowToEntity( DataRow row ) {

		id 				= (string) row["id"];
		// Score text is kept as stored, while sets, games and points are converted to int for each
		// side.
		playerScore		= (string)row["playerScore"];
		playerSets		= Convert.ToInt32(row["playerSets"]);
		playerGames 	= Convert.ToInt32(row["playerGames"]);
		playerPoints 	= Convert.ToInt32(row["playerPoints"]);
		opponentScore		= (string)row["opponentScore"];
		opponentSets		= Convert.ToInt32(row["opponentSets"]);
		opponentGames 	= Convert.ToInt32(row["opponentGames"]);
		opponentPoints 	= Convert.ToInt32(row["opponentPoints"]);
		latitude 		= Convert.ToDouble(row["latitude"]);
		longitude 		= Convert.ToDouble(row["longitude"]);

		return this;
	}
}
