/*
 * Holds a season and tournament id with completion and sync flags, filled from a DataRow by
 * rowToEntity.
 */
using System;
using SimpleJSON;
using System.Data;
using Boo.Lang;

[System.Serializable]
public class Tournament
{
	public string seasonId;
	public string tournamentId;
	public bool isComplete;
	public bool syncRequired;

	public Tournament()
	{
	}

	public Tournament(DataRow row)
	{
		rowToEntity(row);
	}

	static public Tournament parseJSON(JSONClass json)
	{
		return parseJSON(json, null);
	}

	static public Tournament parseJSON(JSONClass json, Tournament tournament)
	{
		if (tournament == null)
			tournament = new Tournament();
		return null;
	}
	
	/// <summary>
	/// The id columns are cast to string and the flags go through Convert.ToBoolean, so a missing
	/// or mistyped column throws.
	/// </summary>
	public virtual  void rowToEntity(DataRow row)
	{
		seasonId = (string)row["seasonId"];
		tournamentId = (string)row["tournamentId"];
		isComplete = System.Convert.ToBoolean(row["isComplete"]);
		syncRequired = System.Convert.ToBoolean(row["syncRequired"]);
    }
}
