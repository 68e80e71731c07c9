/*
 * Saves the match in progress as key/value rows in a "current" table of settings.db, one row per
 * CurrentMatchData field, and rebuilds the object from those rows. Both constructors call init,
 * which opens a SQLConnection to settings.db and creates the table if missing. SQLite errors are
 * logged and swallowed.
 */
using System;
using System.Data;
using UnityEngine;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

[System.Serializable]
public class CurrentMatchStore
{

	/// <summary>
	/// id is the primary key, so each key has at most one row and REPLACE overwrites it.
	/// </summary>
	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS current ( id TEXT PRIMARY KEY, value TEXT )";

	private SQLConnection connection;

	public CurrentMatchStore(SQLConnection connection)
	{
		this.connection = connection;
		init();
	}

	public CurrentMatchStore()
	{
		init();
	}

	/// <summary>
	/// One statement is reused, with its parameters rebound and executed for each of eight keys; no
	/// transaction wraps them, so a failure partway leaves the earlier keys written.
	/// </summary>
	public virtual void storeMatch(CurrentMatchData data)
	{
		try
		{
			SQLStatement sQLStatement = new SQLStatement();
			sQLStatement.sqlConnection = connection;
			sQLStatement.text = "REPLACE INTO current (id,value) VALUES (:id,:value)";
			sQLStatement.parameters[":id"] = "matchId";
			sQLStatement.parameters[":value"] = data.matchId;
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "matchGameMode";
			sQLStatement.parameters[":value"] = data.matchGameMode;
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "matchGameLevel";
			// The column is TEXT, so the level is stored as its string form.
			sQLStatement.parameters[":value"] = data.matchGameLevel.ToString();
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "matchPlayerId";
			sQLStatement.parameters[":value"] = data.matchPlayerId;
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "matchOpponentId";
			sQLStatement.parameters[":value"] = data.matchOpponentId;
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "matchEngineState";
			sQLStatement.parameters[":value"] = data.matchEngineState;
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "matchStartTime";
			sQLStatement.parameters[":value"] = data.matchStartTime;
			sQLStatement.execute();
			sQLStatement.parameters[":id"] = "seasonId";
			sQLStatement.parameters[":value"] = data.seasonId;
			sQLStatement.execute();
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Returns null when the table is empty; otherwise each row's first and second columns go to
	/// CurrentMatchData.Set as strings. After clearMatch the seasonId row remains, so this returns
	/// an object holding only seasonId.
	/// </summary>
	public virtual CurrentMatchData retrieve()
	{
		try
		{
			SQLStatement sQLStatement = new SQLStatement();
			sQLStatement.sqlConnection = connection;
			sQLStatement.text = "SELECT id, value FROM current";
			sQLStatement.execute();
			DataTable result = sQLStatement.getResult();
			int num = ((result.Rows == null) ? 0 : result.Rows.Count);
			if (num == 0)
			{
				return null;
			}
			CurrentMatchData currentMatchData = new CurrentMatchData();
			for (int i = 0; i < num; i++)
			{
				currentMatchData.Set( result.Rows[i][result.Columns[0]] as string,  result.Rows[i][result.Columns[1]] as string);
			}
			return currentMatchData;
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	/// <summary>
	/// The pattern removes the seven keys starting with "match" and keeps seasonId.
	/// </summary>
	public virtual void clearMatch()
	{
		try
		{
			new SQLStatement
			{
				sqlConnection = connection,
				text = "DELETE FROM current WHERE id LIKE 'match%'"
			}.execute();
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Removes every row, including seasonId, so retrieve returns null afterwards.
	/// </summary>
	public virtual void clear()
	{
		try
		{
			new SQLStatement
			{
				sqlConnection = connection,
				text = "DELETE FROM current"
			}.execute();
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// CREATE TABLE IF NOT EXISTS makes this harmless when the table already exists.
	/// </summary>
	private void init()
	{
		try
		{
			string databasePath = STCommon.connectionString + "settings.db";
			connection = new SQLConnection();
			connection.open(databasePath);
			new SQLStatement
			{
				sqlConnection = connection,
				text = createScript
			}.execute();
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}
}
