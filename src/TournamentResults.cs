using System;
using SimpleJSON;

/// <summary>
/// The whole field of one tournament: every player's TournamentResult for one season and tour
/// ("mensTour" or "womensTour"), as submitted to and fetched from the server.
/// </summary>
[Serializable]
public class TournamentResults
{
	public string playerId;
	public int matchId;
	public int seasonId;
	public string tourId;
	public UnityScript.Lang.Array results;
	public bool syncRequired;

	public TournamentResults()
	{
		results = new UnityScript.Lang.Array();
	}

	/// <summary>
	/// Reads the submit shape (playerId, matchId, season, tourId, results); the season is also
	/// accepted as "seasonId". Each result row keeps its own seasonId and tournamentId, and falls
	/// back to the tournament's when it has none.
	/// </summary>
	public static TournamentResults parseJSON(JSONClass json)
	{
		TournamentResults tournamentResults = new TournamentResults();
		tournamentResults.playerId = json["playerId"];
		try
		{
			tournamentResults.matchId = int.Parse(json["matchId"]);
		}
		catch (Exception)
		{
			tournamentResults.matchId = 0;
		}
		try
		{
			tournamentResults.seasonId = int.Parse(json["season"] != null ? json["season"] : json["seasonId"]);
		}
		catch (Exception)
		{
			tournamentResults.seasonId = 0;
		}
		tournamentResults.tourId = json["tourId"];
		foreach (JSONNode row in json["results"].Childs)
		{
			TournamentResult result = TournamentResult.parseJSON((JSONClass)row);
			if (result.seasonId == 0) result.seasonId = tournamentResults.seasonId;
			if (result.tournamentId == 0) result.tournamentId = tournamentResults.matchId;
			tournamentResults.results.Add(result);
		}
		return tournamentResults;
	}
}
