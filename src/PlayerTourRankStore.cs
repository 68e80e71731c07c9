using System;
using UnityEngine;

/// <summary>
/// Keeps the player's last fetched tour rank (current and previous week, STPlayerTourRank) in
/// rank.db, one row per player and type ("current" or "previous"), so the rank shows offline.
/// </summary>
[Serializable]
public class PlayerTourRankStore
{
	private StoreManager storeManager;

	private SQLConnection _connection;

	private string databasePath;

	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS tourRank ( playerId TEXT, type TEXT, week INTEGER, points INTEGER, worldRank INTEGER, regionRank INTEGER, regionName TEXT, friendsRank INTEGER, impendingDeductions INTEGER, PRIMARY KEY ( playerId, type ) )";

	public PlayerTourRankStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		init();
	}

	/// <summary>
	/// Null when no rank is stored for the player (or no player is given); current or previous is
	/// null when only the other is stored.
	/// </summary>
	public virtual STPlayerTourRank loadPlayerRankFromDB(PlayerAccount player)
	{
		if (player == null) return null;
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT * FROM tourRank WHERE playerId = :playerId";
			sqlStatement.parameters[":playerId"] = player.playerId;
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			if (result.Rows == null || result.Rows.Count == 0) return null;
			STPlayerTourRank playerRank = new STPlayerTourRank();
			foreach (DataRow row in result.Rows)
			{
				if ((string)row["type"] == "current") playerRank.current = new TourRank(row);
				else playerRank.previous = new TourRank(row);
			}
			return playerRank;
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	/// <summary>
	/// Replaces the logged-in player's stored rank; a missing current or previous rank is removed.
	/// </summary>
	public virtual void updatePlayerRanking(STPlayerTourRank playerRank)
	{
		string playerId = storeManager.accountStore.playerAccount.playerId;
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM tourRank WHERE playerId = :playerId";
			sqlStatement.parameters[":playerId"] = playerId;
			sqlStatement.execute();
			storeRank(sqlStatement, "current", playerRank.current);
			storeRank(sqlStatement, "previous", playerRank.previous);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	private void storeRank(SQLStatement sqlStatement, string type, TourRank rank)
	{
		if (rank == null) return;
		sqlStatement.text = "INSERT INTO tourRank ( playerId, type, week, points, worldRank, regionRank, regionName, friendsRank, impendingDeductions ) VALUES ( :playerId, :type, :week, :points, :worldRank, :regionRank, :regionName, :friendsRank, :impendingDeductions )";
		sqlStatement.parameters[":type"] = type;
		sqlStatement.parameters[":week"] = rank.week;
		sqlStatement.parameters[":points"] = rank.points;
		sqlStatement.parameters[":worldRank"] = rank.worldRank;
		sqlStatement.parameters[":regionRank"] = rank.regionRank;
		sqlStatement.parameters[":regionName"] = rank.regionName;
		sqlStatement.parameters[":friendsRank"] = rank.friendsRank;
		sqlStatement.parameters[":impendingDeductions"] = rank.impendingDeductions;
		sqlStatement.execute();
	}

	/// <summary>
	/// Forgets every stored rank (logout and player reset).
	/// </summary>
	public virtual void flush()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM tourRank";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "rank.db";
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = createScript;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	public virtual SQLConnection connection
	{
		get
		{
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
}
