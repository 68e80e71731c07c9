/*
 * Reads game configuration (numeric settings, racquets, shoes, clothes, coaches and coach
 * messages) from a local SQLite file, config.db, under STCommon.connectionString. The constructor
 * resolves that path, copies a bundled file in via DBScript.DBCopy when none exists, and otherwise
 * replaces the file if a probe of the coaches table throws. It then starts a download when a day
 * has passed since the "configDownloaded" setting, and loads the config table into a hashtable
 * cache. The connection opens lazily and is closed before the file is swapped. Query methods log
 * SqliteException and return an empty list or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using UnityEngine;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

[System.Serializable]
public class ConfigStore
{
	[System.Serializable]
	public enum IdType
	{
		Racquet,
		Shoe,
		Clothe
	}

	/// <summary>
	/// Seconds (one day) that must pass after the stored download time before another download
	/// starts.
	/// </summary>
	[NonSerialized]
	private static readonly int configDbUpdatePeriod = 86400;

	/// <summary>
	/// Holds config ids mapped to values (from primeCache) and item ids mapped to Racquet or Shoe
	/// objects (from the single-item lookups), all in one table.
	/// </summary>
	private Hashtable cache;

	private StoreManager storeManager;

	private string databasePath;

	private SqliteDatabase _connection;

	private Downloader downloader;

	/// <summary>
	/// Opens databasePath on first access; after _connection is set to null by dispose or a file
	/// swap, the next access opens the file again.
	/// </summary>
	protected virtual SqliteDatabase connection
	{
		get
		{
			if (_connection == null)
			{
				_connection = new SqliteDatabase();
				_connection.Open(databasePath);
			}
			return _connection;
		}
		set
		{
			_connection = value;
		}
	}

	/// <summary>
	/// init must run first because it sets databasePath, which every connection access needs;
	/// primeCache runs last so it reads whatever file init left in place.
	/// </summary>
	public ConfigStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		init();
		downloadConfigDatabaseIfDue();
		primeCache();
	}

	public virtual void primeCache()
	{
		// A new table replaces the old one, so racquets and shoes cached by earlier lookups are
		// dropped on each prime, including after a downloaded file is installed.
		cache = new Boo.Lang.Hash();
		try
		{
			const string sqlString = "SELECT id, value FROM config";
			DataTable dataTable = connection.ExecuteQuery(sqlString);
			// A null Rows collection counts as zero rows, leaving the cache empty.
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			for (int i = 0; i < num; i++)
			{
				cache[dataTable.Rows[i]["id"]] = dataTable.Rows[i]["value"];
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	public virtual double retrieve(string id)
	{
		// Reads only the cache, so values reflect the last primeCache; an id missing from config
		// passes null to UnboxDouble.
		return RuntimeServices.UnboxDouble(cache[id]);
	}

	public virtual List<Racquet> retrieveAllRacquets()
	{
		List<Racquet> list = new List<Racquet>();
		try
		{
			const string sqlString = "SELECT * FROM racquets order by displayOrder";
			DataTable dataTable = connection.ExecuteQuery(sqlString);
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			for (int i = 0; i < num; i++)
			{
				list.Add(new Racquet(dataTable.Rows[i]));
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return list;
	}

	public virtual List<string> retrieveAllIds(IdType idType)
	{
		List<string> list = new List<string>();
		try
		{
			// Racquet maps to the racquets table, Shoe to shoes, and any other value (Clothe) to
			// clothes.
			string str = ((idType != IdType.Racquet) ? ((idType != IdType.Shoe) ? "clothes" : "shoes") : "racquets");
			string sqlString = "SELECT id FROM " + str;
			DataTable dataTable = connection.ExecuteQuery(sqlString);
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			for (int i = 0; i < num; i++)
			{
				DataRow dataRow = dataTable.Rows[i];
				// `as string` gives null for an id value that isn't a string, and that null is
				// still added.
				list.Add( dataRow["id"] as string);
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return list;
	}

	public virtual Racquet retrieveRacquet(string id)
	{
		if (id == null)
		{
			return null;
		}
		// A cache hit returns without a query; a cached value that isn't a Racquet comes back as
		// null.
		if (cache.ContainsKey(id))
		{
			return cache[id] as Racquet;
		}
		try
		{
			// Single quotes are doubled so the id stays inside the SQL literal, e.g. a'b becomes
			// 'a''b'.
			DataTable dataTable = connection.ExecuteQuery("SELECT * FROM racquets WHERE id='" + id.Replace("'", "''") + "'");
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			if (num > 0)
			{
				// Only the first matching row is used and cached under the id; a miss isn't
				// cached, so an unknown id queries on every call.
				Racquet racquet = new Racquet(dataTable.Rows[0]);
				cache[id] = racquet;
				return racquet;
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	public virtual List<Shoe> retrieveAllShoes()
	{
		List<Shoe> list = new List<Shoe>();
		try
		{
			const string sqlString = "SELECT * FROM shoes order by displayOrder";
			DataTable dataTable = connection.ExecuteQuery(sqlString);
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			for (int i = 0; i < num; i++)
			{
				list.Add(new Shoe(dataTable.Rows[i]));
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return list;
	}

	public virtual Shoe retrieveShoe(string id)
	{
		if (id == null)
		{
			return null;
		}
		// Same cache-then-query path as retrieveRacquet, against the shoes table.
		if (cache.ContainsKey(id))
		{
			return cache[id] as Shoe;
		}
		try
		{
			DataTable dataTable = connection.ExecuteQuery("SELECT * FROM shoes WHERE id='" + id.Replace("'", "''") + "'");
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			if (num > 0)
			{
				Shoe shoe = new Shoe(dataTable.Rows[0]);
				cache[id] = shoe;
				return shoe;
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	public virtual CoachMessage retrieveCoachMessageById(string id)
	{
		if (id == null)
		{
			return null;
		}
		try
		{
			// Coach messages aren't cached; each call queries, and only the first matching row is
			// used.
			DataTable dataTable = connection.ExecuteQuery("SELECT * FROM coachMessages WHERE id='" + id.Replace("'", "''") + "'");
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			if (num > 0)
			{
				CoachMessage result = new CoachMessage(dataTable.Rows[0]);
				return result;
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	public virtual CoachMessage retrieveCoachMessageByMessageId(string messageId)
	{
		if (messageId == null)
		{
			return null;
		}
		try
		{
			// Matches on the messageId column rather than id; the first row wins when several
			// match.
			DataTable dataTable = connection.ExecuteQuery("SELECT * FROM coachMessages WHERE messageId='" + messageId.Replace("'", "''") + "'");
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			if (num > 0)
			{
				CoachMessage result = new CoachMessage(dataTable.Rows[0]);
				return result;
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}
	
	public virtual Coach retrieveCoachByTier(string tier)
	{
		if (tier == null)
		{
			return null;
		}
		try
		{
			// The first coach with the given tier is returned.
			DataTable dataTable = connection.ExecuteQuery("SELECT * FROM coaches WHERE tier='" + tier.Replace("'", "''") + "'");
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			if (num > 0)
			{
				Coach result = new Coach(dataTable.Rows[0]);
				return result;
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	public virtual List<Clothes> retrieveAllClothes()
	{
		List<Clothes> list = new List<Clothes>();
		try
		{
			string sex = ((!App.Instance().storeManager.accountStore.isLoggedIn().female) ? "M" : "F");
			// Keeps clothes whose id contains the gender letter anywhere, e.g. LIKE '%F%' for a
			// female account; the letter comes from the logged-in account.
			string sqlString = string.Format("select * from clothes where id LIKE '%{0}%' ESCAPE '{1}'", new object[2]
			{
				(!App.Instance().storeManager.accountStore.isLoggedIn().female) ? "M" : "F",
				"\\"
			});
			DataTable dataTable = connection.ExecuteQuery(sqlString);
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			for (int i = 0; i < num; i++)
			{
				list.Add(new Clothes(dataTable.Rows[i]));
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return list;
	}

	public virtual Clothes retrieveClothes(string id)
	{
		if (id == null)
		{
			return null;
		}
		try
		{
			// Looked up directly each time; clothes aren't cached.
			DataTable dataTable = connection.ExecuteQuery("SELECT * FROM clothes WHERE id='" + id.Replace("'", "''") + "'");
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
			if (num > 0)
			{
				Clothes result = new Clothes(dataTable.Rows[0]);
				return result;
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	/// <summary>
	/// Only SqliteException is caught here, so other errors from file checks or copying reach the
	/// caller (the constructor or configDownloadFinish).
	/// </summary>
	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "config.db";
			if (!File.Exists(databasePath))
			{
				DBScript.DBCopy("config.db");
			}
			else
			{
				checkIfCoachesTableExists();
			}
		}
		catch (SqliteException ex)
		{
			Debug.LogError(ex);
		}
	}

	private void checkIfCoachesTableExists()
	{
		try
		{
			// Used only as a probe: any exception, such as a file without a coaches table, marks
			// the file as unusable.
			const string sqlString = "SELECT * FROM coaches;";
			DataTable dataTable = connection.ExecuteQuery(sqlString);
			int num = ((dataTable.Rows == null) ? 0 : dataTable.Rows.Count);
		}
		catch (Exception)
		{
			// The connection is closed before deleting the file, and nulled so the next connection
			// access opens the fresh copy.
			if (_connection != null)
			{
				_connection.Close();
				_connection = null;
			}
			if (File.Exists(databasePath))
			{
				File.Delete(databasePath);
			}
			DBScript.DBCopy("config.db");
		}
	}

	/// <summary>
	/// Reading the property opens the database if it isn't open yet; setting it to null lets a
	/// later access reopen it.
	/// </summary>
	public virtual void dispose()
	{
		if (connection != null)
		{
			connection.Close();
			connection = null;
		}
	}

	public virtual void downloadConfigDatabaseIfDue()
	{
		int num = (int)storeManager.settingsStore.retrieve("configDownloaded");
		uint num2 = timestamp.forDate(DateTime.UtcNow);
		// Stored and current values are Unix seconds widened to long so the sum can't overflow
		// int; e.g. stored 1,000,000 and now 1,086,401 exceeds 1,086,400, so a download starts.
		if ((long)num2 > (long)num + (long)configDbUpdatePeriod)
		{
			// The last check time is passed as modifiedSince so the downloader can report
			// notChanged instead of delivering a file.
			DateTime modifiedSince = timestamp.unixTimeStampToDateTime((uint)num);
			downloader = new Downloader();
			downloader.complete.add(configDownloadFinish);
			downloader.notChanged.add(configDownloadNotChanged);
			downloader.failed.add(configDownloadFailed);
			// The file is written to a temp.config.db beside the live one, which stays in use
			// until configDownloadFinish swaps it in.
			downloader.download("https://static.example/db/game/v2.0/config.db", STCommon.connectionString + "temp." + "config.db", modifiedSince, true);
		}
	}

	/// <summary>
	/// The bytes argument is unused; the temp file on disk is checked instead. On a failed
	/// integrity check the temp file is deleted and the timestamp left alone, so the next
	/// ConfigStore construction retries.
	/// </summary>
	private void configDownloadFinish(byte[] bytes)
	{
		removeConfigDownloadListeners();
		string path = STCommon.connectionString + "temp." + "config.db";
		if (!STUtils.IsDatabaseIntegrityOk(path))
		{
			try
			{
				File.Delete(path);
				return;
			}
			catch (Exception exception)
			{
				Debug.Log(exception);
				return;
			}
		}
		string path2 = STCommon.connectionString + "config.db";
		try
		{
			if (_connection != null)
			{
				_connection.Close();
				_connection = null;
			}
			// Copy errors are logged and reported, but init and primeCache still run, leaving
			// either the new or the previous file in use.
			File.Copy(path, path2, true);
			File.Delete(path);
		}
		catch (Exception exception2)
		{
			Debug.Log(exception2);
			GAManager.logError(exception2.ToString());
		}
		init();
		// Stores now minus 60 seconds, so the next due check passes after 86,340 seconds rather
		// than a full day.
		storeManager.settingsStore.store("configDownloaded", timestamp.forDate(DateTime.UtcNow) - 60);
		primeCache();
	}

	/// <summary>
	/// Nothing changes on disk; recording the check time delays the next download by about a day.
	/// </summary>
	private void configDownloadNotChanged()
	{
		removeConfigDownloadListeners();
		storeManager.settingsStore.store("configDownloaded", timestamp.forDate(DateTime.UtcNow) - 60);
	}

	/// <summary>
	/// The timestamp isn't updated, so the download is attempted again the next time a ConfigStore
	/// is constructed.
	/// </summary>
	private void configDownloadFailed()
	{
		removeConfigDownloadListeners();
	}

	/// <summary>
	/// Each outcome removes all three handlers from the current downloader, so one download
	/// triggers at most one handler.
	/// </summary>
	private void removeConfigDownloadListeners()
	{
		downloader.complete.remove(configDownloadFinish);
		downloader.notChanged.remove(configDownloadNotChanged);
		downloader.failed.remove(configDownloadFailed);
	}
}
