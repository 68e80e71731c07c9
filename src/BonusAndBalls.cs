/*
 * Pairs a bonus-visibility flag with a ball count, built either directly from both values or from
 * a data row through rowToEntity.
 */
using System;
using System.Data;

[System.Serializable]
public class BonusAndBalls {

	public bool showBonus;
	public int  numBalls;

	public BonusAndBalls(bool showBonus, int numBalls) {
		this.showBonus= showBonus;
		this.numBalls = numBalls;
	}
	
	public BonusAndBalls(DataRow row) {
		rowToEntity(row);
	}

	public virtual BonusAndBalls rowToEntity( DataRow row ) {
		showBonus = Convert.ToBoolean(row["matchId"]);
		numBalls = Convert.ToInt32(row["numBalls"]);	
		return this;
	}
}
