/*
 * Caches the world, region and friends ranking boards in a localizedRank table in rank.db, the
 * same file that PlayerTourRankStore uses for its tourRank table. updatePlayerRanking deletes
 * every row through flush, then writes each listed player as a row tagged with its board name.
 * retrieveBoard reads one board back, ordered by rank, and rebuilds its RankData;
 * retrievePlayerRanking puts the three boards together. All access goes through a connection that
 * is reopened when needed, and database errors are logged, not thrown.
 */
using System;
using UnityEngine;

/// <summary>
/// Keeps the last fetched rank tables (STPlayerLocalizedRank: world, region and friends boards) in
/// rank.db, one row per listed player and board, so the ranking screen shows them offline.
/// </summary>
[Serializable]
public class PlayerLocalizedRankStore
{
	/// <summary>
	/// These names are in the same order as the world, region and friends array built in
	/// updatePlayerRanking, so index i pairs each name with its board.
	/// </summary>
	private static readonly string[] boards = new string[] { "world", "region", "friends" };

	private StoreManager storeManager;

	private SQLConnection _connection;

	private string databasePath;

	/// <summary>
	/// The table has no key, so it does not block duplicate rows; updatePlayerRanking avoids them
	/// only because it flushes before it inserts.
	/// </summary>
	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS localizedRank ( type TEXT, week INTEGER, regionName TEXT, displayName TEXT, playerid INTEGER, rank INTEGER, points INTEGER, onlineProfile TEXT, sex TEXT, handed TEXT, backhandHands TEXT, hairStyle TEXT, headGear TEXT, skinColour TEXT, hairColour TEXT, hatColour TEXT, syncRequired BOOLEAN, shoes TEXT, racquet TEXT, clothes TEXT )";

	public PlayerLocalizedRankStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		init();
	}

	/// <summary>
	/// Never null, and every board is there: a board with nothing stored is empty, week 0.
	/// </summary>
	public virtual STPlayerLocalizedRank retrievePlayerRanking()
	{
		STPlayerLocalizedRank ranking = new STPlayerLocalizedRank();
		ranking.world = retrieveBoard("world");
		ranking.region = retrieveBoard("region");
		ranking.friends = retrieveBoard("friends");
		return ranking;
	}

	private RankData retrieveBoard(string type)
	{
		// These defaults give an empty board when no row matches or the query fails. If a failure
		// happens part way, the players read so far are kept.
		RankData board = new RankData();
		board.regionName = string.Empty;
		board.players = new UnityScript.Lang.Array();
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT * FROM localizedRank WHERE type = :type ORDER BY rank";
			sqlStatement.parameters[":type"] = type;
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			foreach (DataRow row in result.Rows)
			{
				// Every row of a board was written with the same week and regionName, so
				// overwriting them on each row leaves the same values.
				board.week = Convert.ToInt32(row["week"]);
				board.regionName = (string)row["regionName"];
				board.players.Add(new PlayerRank(row));
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		return board;
	}

	/// <summary>
	/// Replaces every stored board with the given ones; a missing board is stored empty.
	/// </summary>
	public virtual void updatePlayerRanking(STPlayerLocalizedRank ranking)
	{
		// flush runs before the inserts, so the old rows are gone even if an insert then fails. A
		// failure stops the loop, and only the rows inserted before it remain.
		flush();
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "INSERT INTO localizedRank ( type, week, regionName, displayName, playerid, rank, points, onlineProfile, sex, handed, backhandHands, hairStyle, headGear, skinColour, hairColour, hatColour, syncRequired, shoes, racquet, clothes ) VALUES ( :type, :week, :regionName, :displayName, :playerid, :rank, :points, :onlineProfile, :sex, :handed, :backhandHands, :hairStyle, :headGear, :skinColour, :hairColour, :hatColour, :syncRequired, :shoes, :racquet, :clothes )";
			RankData[] data = new RankData[] { ranking.world, ranking.region, ranking.friends };
			for (int i = 0; i < boards.Length; i++)
			{
				// A null board or player list is skipped; since flush has already removed its old
				// rows, retrieveBoard then reads it back empty.
				if (data[i] == null || data[i].players == null) continue;
				// One statement is reused throughout. The board's parameters are set once per
				// board and the player's before each execute, so every row carries its board's
				// week and regionName.
				sqlStatement.parameters[":type"] = boards[i];
				sqlStatement.parameters[":week"] = data[i].week;
				sqlStatement.parameters[":regionName"] = data[i].regionName;
				foreach (PlayerRank player in data[i].players)
				{
					sqlStatement.parameters[":displayName"] = player.displayName;
					sqlStatement.parameters[":playerid"] = player.playerid;
					sqlStatement.parameters[":rank"] = player.rank;
					sqlStatement.parameters[":points"] = player.points;
					sqlStatement.parameters[":onlineProfile"] = player.onlineProfile;
					STAvatar avatar = player.avatar;
					// A player without an avatar leaves the avatar columns empty; reading the row
					// back then gives no avatar either.
					sqlStatement.parameters[":sex"] = avatar == null ? null : (avatar.female ? "female" : "male");
					sqlStatement.parameters[":handed"] = avatar == null ? null : (avatar.leftHanded ? "left" : "right");
					sqlStatement.parameters[":backhandHands"] = avatar == null ? null : (avatar.twoHandedBackhand ? "2" : "1");
					sqlStatement.parameters[":hairStyle"] = avatar == null ? null : avatar.hairStyle;
					sqlStatement.parameters[":headGear"] = avatar == null ? null : avatar.headGear;
					// Colours are stored as hex text through STCommon.RGBToHex.
					sqlStatement.parameters[":skinColour"] = avatar == null ? null : STCommon.RGBToHex(avatar.skinColour);
					sqlStatement.parameters[":hairColour"] = avatar == null ? null : STCommon.RGBToHex(avatar.hairColour);
					sqlStatement.parameters[":hatColour"] = avatar == null ? null : STCommon.RGBToHex(avatar.hatColour);
					// syncRequired is false, never null, when there is no avatar.
					sqlStatement.parameters[":syncRequired"] = avatar != null && avatar.syncRequired;
					sqlStatement.parameters[":shoes"] = avatar == null ? null : avatar.shoes;
					sqlStatement.parameters[":racquet"] = avatar == null ? null : avatar.racquet;
					sqlStatement.parameters[":clothes"] = avatar == null ? null : avatar.clothes;
					sqlStatement.execute();
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Forgets every stored board (logout and player reset).
	/// </summary>
	public virtual void flush()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM localizedRank";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Closes the connection; the next use reopens it.
	/// </summary>
	public virtual void dispose()
	{
		if (_connection != null)
		{
			_connection.close();
			_connection = null;
		}
	}

	private void init()
	{
		try
		{
			// This is the same rank.db file that PlayerTourRankStore uses; each store opens its
			// own connection to it.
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
			// The connection is reopened when it was never opened, after dispose, or when its
			// inner connection is gone.
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
}
