/*
 * Serves player and match configurations from a local SQLite file and keeps that file current. On
 * construction it makes sure the file exists with the expected schema, then checks whether a day
 * has passed since the last download and, if so, fetches a replacement into a temp file. The
 * download callbacks swap the file in only after an integrity check, then record the time in the
 * settings store. All queries share one lazily opened connection on databasePath. Any step that
 * replaces the file must close that connection first so the next query reopens it on the new file.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class PlayersStore
{
    /// <summary>
    /// Created anew for each due download; its three callbacks are attached in downloadPlayersIfDue
    /// and detached by whichever outcome fires.
    /// </summary>
    private Downloader downloader;
    private SettingsStore settingsStore;

	/// <summary>
	/// Seconds added to the stored last-download timestamp before comparing with the current Unix
	/// time.
	/// </summary>
	[NonSerialized]
	static readonly int playersDbUpdatePeriod = 86400; // once a day
	
	[NonSerialized]
	static readonly int configDbUpdatePeriod = 86400; // once a day

    /// <summary>
    /// Read only when the connection getter opens a new connection. initConfigDB briefly points it
    /// at config.db and then sets it back to players.db.
    /// </summary>
    private string databasePath;
    private Dictionary<string, ShoeData> shoeDataDictionary;
    private Dictionary<string, RacquetData> racquetDataDictionary;

    /// <summary>
    /// initPlayersDB runs first so a usable file and schema exist before any download check can
    /// replace them.
    /// </summary>
    public PlayersStore( SettingsStore settingsStore )
	{
        this.settingsStore = settingsStore;
        initPlayersDB();
        downloadPlayersIfDue();
    }

	/// <summary>
	/// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil becomes
	/// O''Neil. A null stays null and is concatenated as empty text.
	/// </summary>
	private static string escapeSql(string value) {
		return value == null ? null : value.Replace("'", "''");
	}

	/// <summary>
	/// Wraps a column name in double quotes and doubles any embedded ones, e.g. runSpeed becomes
	/// "runSpeed". A null name gives "".
	/// </summary>
	private static string quoteSqlIdentifier(string name) {
		return "\"" + (name == null ? "" : name.Replace("\"", "\"\"")) + "\"";
	}
	
	/// <summary>
	/// Returns the first matching players row as a PlayerConfig. It returns null when there is no
	/// row, or when a SqliteException is logged. Other exception types propagate.
	/// </summary>
	public virtual PlayerConfig retrievePlayer(string id) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM players" +
													  " WHERE id='" + escapeSql(id) + "'");
            if(table.Rows == null || table.Rows.Count == 0)
                return null;

            var playerConfig = new PlayerConfig(table.Rows[0]);

			return playerConfig;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }
	
	/// <summary>
	/// Builds a full MatchConfig from one matches row. Venue and opponent are looked up by id, and
	/// the player side comes from the current account.
	/// </summary>
	public virtual MatchConfig retrieveMatch(string id) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM matches" +
													  " WHERE id='" + escapeSql(id) + "'");
            if(table.Rows == null || table.Rows.Count == 0)
                return null;

            var matchStoreItem = new MatchStoreItem(table.Rows[0]);
			var matchConfig = new MatchConfig();
			
			matchConfig.id = matchStoreItem.id;
			matchConfig.gameMode = matchStoreItem.gameMode;
			matchConfig.gameLevel = matchStoreItem.level;
			matchConfig.venue = Venues.getVenue(matchStoreItem.venueId);
			// The player is taken from the account rather than from the row's playerId, and is
			// marked as the user-controlled side.
			matchConfig.player = App.Instance().storeManager.accountStore.playerAccount.toPlayerConfig();
			matchConfig.player.userControlled = true;
			// Issues a second query on the shared connection and is null when the opponent id has
			// no players row.
			matchConfig.opponent = retrievePlayer(matchStoreItem.opponentId);
			
			matchConfig.numberOfSets = matchStoreItem.numberOfSets;
			matchConfig.runSpeed = matchStoreItem.runSpeed;
			matchConfig.serveSpeed = matchStoreItem.serveSpeed;
			matchConfig.smashSpeed = matchStoreItem.smashSpeed;
			matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
			matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
			matchConfig.followThroughTime = matchStoreItem.followThroughTime;
			matchConfig.reactionTime = matchStoreItem.reactionTime;
			matchConfig.accuracy = matchStoreItem.accuracy;
			matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;

			return matchConfig;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }
	
	/// <summary>
	/// Returns every match of a mode, ordered by level, or null (not an empty list) when there are
	/// none. Each row costs two further players queries.
	/// </summary>
	public virtual System.Collections.Generic.List<MatchConfig> retrieveMode(string gameMode) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM matches" +
													  " WHERE gameMode='" + escapeSql(gameMode) + "'" +
													  " ORDER BY level");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
            if(rowCount == 0)
                return null;

			var list = new System.Collections.Generic.List<MatchConfig>();
			for(int i = 0; i < rowCount; i++) {
				var matchStoreItem = new MatchStoreItem(table.Rows[i]);
				var matchConfig = new MatchConfig();
				
				matchConfig.id = matchStoreItem.id;
				matchConfig.gameMode = matchStoreItem.gameMode;
				matchConfig.gameLevel = matchStoreItem.level;
				matchConfig.venue = Venues.getVenue(matchStoreItem.venueId);
				// Here toPlayerConfig is handed the players record named by the row's own
				// playerId. That record may be null if the id is absent.
				matchConfig.player = App.Instance().storeManager.accountStore.isLoggedIn().toPlayerConfig(retrievePlayer(matchStoreItem.playerId));
				matchConfig.player.userControlled = true;
				matchConfig.opponent = retrievePlayer(matchStoreItem.opponentId);
				
				matchConfig.numberOfSets = matchStoreItem.numberOfSets;
				matchConfig.runSpeed = matchStoreItem.runSpeed;
				matchConfig.serveSpeed = matchStoreItem.serveSpeed;
				matchConfig.smashSpeed = matchStoreItem.smashSpeed;
				matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
				matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
				matchConfig.followThroughTime = matchStoreItem.followThroughTime;
				matchConfig.reactionTime = matchStoreItem.reactionTime;
				matchConfig.accuracy = matchStoreItem.accuracy;
				matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
				
				list.Add(matchConfig);
			}
			return list;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }

	/// <summary>
	/// Same mapping as retrieveMode, filtered to one playerId. The player side here comes from the
	/// parameterless toPlayerConfig, not from the row.
	/// </summary>
	public virtual System.Collections.Generic.List<MatchConfig> retrieveModePlayer(string gameMode, string player) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM matches" +
													  " WHERE gameMode='" + escapeSql(gameMode) + "'" +
													  " AND playerId = '" + escapeSql(player) + "'" +
													  " ORDER BY level");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
            if(rowCount == 0)
                return null;

			var list = new System.Collections.Generic.List<MatchConfig>();
			for(int i = 0; i < rowCount; i++) {
				var matchStoreItem = new MatchStoreItem(table.Rows[i]);
				var matchConfig = new MatchConfig();
				
				matchConfig.id = matchStoreItem.id;
				matchConfig.gameMode = matchStoreItem.gameMode;
				matchConfig.gameLevel = matchStoreItem.level;
				matchConfig.venue = Venues.getVenue(matchStoreItem.venueId);
				matchConfig.player = App.Instance().storeManager.accountStore.isLoggedIn().toPlayerConfig();
				matchConfig.player.userControlled = true;
				matchConfig.opponent = retrievePlayer(matchStoreItem.opponentId);
				
				matchConfig.numberOfSets = matchStoreItem.numberOfSets;
				matchConfig.runSpeed = matchStoreItem.runSpeed;
				matchConfig.serveSpeed = matchStoreItem.serveSpeed;
				matchConfig.smashSpeed = matchStoreItem.smashSpeed;
				matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
				matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
				matchConfig.followThroughTime = matchStoreItem.followThroughTime;
				matchConfig.reactionTime = matchStoreItem.reactionTime;
				matchConfig.accuracy = matchStoreItem.accuracy;
				matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
				
				list.Add(matchConfig);
			}
			return list;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }

	/// <summary>
	/// Sums one column over a player's practice matches. The column name cannot be bound as a
	/// string literal, so it is quoted as an identifier. Rows of 0.5 and 0.25 give 0.75.
	/// </summary>
	public virtual double retrieveSumOfEnhancedAttributes( string attributeName, string player ) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT sum(" + quoteSqlIdentifier(attributeName) + ") as attributeSum" + 
													  " FROM matches" +
													  " WHERE gameMode='practice'" +
													  " AND playerId = '" + escapeSql(player) + "'");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
            if(rowCount == 0)
                return 0;

			object attributeSum = table.Rows[0]["attributeSum"];
			// SQL SUM over zero matching rows yields NULL rather than 0, so that case is mapped to
			// 0 here.
			if(attributeSum == null || attributeSum is DBNull)
				return 0;

			// Unboxing goes through single precision, so the returned double carries only float
			// precision.
			return RuntimeServices.UnboxSingle(attributeSum);
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return 0;
    }

	/// <summary>
	/// Same query as retrieveModePlayer, but venue, player and opponent are left unset. This avoids
	/// the extra lookups per row.
	/// </summary>
	public virtual System.Collections.Generic.List<MatchConfig> retrievePartialMatch(string gameMode, string player) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM matches" +
													  " WHERE gameMode='" + escapeSql(gameMode) + "'" +
													  " AND playerId = '" + escapeSql(player) + "'" +
													  " ORDER BY level");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
            if(rowCount == 0)
                return null;

			var list = new System.Collections.Generic.List<MatchConfig>();
			for(int i = 0; i < rowCount; i++) {
				var matchStoreItem = new MatchStoreItem(table.Rows[i]);
				var matchConfig = new MatchConfig();
				
				matchConfig.id = matchStoreItem.id;
				matchConfig.gameMode = matchStoreItem.gameMode;
				matchConfig.gameLevel = matchStoreItem.level;
				
				matchConfig.numberOfSets = matchStoreItem.numberOfSets;
				matchConfig.runSpeed = matchStoreItem.runSpeed;
				matchConfig.serveSpeed = matchStoreItem.serveSpeed;
				matchConfig.smashSpeed = matchStoreItem.smashSpeed;
				matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
				matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
				matchConfig.followThroughTime = matchStoreItem.followThroughTime;
				matchConfig.reactionTime = matchStoreItem.reactionTime;
				matchConfig.accuracy = matchStoreItem.accuracy;
				matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
				
				list.Add(matchConfig);
			}
			return list;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }

	/// <summary>
	/// Used as a set of match ids with levels up to 7; every value is true. Dictionary.Add throws
	/// ArgumentException on a repeated id, and the SqliteException handler does not catch that.
	/// </summary>
	public virtual Dictionary<string, bool> retrieveInitialMatchIds(string gameMode, string player) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM matches" +
													  " WHERE gameMode='" + escapeSql(gameMode) + "'" +
													  " AND playerId = '" + escapeSql(player) + "'" +
													  " AND level<=7" +
													  " ORDER BY level");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
            if(rowCount == 0)
                return null;

			var dict = new Dictionary<string, bool>();
			for(int i = 0; i < rowCount; i++) {
				dict.Add((string) table.Rows[i]["id"], true);
			}
			return dict;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }
	
	/// <summary>
	/// Returns match ids in position-column order, or null when the player has none in that mode.
	/// </summary>
	public virtual System.Collections.Generic.List<string> retrieveAttributeEnhacingMatcheslist(string gameMode, string player) {
        try
        {
            DataTable table = connection.ExecuteQuery("SELECT * " + 
													  " FROM matches" +
													  " WHERE gameMode='" + escapeSql(gameMode) + "'" +
													  " AND playerId = '" + escapeSql(player) + "'" +
													  " ORDER BY position");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
            if(rowCount == 0)
                return null;

			var list = new System.Collections.Generic.List<string>();
			for(int i = 0; i < rowCount; i++) {
				list.Add((string) table.Rows[i]["id"]);
			}
			return list;
        }
        catch (SqliteException e) {
            GAManager.logError(e.ToString());
        }
        return null;
    }
	
	/* --- DOWNLOAD OF NEW PLAYERS DB --- */
	
	public virtual void downloadPlayersIfDue() {
		// The download is due only once the current time is more than a full period past the
		// stored value. With a stored 1000, nothing happens until the time exceeds 87400.
		uint lastDownload = (uint) settingsStore.retrieve("playersDownloaded");
		uint currentTime = timestamp.forDate(DateTime.UtcNow);
		if(currentTime > lastDownload + playersDbUpdatePeriod) {
			DateTime lastDownloadTime = timestamp.unixTimeStampToDateTime( lastDownload );
			// Handlers are attached to a fresh Downloader each time, so a single download fires
			// only its own callbacks.
			downloader = new Downloader();
			downloader.complete = downloader.complete + finishDownload;
			downloader.notChanged = downloader.notChanged + downloadNotChanged;
			downloader.failed = downloader.failed + downloadFailed;
			// The download lands in a temp file beside players.db; the live file is untouched
			// until finishDownload validates it.
			string fileNewPath = STCommon.connectionString + "temp." + "players.db";
			downloader.download( "http://static.example/db/tennistour/v2.0/players.db?q=1399468450", fileNewPath, lastDownloadTime, true );
		}
	}

	/// <summary>
	/// Each of the three outcome callbacks calls this first, so the store stops listening once any
	/// outcome arrives.
	/// </summary>
	private void removeDownloadListeners() {
		downloader.complete = downloader.complete - finishDownload;
		downloader.notChanged = downloader.notChanged - downloadNotChanged;
		downloader.failed = downloader.failed - downloadFailed;
	}
	
	/// <summary>
	/// A file that fails the integrity check is deleted and no timestamp is stored, so the next due
	/// check tries again.
	/// </summary>
	private void finishDownload( byte[] bytes ) {
		removeDownloadListeners();

		var fileNewPath = STCommon.connectionString + "temp." + "players.db";

		//Check integrity of new file
		if(!STUtils.IsDatabaseIntegrityOk(fileNewPath)) {
			// just delete the new file
			try{System.IO.File.Delete(fileNewPath);}catch(Exception e){Debug.Log(e);}
		} else {
			//Replace the old database with the new one
			string fileOldPath = STCommon.connectionString + "players.db";
			// The open connection must be released before the file underneath it is overwritten.
			// Clearing it makes the getter reopen on the new file.
			if(_connection != null){
				connection.Close();
				connection = null;
			}
			try{
				// Overwrites in place; if copy or delete throws, the error is logged and
				// processing continues to initPlayersDB.
				System.IO.File.Copy(fileNewPath, fileOldPath, true);
				System.IO.File.Delete(fileNewPath);
			}catch(Exception e){
				Debug.Log(e);
				GAManager.logError(e.ToString());
			}
			// Re-running init also re-applies the runSpeed schema check to the new file.
			initPlayersDB();
			// Storing the time minus 60 seconds makes the next check come due a minute before a
			// full day. Storing T-60 triggers a download once the time exceeds T+86340.
			settingsStore.store("playersDownloaded", (double) (timestamp.forDate(DateTime.UtcNow)-60));
		}
	}
	
	/// <summary>
	/// An unchanged remote file still counts as a completed check, so the timestamp is refreshed
	/// the same way.
	/// </summary>
	private void downloadNotChanged() {
		removeDownloadListeners();
		settingsStore.store("playersDownloaded", (double) (timestamp.forDate(DateTime.UtcNow)-60));
	}
	
	/// <summary>
	/// No timestamp is written, so the next downloadPlayersIfDue call retries right away.
	/// </summary>
	private void downloadFailed() {
		removeDownloadListeners();
	}
	
	/* --- PLAYERS DB --- */
	
    private void initPlayersDB() {
        // Copies the bundled players.db only when no local file exists, then validates its schema.
        // Only SqliteException is caught here.
        try {
            databasePath = STCommon.connectionString + "players.db";
            if (!System.IO.File.Exists(databasePath))
                DBScript.DBCopy("players.db");

			checkIfV2ColumnExists();
        }
        catch (SqliteException e) {
            Debug.LogError(e);
            GAManager.logError(e.ToString());
        }
    }
	
	/*** RESETS THE DB WHEN THE MATCHES TABLE LACKS THE runSpeed COLUMN ***/
	private void checkIfV2ColumnExists(){
        // Any exception from this probe query is taken to mean an old schema. The local file is
        // then discarded and replaced with the bundled copy.
        try {
            DataTable table = connection.ExecuteQuery("SELECT runSpeed FROM matches;");
            int rowCount = table.Rows == null ? 0 : table.Rows.Count;
		}catch(Exception){
			// Closing first lets the file be deleted, and makes the next connection access open
			// the fresh copy.
			if(_connection != null){
				connection.Close();
				connection = null;
			}
	        if (System.IO.File.Exists(databasePath))
	            System.IO.File.Delete(databasePath);
			DBScript.DBCopy("players.db");
		}
	}
	
    /// <summary>
    /// Copies config.db if it is missing, then restores databasePath to players.db so the shared
    /// connection keeps opening the players file.
    /// </summary>
    private void initConfigDB() {
        try {
            databasePath = STCommon.connectionString + "config.db";
            if (!System.IO.File.Exists(databasePath))
                DBScript.DBCopy("config.db");
			databasePath = STCommon.connectionString + "players.db";
        }
        catch (SqliteException e) {
            Debug.LogError(e);
            GAManager.logError(e.ToString());
        }
    }

    /// <summary>
    /// A null value means no open connection; the getter opens one on demand.
    /// </summary>
    private SqliteDatabase _connection;

    /// <summary>
    /// Opens on whatever databasePath holds at first access. Assigning null forces a reopen on the
    /// next read.
    /// </summary>
    public virtual SqliteDatabase connection {
        get {
            if (_connection == null) {
                _connection = new SqliteDatabase();
                _connection.Open(databasePath);
            }
            return _connection;
        }
        set { _connection = value; }
    }

    /// <summary>
    /// Closes and clears the shared connection; any later query reopens it through the getter.
    /// </summary>
    public virtual void dispose() {
        if (_connection != null) {
            connection.Close();
            connection = null;
        }
    }
}
