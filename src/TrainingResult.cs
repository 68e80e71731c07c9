using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A training (practice) level result as sent to and fetched from the server. Scores are games per
/// set, sent as comma-joined text ("6,4") like the practice table stores them.
/// </summary>
[Serializable]
public class TrainingResult
{
	public string matchId;
	public string playerId;
	public string result;
	public List<int> playerScore;
	public List<int> opponentScore;

	public TrainingResult()
	{
	}

	/// <summary>
	/// From a row of the practice table.
	/// </summary>
	public TrainingResult(string playerId, DataRow row)
	{
		this.playerId = playerId;
		matchId = row["matchId"].ToString();
		result = Convert.ToBoolean(row["complete"]) ? "complete" : "incomplete";
		playerScore = scoreFromString(row["playerScore"] as string);
		opponentScore = scoreFromString(row["opponentScore"] as string);
	}

	public static TrainingResult parseJSON(JSONClass json)
	{
		TrainingResult trainingResult = new TrainingResult();
		trainingResult.matchId = json["matchId"];
		trainingResult.playerId = json["playerId"];
		trainingResult.result = json["result"];
		trainingResult.playerScore = scoreFromString(json["playerScore"]);
		trainingResult.opponentScore = scoreFromString(json["opponentScore"]);
		return trainingResult;
	}

	public virtual Hashtable toHashtable()
	{
		Hashtable data = new Hashtable();
		data["playerId"] = playerId;
		data["matchId"] = matchId;
		data["result"] = result;
		data["playerScore"] = scoreToString(playerScore);
		data["opponentScore"] = scoreToString(opponentScore);
		return data;
	}

	private static string scoreToString(List<int> score)
	{
		return score == null ? string.Empty : string.Join(",", score);
	}

	/// <summary>
	/// Empty or unreadable text gives null, as the practice row reader does.
	/// </summary>
	private static List<int> scoreFromString(string text)
	{
		if (string.IsNullOrEmpty(text)) return null;
		try
		{
			return new List<string>(text.Split(',')).ConvertAll(s => int.Parse(s));
		}
		catch (Exception)
		{
			return null;
		}
	}
}
