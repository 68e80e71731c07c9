/*
 * Keeps player configurations in an SQLite table called players, inside an events.db file whose
 * location is built from STCommon.connectionString. The constructor runs init, which sets the
 * account dependency and creates the table only when the database file does not exist yet. Every
 * query goes through the lazily opened shared connection property. Each query builds an
 * SQLStatement with named ":name" parameters. retrievePlayers, storePlayers and retrievePlayer
 * close that connection in their finally blocks and log SqliteException instead of rethrowing it.
 * Colours are converted with STCommon.ColorToDecimal before they are stored in INTEGER columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;

[Serializable]
public class EventsStore
{
	public EventsStore(AccountStore accountStore)
	{
		// The account store must be set before playerAccount is read by loadAllAvatarTourPlayers
		// or savePlayerInDb.
		init(accountStore);
	}
	
	/// <summary>
	/// The column order here matches the column lists in storePlayers and savePlayerInDb. Because
	/// id is the primary key, INSERT OR REPLACE overwrites any row that has the same id.
	/// </summary>
	[NonSerialized]
	public static string createScriptPlayers = 
		"CREATE TABLE IF NOT EXISTS players ( " +
		"id TEXT, " +
		"shortName TEXT, " +
		"fullName TEXT, " +
		"female BOOLEAN, "+
		"leftHanded BOOLEAN, "+
		"twoHandedBackhand BOOLEAN, "+
		"runSpeed REAL, "+
		"serveSpeed REAL, "+
		"smashSpeed REAL, "+
		"forehandSpeed REAL, "+
		"backhandSpeed REAL, "+
		"followThroughTime REAL, "+
		"reactionTime REAL, "+
		"accuracy INTEGER, "+
		"netApproachProbability REAL, "+
		"shotPlacement REAL, "+
		"timingAccuracy INTEGER, "+
		"hairStyle TEXT, "+
		"headGear TEXT, "+
		"skinColour INTEGER, "+
		"hairColour INTEGER, "+
		"hatColour INTEGER, "+
		"kitColour INTEGER, "+
		"kitSecondaryColour INTEGER, "+
		"grunt TEXT, "+
		"PRIMARY KEY ( id ) )";

	PlayerAccount playerAccount 
	{
		// The gender checks in loadAllAvatarTourPlayers and savePlayerInDb read through this
		// property.
		get { return accountStore.playerAccount; }
	}

	/// <summary>
	/// Returns rows in the same order as playerIds, or null when nothing matches or a
	/// SqliteException is logged.
	/// </summary>
	public List<PlayerConfig> retrievePlayers(List<string> playerIds)
	{
		SQLStatement sqlStatement = null;
		try
		{
			sqlStatement = new SQLStatement();
			// Reading the connection property opens the shared connection if needed, and the
			// finally block below closes that same connection.
			sqlStatement.sqlConnection = connection;

			var id_equals = new StringBuilder();
			id_equals.Append(" WHERE ");
			var order = new StringBuilder();
			// CASE maps each bound id to its index, so the result follows the caller's order. For
			// ids ["a","b"] the SQL is "WHERE id = :id0 OR id = :id1 ORDER BY CASE id WHEN :id0
			// THEN 0 WHEN :id1 THEN 1 END".
			order.Append(" ORDER BY CASE id ");
			for (var i = 0; i < playerIds.Count; i++)
			{
				id_equals.Append("id").Append(" = :id").Append(i.ToString());
				if (i < playerIds.Count - 1) id_equals.Append(" OR ");
				order.Append(" WHEN :id").Append(i.ToString()).Append(" THEN ").Append(i.ToString());
				// The ids are bound as parameters, not spliced into the text. If an id appears
				// twice, only one row comes back, sorted at its first index because CASE takes the
				// first WHEN that matches.
				sqlStatement.parameters[":id" + i.ToString()] = playerIds[i];
			}
			order.Append(" END");
			sqlStatement.text = "SELECT * FROM players " + id_equals.ToString() + order.ToString();
			sqlStatement.execute();
			var result = sqlStatement.getResult();
			// The caller gets null rather than an empty list when no row matches.
			if (result.Rows == null || result.Rows.Count == 0)
			{
				return null;
			}
			var count = result.Rows.Count;
			var res = new List<PlayerConfig>(count);
			for (var i = 0; i < count; i++)
			{
				var player = new PlayerConfig(result.Rows[i]);
				res.Add(player);
			}
			return res;
		}
		catch (SqliteException sqlEx)
		{
			Debug.LogError(sqlEx);
		}
		finally
		{
			sqlStatement.sqlConnection.close();
		}
		return null;
	}

	/// <summary>
	/// Writes all players in a single multi-row INSERT OR REPLACE. Rows with an existing id are
	/// replaced, not duplicated.
	/// </summary>
	public void storePlayers(List<PlayerConfig> players)
	{
		SQLStatement sqlStatement = null;
		try
		{
			sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;

			System.Text.StringBuilder values = new System.Text.StringBuilder();
			int j = 0;
			string k = null;
			// Builds one parenthesised placeholder group per player, with the row index as a
			// suffix. With two players this gives "(:id0,...,:grunt0),(:id1,...,:grunt1)".
			for (j=0; j<players.Count; j++)
			{
				k = j.ToString();
				values.Append("(");
				values.Append(":id").Append(k).Append(",");
				values.Append(":shortName").Append(k).Append(",");
				values.Append(":fullName").Append(k).Append(",");
				values.Append(":female").Append(k).Append(",");
				values.Append(":leftHanded").Append(k).Append(",");
				values.Append(":twoHandedBackhand").Append(k).Append(",");
				values.Append(":runSpeed").Append(k).Append(",");
				values.Append(":serveSpeed").Append(k).Append(",");
				values.Append(":smashSpeed").Append(k).Append(",");
				values.Append(":forehandSpeed").Append(k).Append(",");
				values.Append(":backhandSpeed").Append(k).Append(",");
				values.Append(":followThroughTime").Append(k).Append(",");
				values.Append(":reactionTime").Append(k).Append(",");
				values.Append(":accuracy").Append(k).Append(",");
				values.Append(":netApproachProbability").Append(k).Append(",");
				values.Append(":shotPlacement").Append(k).Append(",");
				values.Append(":timingAccuracy").Append(k).Append(",");
				values.Append(":hairStyle").Append(k).Append(",");
				values.Append(":headGear").Append(k).Append(",");
				values.Append(":skinColour").Append(k).Append(",");
				values.Append(":hairColour").Append(k).Append(",");
				values.Append(":hatColour").Append(k).Append(",");
				values.Append(":kitColour").Append(k).Append(",");
				values.Append(":kitSecondaryColour").Append(k).Append(",");
				values.Append(":grunt").Append(k);
				values.Append(")");

				if (j<players.Count-1) values.Append(",");
			}

			// Each parameter name here must use the same suffix k and column as the placeholders
			// built above. A mismatch leaves a placeholder without a value.
			for (j=0; j<players.Count; j++)
			{
				k = j.ToString();
				var player = players [j] as PlayerConfig;
				sqlStatement.parameters[":id" + k] = player.id;
				sqlStatement.parameters[":shortName" + k] = player.shortName;
				sqlStatement.parameters[":fullName" + k] = player.fullName;
				sqlStatement.parameters[":female" + k] = player.female;
				sqlStatement.parameters[":leftHanded" + k] = player.leftHanded;
				sqlStatement.parameters[":twoHandedBackhand" + k] = player.twoHandedBackhand;
				sqlStatement.parameters[":runSpeed" + k] = player.runSpeed;
				sqlStatement.parameters[":serveSpeed" + k] = player.serveSpeed;
				sqlStatement.parameters[":smashSpeed" + k] = player.smashSpeed;
				sqlStatement.parameters[":forehandSpeed" + k] = player.forehandSpeed;
				sqlStatement.parameters[":backhandSpeed" + k] = player.backhandSpeed;
				sqlStatement.parameters[":followThroughTime" + k] = player.followThroughTime;
				sqlStatement.parameters[":reactionTime" + k] = player.reactionTime;
				sqlStatement.parameters[":accuracy" + k] = player.accuracy;
				sqlStatement.parameters[":netApproachProbability" + k] = player.netApproachProbability;
				sqlStatement.parameters[":shotPlacement" + k] = player.shotPlacement;
				sqlStatement.parameters[":timingAccuracy" + k] = player.timingAccuracy;
				sqlStatement.parameters[":hairStyle" + k] = player.hairStyle;
				sqlStatement.parameters[":headGear" + k] = player.headGear;
				// Colours are stored as the INTEGER values from ColorToDecimal, matching the
				// colour columns in createScriptPlayers.
				sqlStatement.parameters[":skinColour" + k] = STCommon.ColorToDecimal(player.skinColour);
				sqlStatement.parameters[":hairColour" + k] = STCommon.ColorToDecimal(player.hairColour);
				sqlStatement.parameters[":hatColour" + k] = STCommon.ColorToDecimal(player.hatColour);
				sqlStatement.parameters[":kitColour" + k] = STCommon.ColorToDecimal(player.kitColour);
				sqlStatement.parameters[":kitSecondaryColour" + k] = STCommon.ColorToDecimal(player.kitSecondaryColour);
				sqlStatement.parameters[":grunt" + k] = player.grunt;
			}

			sqlStatement.text = "INSERT OR REPLACE INTO players " +
				"( id, shortName, fullName, female, leftHanded, twoHandedBackhand, runSpeed" +
				", serveSpeed, smashSpeed, forehandSpeed, backhandSpeed, followThroughTime" +
				", reactionTime, accuracy, netApproachProbability, shotPlacement, timingAccuracy" +
				", hairStyle, headGear, skinColour, hairColour, hatColour, kitColour" +
				", kitSecondaryColour, grunt )" +
				" VALUES " + values.ToString()
				;
			values = null;
			sqlStatement.execute();
		}
		catch (SqliteException sqlEx)
		{
			Debug.LogError(sqlEx);
		}
		finally
		{
			sqlStatement.sqlConnection.close();
		}
	}

	/**
	 * Retrieves a player from database
	 * 
	 * @returns PlayerConfig
	 */
	public PlayerConfig retrievePlayer(string id)
	{
		// Only the first row is used. Because id is the primary key, at most one row can match.
		SQLStatement sqlStatement = null;
		try
		{
			sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT * FROM players WHERE id = :id";
			sqlStatement.parameters[":id"] = id;
			sqlStatement.execute();
			var result = sqlStatement.getResult();
			if (result.Rows == null || result.Rows.Count == 0)
			{
				return null;
			}
			PlayerConfig p = new PlayerConfig(result.Rows[0]);
			return p;
		}
		catch (SqliteException sqlEx)
		{
			Debug.LogError(sqlEx);
		}
		finally
		{
			sqlStatement.sqlConnection.close();
		}
		return null;
	}

	/**
	 * returns all players whose ids contain M_ or F_, matching the account's gender,
	 * keyed by id.
	 * */
	public Hashtable loadAllAvatarTourPlayers()
	{
		SQLStatement sqlStatement = new SQLStatement();
		sqlStatement.sqlConnection = connection;
		// For a female account the pattern becomes '%F\_%' with backslash as the escape character.
		// Without ESCAPE the underscore would be a LIKE wildcard that matches any single
		// character, not a literal underscore.
		sqlStatement.text = string.Format("select * from players where id LIKE '%{0}{1}_%' ESCAPE '{1}'",
		                                  playerAccount.playerGender == "female" ? "F" : "M",
		                                  "\\");
		sqlStatement.execute();
		DataTable result = sqlStatement.getResult();
		// When no rows match, this method returns an empty Hashtable, not null as retrievePlayers
		// does.
		int count = result.Rows == null ? 0 : result.Rows.Count;

		Hashtable players = new Hashtable();
		if (count > 0)
		{
			for (int i = 0; i < count; i++) {
				// The key is the row's id column value, so callers look players up by the same id
				// stored in the table.
				players [result.Rows [i] ["id"]] = new PlayerConfig (result.Rows [i]);
			}
		}
		return players;
	}
	/**
	 * saves player into the database
	 * will insert or update as necessary
	 * 
	 * the player id is set from the account's gender and the player's short name
	 */
	public void savePlayerInDb(string matchId, PlayerConfig player)
	{
		// No catch is present here, so any exception from execute reaches the caller. The shared
		// connection is also left open for later calls.
		SQLStatement sqlStatement = new SQLStatement();
		sqlStatement.sqlConnection = connection;
		sqlStatement.text = "INSERT OR REPLACE INTO players "
			+ "( id, shortName, fullName, female, leftHanded, twoHandedBackhand, runSpeed"
			+ ", serveSpeed, smashSpeed, forehandSpeed, backhandSpeed, followThroughTime"
			+ ", reactionTime, accuracy, netApproachProbability, shotPlacement, timingAccuracy"
			+ ", hairStyle, headGear, skinColour, hairColour, hatColour, kitColour"
			+ ", kitSecondaryColour, grunt )"
			+ " VALUES "
			+ "( :id, :shortName, :fullName, :female, :leftHanded, :twoHandedBackhand, :runSpeed"
			+ ", :serveSpeed, :smashSpeed, :forehandSpeed, :backhandSpeed, :followThroughTime"
			+ ", :reactionTime, :accuracy, :netApproachProbability, :shotPlacement, :timingAccuracy"
			+ ", :hairStyle, :headGear, :skinColour, :hairColour, :hatColour, :kitColour"
			+ ", :kitSecondaryColour, :grunt)"
			;

		// The passed player's id is overwritten before binding, so the caller's object carries the
		// id that the row is stored under. The matchId argument is not used.
		player.id = TourStore.getPlayerId(playerAccount.female, player.shortName); 
		sqlStatement.parameters[":id"] = player.id;
		sqlStatement.parameters[":shortName"] = player.shortName;
		sqlStatement.parameters[":fullName"] = player.fullName;
		sqlStatement.parameters[":female"] = player.female;
		sqlStatement.parameters[":leftHanded"] = player.leftHanded;
		sqlStatement.parameters[":twoHandedBackhand"] = player.twoHandedBackhand;
		sqlStatement.parameters[":runSpeed"] = player.runSpeed;
		sqlStatement.parameters[":serveSpeed"] = player.serveSpeed;
		sqlStatement.parameters[":smashSpeed"] = player.smashSpeed;
		sqlStatement.parameters[":forehandSpeed"] = player.forehandSpeed;
		sqlStatement.parameters[":backhandSpeed"] = player.backhandSpeed;
		sqlStatement.parameters[":followThroughTime"] = player.followThroughTime;
		sqlStatement.parameters[":reactionTime"] = player.reactionTime;
		sqlStatement.parameters[":accuracy"] = player.accuracy;
		sqlStatement.parameters[":netApproachProbability"] = player.netApproachProbability;
		sqlStatement.parameters[":shotPlacement"] = player.shotPlacement;
		sqlStatement.parameters[":timingAccuracy"] = player.timingAccuracy;
		sqlStatement.parameters[":hairStyle"] = player.hairStyle;
		sqlStatement.parameters[":headGear"] = player.headGear;
		// The colour conversion matches storePlayers, so both write paths produce the same column
		// values.
		sqlStatement.parameters[":skinColour"] = STCommon.ColorToDecimal(player.skinColour);
		sqlStatement.parameters[":hairColour"] = STCommon.ColorToDecimal(player.hairColour);
		sqlStatement.parameters[":hatColour"] = STCommon.ColorToDecimal(player.hatColour);
		sqlStatement.parameters[":kitColour"] = STCommon.ColorToDecimal(player.kitColour);
		sqlStatement.parameters[":kitSecondaryColour"] = STCommon.ColorToDecimal(player.kitSecondaryColour);
		sqlStatement.parameters[":grunt"] = player.grunt;

		sqlStatement.execute();
	}

	//
	// init
	// sets dependences and creates the database on first run.
	private void init(AccountStore accountStore)
	{
		this.accountStore = accountStore;
		SQLConnection connection = null;
		SQLStatement sqlStatement = null;

		try
		{
			// Whether the file exists at this path decides if the schema script runs.
			databasePath = STCommon.connectionString + "events.db";
			bool dbFileNotExistsInDocs = !File.Exists(databasePath);
			// An existing file is used as it stands, and the CREATE TABLE script is skipped.
			if (dbFileNotExistsInDocs)
			{
				connection = new SQLConnection();
				connection.open(databasePath);

				sqlStatement = new SQLStatement();
				sqlStatement.sqlConnection = connection;
				sqlStatement.text = EventsStore.createScriptPlayers;
				sqlStatement.execute();
			}
		}
		catch (SqliteException sqlEx)
		{
			Debug.LogError(sqlEx);
		}
		finally
		{
			// This cleanup runs only when this method opened its own connection. It also closes
			// and clears the shared _connection, so the next read of the connection property opens
			// a fresh one.
			if ( connection != null)
			{
				sqlStatement.sqlConnection.close();
				sqlStatement = null;
				connection.close();
				connection = null;
				if (_connection != null)
					_connection.close();
				_connection = null;
			}
		}
	}

	/// <summary>
	/// Closes the shared connection if one is open. A later read of the connection property opens
	/// it again.
	/// </summary>
	public void dispose()
	{
		if (_connection != null)
		{
			_connection.close();
			_connection = null;
		}
	}
	//
	// connection
	// get the active connection.
	// opens a connection if not already open.
	SQLConnection _connection;
	public SQLConnection connection
	{
		get
		{
			// A new connection is opened when none exists, or when the wrapper's inner connection
			// is null. databasePath must already be set by init.
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
	string databasePath;
	AccountStore accountStore;
	///////////////////////////////////////////////////////////////////////////
	// required store interface methods.

	//
	// flush
	// to save unremembered actions
	public void flush()
	{
	}
}
