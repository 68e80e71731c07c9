/*
 * Holds one player's result in a season's tournament, filled from a DataRow or from JSON, and
 * clone makes a separate instance. Setting round also sets result to the same value, so both parse
 * paths fill result through round.
 */
using System;
using SimpleJSON;
using System.Data;
using Boo.Lang;

[System.Serializable]
public class TournamentResult
{
	public int seasonId;
	
	public int tournamentId;
	
	public string playerId;
	
	int _round;
	
	public int points;
	
	public int seedId;
	
	public int cumlativePoints;
	
	public bool syncRequired;
	
	public int result;

	public string playerName;

	public int rank;
	public int tokensAcheived;
	
	public TournamentResult()
	{
	}
	
	public TournamentResult(DataRow row)
	{
		rowToEntity(row);
	}

	/// <summary>
	/// Copies the identity, round, points, seed, cumulative, sync, result, name and rank fields
	/// into a new instance. round is copied through its backing field, so result is copied on its
	/// own line.
	/// </summary>
	public virtual  TournamentResult clone()
	{
		TournamentResult dolly = new TournamentResult();

		dolly.seasonId = seasonId;
		dolly.tournamentId = tournamentId;
		dolly.playerId = playerId;
		dolly._round = _round;
		dolly.points = points;
		dolly.seedId = seedId;
		dolly.cumlativePoints = cumlativePoints;
		dolly.syncRequired = syncRequired;
		dolly.result = result;
		dolly.playerName = playerName;
		dolly.rank = rank;
		return dolly;
	}
	
	/// <summary>
	/// The setter mirrors the new round into result, so setting round to 3 leaves result at 3.
	/// </summary>
	public virtual  int round
	{
		get{
			return _round;
		}
		set{
			_round = value;
			result = round;
		}
	}
	
	/// <summary>
	/// Each column has its own try, so a missing or bad value becomes 0, empty or false without
	/// stopping the rest. result is set only through round, and playerName is not read from the
	/// row.
	/// </summary>
	public virtual  TournamentResult rowToEntity(DataRow row)
	{
		try{
            seasonId = System.Convert.ToInt32(row["seasonId"]);
        }catch (System.Exception){
            seasonId = 0;
        }
		try{
            tournamentId = System.Convert.ToInt32(row["tournamentId"]);
        }catch (System.Exception){
            tournamentId = 0;
        }
		try{
            playerId = (string)row["playerId"];
        }catch (System.Exception){
            playerId = string.Empty;
        }
		try{
            round = System.Convert.ToInt32(row["round"]);
        }catch (System.Exception){
            round = 0;
        }
		try{
            points = System.Convert.ToInt32(row["points"]);
        }catch (System.Exception){
            points = 0;
        }
		try{
            seedId = System.Convert.ToInt32(row["seedId"]);
        }catch (System.Exception){
            seedId = 0;
        }
		try{
            cumlativePoints = System.Convert.ToInt32(row["cumlativePoints"]);
        }catch (System.Exception){
            cumlativePoints = 0;
        }
		try{
            rank = System.Convert.ToInt32(row["rank"]);
        }catch (System.Exception){
            rank = 0;
        }
		
		try{
            syncRequired = System.Convert.ToBoolean(row["syncRequired"]);
        }catch (System.Exception){
            syncRequired = false;
        }
		return null;
	}
	
	/// <summary>
	/// Uses different key names from the row: player fills playerId, total fills points and
	/// cumulative fills cumlativePoints. Each bad key falls back to 0 or empty, and syncRequired is
	/// not read, so it stays false.
	/// </summary>
	static public TournamentResult parseJSON(JSONClass json)
	{
		TournamentResult tournamentResult = new TournamentResult();
		try{		
            tournamentResult.seasonId = int.Parse(json["seasonId"]);
        }catch (System.Exception){
            tournamentResult.seasonId = 0;
        }
		try{		
            tournamentResult.tournamentId = int.Parse(json["tournamentId"]);
        }catch (System.Exception){
            tournamentResult.tournamentId = 0;
        }
		try{		
            tournamentResult.playerId = json["player"];
        }catch (System.Exception){
            tournamentResult.playerId = string.Empty;
        }
		// A failed parse still goes through the setter, so both round and result become 0.
		try{		
            tournamentResult.round = int.Parse(json["round"]);
        }catch (System.Exception){
            tournamentResult.round = 0;
        }
		try{		
            tournamentResult.points = int.Parse(json["total"]);
        }catch (System.Exception){
            tournamentResult.points = 0;
        }
		try{		
            tournamentResult.seedId = int.Parse(json["seedId"]);
        }catch (System.Exception){
            tournamentResult.seedId = 0;
        }
		try{		
            tournamentResult.cumlativePoints = int.Parse(json["cumulative"]);
        }catch (System.Exception){
            tournamentResult.cumlativePoints = 0;
        }
		try{		
            tournamentResult.rank = int.Parse(json["rank"]);
        }catch (System.Exception){
            tournamentResult.rank = 0;
        }
		return tournamentResult;
	}
}
