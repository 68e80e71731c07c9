/*
 * Stores numeric settings in the settings table and text settings in the textSettings table of
 * settings.db, with one Hashtable cache for both. The constructor opens the database in init, then
 * updateDefaults fills the cache, inserts any default missing from it and copies deviceId into
 * AppConfig, then the saved language is applied. Each write updates the cache first and then sends
 * SQL built by string concatenation, with escapeSql doubling single quotes. When connection is
 * null the cache still changes but nothing is saved.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Text;
using Boo.Lang;
using System;

[Serializable]
public class SettingsStore
{
	private Hashtable cache;

	public SqliteDatabase connection;

	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS settings "+"( "+"id TEXT PRIMARY KEY, "+"value NUMERIC )";

	[NonSerialized]
	public static string createScript2 = "CREATE TABLE IF NOT EXISTS textSettings "+"( "+"id TEXT PRIMARY KEY, "+"value TEXT )";

	public SettingsStore()
	{
		init();
		updateDefaults();
		initializeAppLanguage();
	}

	public virtual  void primeCache()
	{
		// The cache is rebuilt even with no connection, so it starts empty until updateDefaults
		// adds the defaults.
		cache = new Hash();
		if (connection == null)
		{
			return;
		}
		try
		{
			DataTable dataTable = connection.ExecuteQuery("SELECT id, value FROM settings");

			int num = ((dataTable.Rows != null) ? dataTable.Rows.Count : 0);
			for (int i = 0; i < num; i++)
			{
				cache[dataTable.Rows[i]["id"]] = dataTable.Rows[i]["value"];
			}
			// Text rows are read after numeric ones, so an id present in both tables keeps its
			// text value.
			dataTable = connection.ExecuteQuery("SELECT id, value FROM textSettings");
			num = ((dataTable.Rows != null) ? dataTable.Rows.Count : 0);
			for (int i2 = 0; i2 < num; i2++)
			{
				cache[dataTable.Rows[i2]["id"]] = dataTable.Rows[i2]["value"];
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError("primeCache: " + ex);
		}
	}

	public virtual  double retrieve(string id)
	{
		// Missing ids give 0; any stored value goes through UnboxDouble.
		return RuntimeServices.UnboxDouble((!cache.Contains(id)) ? (object)0 : cache[id]);
	}

	public virtual  void store(string id, double value)
	{
		// Writes only when the cached value differs, so storing the same value again does no
		// database work.
		if (!RuntimeServices.EqualityOperator(cache[id], value))
		{
			cache[id] = value;
			try
			{
				// The value is put into the SQL text with the invariant culture, so the decimal
				// separator is always a point.
				if (connection != null)
					connection.ExecuteQuery("REPLACE INTO settings (id, value) VALUES ('" + escapeSql(id) + "'," + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
			}
			catch (SqliteException ex)
			{
				Debug.LogError(ex);
			}
		}
	}

	public virtual  string retrieveString(string id)
	{
		object obj = cache[id];
		// Non-string cached values are coerced to string.
		if (!(obj is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		return (string)obj;
	}

	/// <summary>
	/// Resets counters, timestamps and flags to fixed values, three menu positions to their
	/// Defaults.settings entries, and clears one text list. matchLoseCount is stored twice; the
	/// second call finds the cache equal and writes nothing.
	/// </summary>
	public virtual  void flushAvatarSettings()
	{
		store("trainingProgress1Shown", 0);
		store("trainingProgress2Shown", 0);
		store("trainingProgress3Shown", 0);
		store("dailyEventsFetchTimeStamp", 0);
		store("nextDailyStartTime", 0);
		store("liveEventsFetchTimeStamp", 0);
		store("liveEventResultsFetchTimeStamp", 0);
		store("tourEventsFetchTimeStamp", 0);
		store("trophiesFetchTimeStamp", 0);
		store("mainMenuPosition", RuntimeServices.UnboxDouble(Defaults.settings["mainMenuPosition"]));
		store("PracticeMenuPosition", RuntimeServices.UnboxDouble(Defaults.settings["PracticeMenuPosition"]));
		store("clubMenuPosition", RuntimeServices.UnboxDouble(Defaults.settings["clubMenuPosition"]));
		store("liveMenuPosiiton", 0);
		store("tourRanksFetchTimeStamp", 0);
		store("tourPointsUpdated", 0);
		store("tourTrophiesCount", 0);
		store("livetrophiesCount", 0);
		store("pastEventsScenePageNumber", 0);
		store("liveMatchesWonCount", 0);
		store("matchesPlayed", 0);
		store("friendsListDownloaded", 0);
		store("matchLoseCount", 0);
		store("clubMenuVisitCount", 0);
		store("seasonNumber", 0);
		store("propackPromotion", 0);
		store("elitePackPromotion", 0);
		store("dominatorPackPromotion", 0);
		store("beacherPackPromotion", 0);
		store("challengePlayedCount", 0);
		store("tournamentPlayedCount", 0);
		store("exhibitionMatchCount", 0);
		store("dailyChallengeMatchCount", 0);
		store("showPromotionAd", 0);
		store("matchLoseCount", 0);
		store("matchWinCount", 0);
		store("shoesMenuPosition", 3);
		store("racquetMenuPosition", 7);
		store("tokensAndWildCardCompensated", 0);
		store("tokensAndWildCardCompensationRequested", 0);
		store("showAttributeEnhancingTrainingLevel", 0);
		store("unlockInitial7TrainingLevel", 1);
		store("welcomeMessageShown", 0);
		store("shouldShowTrainingCompleteMessage", 0);
		store("shouldCheckRankChangeMessage", 0);
		store("shouldCheckForLowEnergyMessage", 0);
		store("shouldShowSeasonCompleteMessage", 0);
		store("shouldShowDailyChallengeMessage", 1);
		store("lostMatchesCounterForShoesUpsellMessage", 7);
		store("lostMatchesCounterForRacquetUpsellMessage", 5);
		store("wonMatchesCounterForLoginMessage", 5);
		store("toursPlayedCountForPushNotifications", 0);
		store("rewardVideoCoachInteractionShown", 0);
		store("isRewardVideoShown", 0);
		storeString("opponentsUsedIn5RoundedTours", string.Empty);
	}

	/// <summary>
	/// Runs the avatar reset, then clears the account and version strings; customizationCompleted
	/// is set to 1 here but to 0 by resetUserSettings.
	/// </summary>
	public virtual  void flushUserSettings()
	{
		flushAvatarSettings();
		storeString("gpgLoginId", string.Empty);
		storeString("gcLoginId", string.Empty);
		storeString("exhibitionEvent", string.Empty);
		storeString("userBuildVersion", string.Empty);
		storeString("installedVersion", string.Empty);
		store("nameUpdationCompleted", 0);
		store("customizationCompleted", 1);
		store("resetInProgress", 0);
		store("userBuildVersionSyncRequired", 0);
	}

	/// <summary>
	/// Sets resetInProgress to 1, while flushUserSettings sets it back to 0.
	/// </summary>
	public virtual  void resetUserSettings()
	{
		store("nameUpdationCompleted", 0);
		store("customizationCompleted", 0);
		store("unlockInitial7TrainingLevel", 1);
		store("dailyEventsFetchTimeStamp", 0);
		store("nextDailyStartTime", 0);
		store("resetInProgress", 1);
		store("shouldShowResetGameMessage", 1);
	}

	public virtual  void storeString(string id, string value)
	{
		// A null value is cached as null but written as an empty string, because concatenating
		// null adds no text.
		if (!RuntimeServices.EqualityOperator(cache[id], value))
		{
			cache[id] = value;
			try
			{
				if (connection != null)
					connection.ExecuteQuery("REPLACE INTO textSettings (id, value) VALUES ('" + escapeSql(id) + "', '" + escapeSql(value) + "')");
			}
			catch (SqliteException ex)
			{
				Debug.LogError(ex);
			}
		}
	}

	/// <summary>
	/// Builds one UPDATE with a CASE on id: for ids {"a","b"} and values {"1","2"} the SQL is in
	/// effect UPDATE textSettings set value = CASE id WHEN 'a' THEN '1' WHEN 'b' THEN '2' END WHERE
	/// id in ('a','b'). UPDATE changes only existing rows, so an id with no row is cached but not
	/// saved, and a value array shorter than ids throws outside the SqliteException catch.
	/// </summary>
	public virtual  void storeStrings(string[] ids, string[] value)
	{
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		try
		{
			for (int i = 0; i < ((Array)ids).Length; i++)
			{
				stringBuilder.Append(" WHEN ").Append("'" + escapeSql(ids[i]) + "'").Append(" THEN ")
					.Append("'" + escapeSql(value[i]) + "' ");
				stringBuilder2.Append("'").Append(escapeSql(ids[i])).Append("'");
				if (i < ((Array)ids).Length - 1)
				{
					stringBuilder2.Append(",");
				}
				if (!RuntimeServices.EqualityOperator(cache[ids[i]], value[i]))
				{
					cache[ids[i]] = value[i];
				}
			}
			if (connection != null)
				connection.ExecuteQuery("UPDATE textSettings set value = CASE id " + stringBuilder + " END WHERE id in (" + stringBuilder2 + ")");
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Doubles each single quote so the text stays inside its quoted SQL literal, so it's becomes
	/// it''s; null is returned unchanged.
	/// </summary>
	private static string escapeSql(string text)
	{
		return text == null ? text : text.Replace("'", "''");
	}

	/// <summary>
	/// Loads the cache first, so only ids missing from both tables get default rows; numeric
	/// defaults enter the SQL through ToString.
	/// </summary>
	private void updateDefaults()
	{
		SettingsStore settingsStore = this;
		try
		{
			primeCache();
			string text;
			foreach(object text_All in Defaults.settings.Keys)
			{
				text = (string)text_All;
				if (!cache.Contains(text))
				{
					if (connection != null)
						connection.ExecuteQuery("INSERT INTO settings (id, value) VALUES ('" + escapeSql(text) + "'," + Defaults.settings[text].ToString() + ")");
					cache[text] = Defaults.settings[text];
				}
			}
			object text2;
			foreach(object text2_All in Defaults.textSettings.Keys)
			{
				text2 = text2_All;
				if (!cache.Contains(text2))
				{
					if (connection != null)
						connection.ExecuteQuery("INSERT INTO textSettings (id, value) VALUES ('" + escapeSql(text2.ToString()) + "','" + escapeSql(Defaults.textSettings[text2].ToString()) + "')");
					cache[text2] = Defaults.textSettings[text2];
				}
			}
			// Runs after the defaults are in the cache, so a default deviceId is already available
			// here.
			settingsStore.checkDeviceId();
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	private void checkDeviceId()
	{
		object obj = cache["deviceId"];
		if (!(obj is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		AppConfig.deviceId = (string)obj;
	}

	/// <summary>
	/// The tables are created only when the file doesn't exist yet; then a lasting connection is
	/// opened. On a SqliteException connection is left null and the store works from the cache
	/// only.
	/// </summary>
	private void init()
	{
		try
		{
			string text = STCommon.connectionString + "settings.db";
			if (!System.IO.File.Exists(text))
			{
				SqliteDatabase sqliteDatabase = new SqliteDatabase();
				sqliteDatabase.Open(text);
				sqliteDatabase.ExecuteQuery(createScript);
				sqliteDatabase.ExecuteQuery(createScript2);
				sqliteDatabase.Close();
				sqliteDatabase = null;
			}
			connection = new SqliteDatabase();
			connection.Open(text);
		}
		catch (SqliteException ex)
		{
			connection = null;
			Debug.LogError("dbexception: " + ex);
		}
	}

	public virtual string getLastLanguage()
	{
		// An index past the end of availableLanguages falls back to 0; for example 5 with three
		// languages gives the first entry.
		int num = (int)(double)retrieve("appLanguageIndex");
		return (string)AppConfig.availableLanguages[(num < AppConfig.availableLanguages.length) ? num : 0];
	}

	private void initializeAppLanguage()
	{
		// Same clamp as getLastLanguage; the index is then cast to App.SupportedLanguage.
		int num = (int)(double)retrieve("appLanguageIndex");
		num = ((num < AppConfig.availableLanguages.length) ? num : 0);
		App.Instance().updateAppLanguage((App.SupportedLanguage)num);
	}
}
