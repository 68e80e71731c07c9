/*
 * Holds a stored practice result and converts it from a DataRow, where the two score lists arrive
 * as comma-separated integer text, and back to that text through scoreToStr.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class BestResultPractice
{
	public string matchId;

	public int attempts;

	public bool complete;

	public int stars;

	public bool syncRequired;

	public List<int> playerScore;

	public List<int> opponentScore;

	/// <summary>
	/// A freshly built result starts flagged for sync, while the row constructor takes the stored
	/// flag instead.
	/// </summary>
	public BestResultPractice() => syncRequired = true;

	public BestResultPractice(DataRow row) => rowToEntity(row);

	public virtual BestResultPractice rowToEntity(DataRow row)
	{
		matchId = (string)RuntimeServices.Coerce(row["matchId"], typeof(string));
		attempts = RuntimeServices.UnboxInt32(row["attempts"]);
		complete = RuntimeServices.UnboxBoolean(row["complete"]);
		stars = RuntimeServices.UnboxInt32(row["stars"]);
		syncRequired = RuntimeServices.UnboxBoolean(row["syncRequired"]);
		string[] array = null;
		int num = 0;
		// Any failure while parsing, such as an empty or non-numeric entry, leaves the list null
		// rather than partly filled.
		try
		{
			playerScore = new List<int>();
			array = row["playerScore"].ToString().Split(',');
			num = 0;
			while (num < array.Length)
			{
				playerScore.Add(int.Parse(array[num]));
				num++;
			}
		}
		catch (Exception)
		{
			playerScore = null;
		}

		try
		{
			opponentScore = new List<int>();
			array = row["opponentScore"].ToString().Split(',');
			for (num = 0; num < array.Length; num++)
			{
				opponentScore.Add(int.Parse(array[num]));
			}
		}
		catch (Exception)
		{
			opponentScore = null;
		}

		return this;
	}

	/// <summary>
	/// Joins values with commas and no trailing comma, so [6, 4] gives "6,4"; a null or empty list
	/// gives an empty string.
	/// </summary>
	public virtual string scoreToStr(List<int> score)
	{
		string text = string.Empty;
		if (!RuntimeServices.EqualityOperator(score, null))
		{
			int count = score.Count;
			for (int i = 0; i < count; i++)
			{
				text = RuntimeServices.op_Addition(text, score[i].ToString());
				if (i < count - 1)
				{
					text = RuntimeServices.op_Addition(text, ",");
				}
			}
		}
		return text;
	}
}
