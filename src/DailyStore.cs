/*
 * Keeps the daily match challenges in a local SQLite table called dailyEvents, split by the
 * current player's gender, and rebuilds challenge objects from its rows. The constructor runs
 * init, which sets the database path and creates the table through a short-lived connection. After
 * that, every method reaches the database through the shared _connection, which the connection
 * getter opens on demand. storeDailyEvents writes a whole batch in one statement and hands the
 * opponents to eventsStore. The read methods fetch those opponents back from eventsStore by
 * opponentId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
public class DailyStore
{
	
	private AccountStore accountStore;
	private EventsStore eventsStore;
	/// <summary>
	/// A single cached connection that every method after init shares; the connection getter
	/// creates it, and dispose, flush and the write and read methods close it.
	/// </summary>
	private SQLConnection _connection;
	
	public DailyStore(AccountStore accountStore, EventsStore eventsStore)
	{
		// Runs in the constructor, so databasePath is set and the table exists before the
		// connection getter or any query is used.
		init(accountStore, eventsStore);
	}
	
	/// <summary>
	/// The primary key (gender, matchId) lets the same matchId be stored once per gender. startTime
	/// and endTime are integers compared against timestamp.now() in the time-based queries.
	/// </summary>
	[NonSerialized]
	public static string createLiveEvents =
		"CREATE TABLE IF NOT EXISTS dailyEvents ( "+
		"gender TEXT, "+
		"matchId TEXT, "+
		"eventType Text, "+
		"title  TEXT, "+
		"description TEXT, "+
		"startTime INTEGER, "+
		"endTime INTEGER, "+
		"venueSurface TEXT,"+
		"venueAssetBundle TEXT,"+
		"venueTileImage TEXT, "+
		"venueCrowd BOOLEAN, "+
		"venueFrench BOOLEAN, "+
		"venueAmbient TEXT, "+
		"venueUmpire BOOLEAN, "+
		"venueNetShadow BOOLEAN, "+
		"venueShadow BOOLEAN, "+
		"venueOfficials TEXT, "+
		"venueBackboard TEXT, "+
		"venueCourtSurface TEXT, "+
		"venueCourtSurround TEXT, "+
		"venueSurfaceTexture TEXT, "+
		"venueCourtType TEXT, "+
		"venueLinesLogo TEXT, "+
		"venueScuffMarks TEXT, "+
		"menuBackground TEXT, "+
		"gameType TEXT, "+
		"gameLength INTEGER, "+
		"tokens TEXT,"+
		"opponentId TEXT, " +
		"tileColour TEXT," +
		"PRIMARY KEY ( gender, matchId ) )";
	
	/// <summary>
	/// Read through accountStore on every access, so each query filters by the gender of whichever
	/// account is current at that moment.
	/// </summary>
	private PlayerAccount playerAccount {
		get { return accountStore.playerAccount; }
	}
	
	private void init(AccountStore accountStore, EventsStore eventsStore) {
		this.accountStore = accountStore;
		this.eventsStore = eventsStore;

		SQLConnection connection = null;
		SQLStatement statement = null;

		try {
			// Must be assigned before the connection getter runs, because the getter opens this
			// path.
			this.databasePath = STCommon.connectionString+"events.db";
			connection = new SQLConnection();
			connection.open(databasePath);
		
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = createLiveEvents;
			statement.execute();
		}
		catch (SqliteException exception) {
			Debug.LogError(exception);
		}
		finally {
			if(connection != null)
			{
				statement.sqlConnection.close();
				statement = null;
				
				connection.close();
				connection = null;
				
				// Drops any cached connection so that the next use of the connection getter opens
				// a fresh one.
				if(_connection != null)
					_connection.close();
				_connection = null;
			}
		}
	}
	
	public virtual void storeDailyEvents(List<DailyMatchChallenge> events) {		
		SQLStatement statement = null;
		
		try
		{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			
			// All events go into one multi-row INSERT. Each row's placeholders carry the row index
			// as a suffix so their names stay unique. For two events the VALUES text is
			// "(:gender0,…,:opponent0),(:gender1,…,:opponent1)".
			int x = 0;
			StringBuilder sb = new StringBuilder();
			List<PlayerConfig> players = new List<PlayerConfig>();
			string postfix = null;

			for(x = 0; x < events.Count; x++) {
				postfix = x.ToString();

				sb.Append("(");
				sb.Append(":gender").Append(postfix).Append(",");
				sb.Append(":matchId").Append(postfix).Append(",");
				sb.Append(":eventType").Append(postfix).Append(",");
				sb.Append(":title").Append(postfix).Append(",");
				sb.Append(":description").Append(postfix).Append(",");
				sb.Append(":startTime").Append(postfix).Append(",");
				sb.Append(":endTime").Append(postfix).Append(",");
				sb.Append(":venueSurface").Append(postfix).Append(",");
				sb.Append(":venueAssetBundle").Append(postfix).Append(",");
				sb.Append(":venueTileImage").Append(postfix).Append(",");
				sb.Append(":venueCrowd").Append(postfix).Append(",");
				sb.Append(":venueFrench").Append(postfix).Append(",");
				sb.Append(":venueAmbient").Append(postfix).Append(",");
				sb.Append(":venueUmpire").Append(postfix).Append(",");
				sb.Append(":venueNetShadow").Append(postfix).Append(",");
				sb.Append(":venueShadow").Append(postfix).Append(",");
				sb.Append(":venueOfficials").Append(postfix).Append(",");
				sb.Append(":venueBackboard").Append(postfix).Append(",");
				sb.Append(":venueCourtSurface").Append(postfix).Append(",");
				sb.Append(":venueCourtSurround").Append(postfix).Append(",");
				sb.Append(":venueSurfaceTexture").Append(postfix).Append(",");
				sb.Append(":venueCourtType").Append(postfix).Append(",");
				sb.Append(":venueLinesLogo").Append(postfix).Append(",");
				sb.Append(":venueScuffMarks").Append(postfix).Append(",");
				sb.Append(":gameType").Append(postfix).Append(",");
				sb.Append(":gameLength").Append(postfix).Append(",");
				sb.Append(":tokens").Append(postfix).Append(",");
				sb.Append(":tileColour").Append(postfix).Append(",");
				sb.Append(":menuBackground").Append(postfix).Append(",");
				// The placeholder order must match the column list in the INSERT text, which ends
				// with tileColour, menuBackground, opponentId. Moving either one breaks the column
				// mapping.
				sb.Append(":opponent").Append(postfix);
				sb.Append(")");
				// A comma goes between groups but not after the last one, so the VALUES list stays
				// valid SQL.
				if(x < events.Count - 1)
					sb.Append(",");
			}

			// The second pass binds values under the same index suffixes that the first pass wrote
			// into the SQL text.
			for(x = 0; x < events.Count; x++) {
                DailyMatchChallenge matchChallenge = events[x];
				postfix = x.ToString();
                // The gender comes from the current account, not from the challenge, so the batch
                // is stored under the player's gender.
                statement.parameters[":gender" + postfix] = playerAccount.playerGender;
                statement.parameters[":matchId" + postfix] = matchChallenge.matchId;
                statement.parameters[":eventType" + postfix] = matchChallenge.eventType;
                statement.parameters[":title" + postfix] = matchChallenge.title;
                statement.parameters[":description" + postfix] = matchChallenge.description;
                statement.parameters[":startTime" + postfix] = matchChallenge.startTime;
                statement.parameters[":endTime" + postfix] = matchChallenge.endTime;
                statement.parameters[":venueSurface" + postfix] = matchChallenge.venue.surface;
                statement.parameters[":venueAssetBundle" + postfix] = matchChallenge.venue.assets;
                statement.parameters[":venueTileImage" + postfix] = matchChallenge.venue.tileImage;
                statement.parameters[":venueCrowd" + postfix] = matchChallenge.venue.crowd;
                statement.parameters[":venueFrench" + postfix] = matchChallenge.venue.french;
                statement.parameters[":venueAmbient" + postfix] = matchChallenge.venue.ambientToString();
                statement.parameters[":venueUmpire" + postfix] = matchChallenge.venue.umpire;
                statement.parameters[":venueNetShadow" + postfix] = matchChallenge.venue.netShadow;
                statement.parameters[":venueShadow" + postfix] = matchChallenge.venue.shadow;
                statement.parameters[":venueOfficials" + postfix] = matchChallenge.venue.officials;
                // Colours are stored as hex strings through STCommon.RGBToHex, and the VenueParams
                // row constructor reads them back.
                statement.parameters[":venueBackboard" + postfix] = STCommon.RGBToHex(matchChallenge.venue.backboard);
                statement.parameters[":venueCourtSurface" + postfix] = STCommon.RGBToHex(matchChallenge.venue.courtSurface);
                statement.parameters[":venueCourtSurround" + postfix] = STCommon.RGBToHex(matchChallenge.venue.courtSurround);
                statement.parameters[":venueSurfaceTexture" + postfix] = matchChallenge.venue.surfaceTexture;
                statement.parameters[":venueCourtType" + postfix] = matchChallenge.venue.courtType;
                statement.parameters[":venueLinesLogo" + postfix] = matchChallenge.venue.linesLogo;
                statement.parameters[":venueScuffMarks" + postfix] = matchChallenge.venue.scuffMarks;
				
				// The token count is stored as Base64 of its decimal text; for example, 5 becomes
				// "5" and then "NQ==".
				string tokens = Convert.ToBase64String(Encoding.UTF8.GetBytes(matchChallenge.numberOfTokens.ToString()));				
                statement.parameters[":gameType" + postfix] = matchChallenge.gameType.scoreType;
                statement.parameters[":gameLength" + postfix] = matchChallenge.gameType.gameLength;
                statement.parameters[":tokens" + postfix] = tokens;
				statement.parameters[":tileColour" + postfix] = STCommon.RGBToHex(matchChallenge.tileColour);
				statement.parameters[":menuBackground" + postfix] = STCommon.RGBToHex(matchChallenge.venue.menuBackground);
				statement.parameters[":opponent" + postfix] = matchChallenge.opponent.id;

				// The opponent's id goes into this row, and the full opponent config is kept in
				// the list and passed to eventsStore after the insert.
				players.Add(matchChallenge.opponent);
			}
			
			// INSERT OR REPLACE overwrites an existing row with the same gender and matchId, so
			// storing a batch again updates those rows in place.
			statement.text = 
				"INSERT OR REPLACE INTO dailyEvents "+ 
				"( gender, matchId, eventType, title, description, startTime, endTime"+
				",venueSurface, venueAssetBundle, venueTileImage, venueCrowd, venueFrench, venueAmbient,venueUmpire, "+
				"venueNetShadow, venueShadow, venueOfficials, venueBackboard, venueCourtSurface, venueCourtSurround, "+
				"venueSurfaceTexture, venueCourtType, venueLinesLogo, venueScuffMarks, "+
				"gameType, gameLength, tokens, tileColour, menuBackground, opponentId )" +
				"VALUES "+sb.ToString();
			sb = null;
			
			statement.execute();

			// Runs only if the insert did not throw, because a SqliteException jumps to the catch
			// block.
			eventsStore.storePlayers(players);
		}
		catch (SqliteException exception) {
			Debug.LogError(exception);
		}
		finally
		{
			// Closes the shared connection; the connection getter reopens it on next use if its
			// inner connection is null.
			statement.sqlConnection.close();
		}
	}
	
	/// <summary>
	/// Returns null when no row matches or when a SqliteException is caught.
	/// </summary>
	public virtual DailyMatchChallenge retrieveDailyEvent(string matchId)
	{
		SQLStatement statement = null;
		DataTable result = null;
		int count = 0;
		try {
			statement = new SQLStatement();
			statement.sqlConnection = connection;

   			statement.text = "SELECT * "+
				"FROM dailyEvents "+
				"WHERE gender = :gender AND matchId = :matchId";
			statement.parameters[":gender"] = playerAccount.playerGender;
			statement.parameters[":matchId"] = matchId;
			statement.execute();
			result = statement.getResult();
			
			count = (result.Rows == null) ? 0 : result.Rows.Count;
			
			if (count > 0) {
				// The primary key allows at most one row for a given gender and matchId, so only
				// the first row is used. The challenge, its opponent and its venue are each
				// rebuilt separately.
				DailyMatchChallenge events = new DailyMatchChallenge(result.Rows[0]);
				events.opponent = eventsStore.retrievePlayer((string)result.Rows[0]["opponentId"]);
				events.venue = new VenueParams(result.Rows[0]);
				return events;
			}
		}
		catch (SqliteException exception) {
			Debug.LogError(exception);
		}
		finally
		{
			statement.sqlConnection.close();
		}
		return null;
	}
	
	/// <summary>
	/// Returns the earliest challenge whose start is strictly in the future, or null if none. There
	/// is no try/catch here, so SQLite errors reach the caller, and this method leaves the
	/// connection open.
	/// </summary>
	public virtual DailyMatchChallenge getUpcomingDailyEvent() {
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		statement.text =
			"SELECT * "+
			"FROM dailyEvents "+
			"WHERE gender = :gender and startTime> :startTime "+
			"ORDER BY startTime ASC ";
		
		uint now = timestamp.now();
		statement.parameters[":gender"] = playerAccount.playerGender;
		statement.parameters[":startTime"] = now;
		statement.execute();
		DataTable result = statement.getResult();
		
		int count = (result.Rows == null) ? 0 : result.Rows.Count;
		
		if(count > 0) {
			int x = 0;
			// The loop returns on its first pass, so only the lowest startTime is used.
			for(x = 0; x < count; x++) {
				DailyMatchChallenge events = new DailyMatchChallenge(result.Rows[x]);
				events.opponent = eventsStore.retrievePlayer((string)result.Rows[x]["opponentId"]);
				events.venue = new VenueParams(result.Rows[x]);
				return events;
			}
		}
		
		return null;
	}

	/// <summary>
	/// A challenge counts as active when startTime &lt;= now &lt; endTime. With start 100 and end
	/// 200, now 150 matches, but now 200 does not.
	/// </summary>
	public virtual DailyMatchChallenge getActiveDailyEvent() {
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		statement.text =
			"SELECT * "+
			"FROM dailyEvents "+
			"WHERE gender = :gender and ( startTime<= :startTime and endTime> :endTime )"+
			"ORDER BY startTime ASC ";
		
		uint now = timestamp.now();
		statement.parameters[":gender"] = playerAccount.playerGender;
		statement.parameters[":startTime"] = now;
		statement.parameters[":endTime"] = now;
		statement.execute();
		DataTable result = statement.getResult();
		
		int count = (result.Rows == null) ? 0 : result.Rows.Count;
		
		if(count > 0) {
			int x = 0;
			for(x = 0; x < count; x++) {
				DailyMatchChallenge events = new DailyMatchChallenge(result.Rows[x]);
				events.opponent = eventsStore.retrievePlayer((string)result.Rows[x]["opponentId"]);
				events.venue = new VenueParams(result.Rows[x]);
				return events;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Removes rows only when endTime &lt; now, so with end 200 a row survives at now 200 and is
	/// deleted from 201. Between those two moments the row is neither active nor deleted.
	/// </summary>
	public virtual void deleteExpiredDailyEvents() {
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		statement.text =
			"DELETE "+
			"FROM dailyEvents "+
			"WHERE gender = :gender and ( startTime<= :startTime and endTime< :endTime )";
		
		uint now = timestamp.now();
		statement.parameters[":gender"] = playerAccount.playerGender;
		statement.parameters[":startTime"] = now;
		statement.parameters[":endTime"] = now;
		statement.execute();
	}

	/// <summary>
	/// Only SqliteException is caught here. When no challenge is stored for this matchId, null is
	/// returned.
	/// </summary>
	public virtual MatchConfig retrieveMatch(string matchId) 
	{
		try
		{
			DailyMatchChallenge challenge = retrieveDailyEvent(matchId);
			if (challenge == null)
				return null;
			
			// The mode, level and token flag are fixed for daily matches. The player comes from
			// the current account, and gameType.assign fills in the scoring fields last.
			MatchConfig matchConfig = new MatchConfig();
			matchConfig.id = challenge.matchId;
			matchConfig.gameMode = "daily";
			matchConfig.gameLevel = 0;
			matchConfig.venue = challenge.venueConfig;
			matchConfig.player = playerAccount.toPlayerConfig();
			matchConfig.opponent = challenge.opponent;
			matchConfig.isDaily = challenge.isDaily;
			matchConfig.isToken = true;
			challenge.gameType.assign(matchConfig);
			return matchConfig;
		} 
		catch (SqliteException exception) {
			Debug.LogError(exception);
		}
		return null;
	}

	public virtual void deleteMatch(string matchId, string gender) {
		try
		{
			SQLStatement statement = new SQLStatement();
			statement.sqlConnection = connection;
			
			// Deletes the matchId for every gender, because the query filters on matchId only.
			statement.text = "DELETE FROM dailyEvents WHERE matchId = :matchId";
			statement.parameters[":matchId"] = matchId;
			
			statement.execute();
		}
		catch (SqliteException exception) {
			Debug.LogError(exception);
		}
	}
	
	/// <summary>
	/// Only the cached connection is closed here; a later use of the connection getter opens it
	/// again.
	/// </summary>
	public virtual void dispose() 
	{
		
		if(_connection != null)
			_connection.close();
		_connection = null;
	}
	
	/// <summary>
	/// Reopens the database whenever nothing is cached or the cached wrapper's inner connection is
	/// null, for example after dispose.
	/// </summary>
	public virtual SQLConnection connection {
		get {
			if (_connection == null || _connection.connection == null) {
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}

	public virtual void flush() {
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		// Removes every row for all genders, not just for the current player.
		statement.text = "DELETE FROM dailyEvents";
		
		statement.execute();
		statement.sqlConnection.close();
		statement = null;
	}
	
	private string databasePath;
};
