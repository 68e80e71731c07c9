/*
 * Collects the current match's fields one at a time from string key/value pairs.
 */
#pragma warning disable 1591
using System;

[Serializable]
public class CurrentMatchData
{
	public string matchId;

	public string matchGameMode;

	public int matchGameLevel;

	public string matchEngineState;

	public string matchPlayerId;

	public string matchOpponentId;

	public int matchStartTime;
	public int seasonId;

	public CurrentMatchData()
	{
	}

	/// <summary>
	/// Keys must match exactly and unknown keys are ignored. The three integer fields use
	/// int.Parse, so a non-numeric value throws and leaves that field unchanged.
	/// </summary>
	public virtual void Set(string id, string value)
	{
		switch (id)
		{
			case "matchGameLevel":
				matchGameLevel = int.Parse(value);
				break;
			case "matchId":
				matchId = value;
				break;
			case "matchGameMode":
				matchGameMode = value;
				break;
			case "matchEngineState":
				matchEngineState = value;
				break;
			case "matchPlayerId":
				matchPlayerId = value;
				break;
			case "matchOpponentId":
				matchOpponentId = value;
				break;
			case "matchStartTime":
				matchStartTime = int.Parse(value);
				break;
			case "seasonId":
				seasonId = int.Parse(value);
				break;
		}
	}
}
