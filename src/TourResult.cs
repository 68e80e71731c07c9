/*
 * Holds one match result with its points and per-set scores, filled from JSON or a DataRow.
 * scoreToStr turns a score list back into the comma-separated text that rowToEntity reads.
 */
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Data;

[System.Serializable]
public class TourResult
{
	public string matchId;
	public int result;
	public int performancePoints;
	public int tourPoints;

	public List<int> playerScore;
	public List<int> opponentScore;
	
	public bool syncRequired;

	public TourResult()
	{
		// New results start as needing sync; the DataRow constructor takes the stored flag
		// instead.
		syncRequired = true;
	}
	
	public TourResult(DataRow row)
	{
		rowToEntity(row);
	}

	public virtual  int totalPoints
	{
		get{
			return performancePoints + tourPoints;
		}
	}
	
	/// <summary>
	/// Reads only matchId, result and the two point values, with no fallbacks, so a missing or
	/// non-integer value throws. Both score lists stay null.
	/// </summary>
	static public TourResult parseJSON(JSONClass json)
	{
		TourResult tourResult = new TourResult();

		tourResult.matchId = json["matchId"];
		tourResult.result = int.Parse(json["result"]);
		tourResult.tourPoints =	int.Parse(json["tourPoints"]);
		tourResult.performancePoints = int.Parse(json["performancePoints"]);
		
		return tourResult;
	}
	
	public virtual  TourResult rowToEntity(DataRow row)
	{
		matchId = (string)row["matchId"];
		result = System.Convert.ToInt32(row["round"]);
		tourPoints = System.Convert.ToInt32(row["tourPoints"]);
		performancePoints = System.Convert.ToInt32(row["performancePoints"]);
		
		string[] strArray = null;
		int i = 0;
		string str = null;
		
		try{
			playerScore = new List<int>();
			str = (string)row["playerScore"];
			// Any part that is not an integer makes the whole list null rather than partial. This
			// includes the single empty part produced by an empty string.
			strArray = str.Split((","[0]));
			for (i = 0; i < strArray.Length; i++)
				playerScore.Add(int.Parse((strArray[i])));
		}catch (System.Exception){
			playerScore = null;
		}
		
		try{
			opponentScore = new List<int>();
			str = (string)row["opponentScore"];
			strArray = str.Split((","[0]));
			for (i = 0; i < strArray.Length; i++)
				opponentScore.Add(int.Parse((strArray[i])));
		}catch (System.Exception){
			opponentScore = null;
		}
		
		strArray = null;
		
		syncRequired = System.Convert.ToBoolean(row["syncRequired"]);
		return this;
	}
	
	/// <summary>
	/// Joins with commas and no trailing separator, so [6, 4, 7] gives "6,4,7". Null or empty gives
	/// an empty string.
	/// </summary>
	public virtual  string scoreToStr(List<int> score)
	{
		string str = string.Empty;
		if (score != null)
		{
			int count = score.Count;
			for (int i = 0; i < count; i++)
			{
				str = (str + score[i]);
				if (i < (count - 1))
					str = (str + ",");
			}
		}
		return str;
	}
}
