/*
 * Describes how a match is scored (by sets, points or games) and its length, read from a data row
 * or JSON, and copies itself onto a MatchConfig, where the length becomes the set count only for
 * set scoring.
 */
using System;
using System.Data;
using UnityEngine;

[System.Serializable]
public class GameType {

	public const string sets = "sets";
	public const string points = "points";
	public const string games = "games";

	public string		scoreType;
	public int			gameLength;

	public GameType() {
		scoreType =	sets;
	}
	
	/// <summary>
	/// Always scores by sets; the length may be any value Convert.ToInt32 accepts.
	/// </summary>
	public GameType(object gameLength) {

		scoreType =	sets;
		this.gameLength = Convert.ToInt32(gameLength);
	}

	public GameType(DataRow row) {
		try {
			scoreType = (string)row["gameType"];
			gameLength = Convert.ToInt32(row["gameLength"]);
		} catch (Exception ex) {

			// On any read failure the type falls back to sets, while gameLength keeps whatever was
			// read before the failure (0 if nothing was).
			scoreType = sets;
			Debug.LogError(ex);
		}

	}

	public static GameType parseJSON(SimpleJSON.JSONClass json) { return parseJSON(json, null); }
	public static GameType parseJSON(SimpleJSON.JSONClass json, GameType gameType) {

		if (gameType == null) gameType = new GameType();

		var scoreType = (string)json["gameType"];
		// A missing or empty gameType key leaves the existing values untouched; otherwise
		// gameLength must be integer text or int.Parse throws.
		if (!string.IsNullOrEmpty(scoreType)) {
			gameType.scoreType = scoreType;
			gameType.gameLength = int.Parse((string)json["gameLength"]);
		}

		return gameType;
	}
	
	public virtual void assign(MatchConfig matchConfig) {
		if (matchConfig.gameType == null)
			matchConfig.gameType = new GameType();

		matchConfig.gameType.scoreType = scoreType;
		matchConfig.gameType.gameLength = gameLength;
		// Set scoring uses the length as the number of sets, e.g. sets with length 3 gives 3;
		// points or games scoring of any length gives 1 set.
		if (scoreType==sets)
			matchConfig.numberOfSets = gameLength;
		else
			matchConfig.numberOfSets = 1;
	}
}
