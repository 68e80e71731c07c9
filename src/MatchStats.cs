/*
 * Holds one recorded match with both sides' scores and the time it happened.
 */
using System;

[System.Serializable]
public class MatchStats {

	public int id;
	public MatchConfig match;
	public ScoreConfig playerScore;
	public ScoreConfig opponentScore;
	public DateTime time;

	public MatchStats() {
	}
}
