/*
 * Keeps, per app version, whether to show the rating prompt, in a rating table inside settings.db,
 * and mirrors the row for version 2.0.1 in the rating field. The constructor creates the table,
 * starts a download through RatingService, then loads the row. When the download succeeds,
 * ratingsUpdated saves a new timestamp and reloads the row. The connection property opens
 * settings.db on first use, and dispose closes it.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang;
using System;

[Serializable]
public class RatingStore
{
	private SQLConnection _connection;

	private RatingService ratingService;

	private SettingsStore settingsStore;

	private string databasePath;

	private bool ratingsDownloading;

	public RatingConfig rating;

	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS rating "+"( "+"version TEXT PRIMARY KEY, "+"show BOOLEAN )";

	public RatingStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		init();
		downloadRatingsIfDue();
		retrieveAppVersionRatingConfigFromDb();
	}

	/// <summary>
	/// A plain INSERT, so a second row for the same version breaks the primary key and the error is
	/// only logged.
	/// </summary>
	public virtual  void store(RatingConfig rating)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "INSERT INTO rating (version,show) VALUES (:version, :show);";
			sqlStatement.parameters[":version"] = rating.version;
			sqlStatement.parameters[":show"] = rating.show;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Refreshes the field first; the returned config is ignored and rating.show is read from the
	/// field.
	/// </summary>
	public virtual  bool shouldShowRatingForCurrentAppVersion()
	{
		retrieveAppVersionRatingConfig();
		return rating.show;
	}

	public virtual  RatingConfig retrieveAppVersionRatingConfig()
	{
		// The cached object is reused only when it is for version 2.0.1; otherwise the database is
		// read.
		return (rating != null && rating.version == "2.0.1") ? rating : retrieveAppVersionRatingConfigFromDb();
	}

	/// <summary>
	/// Reuses the existing object or creates one; with no row it sets version 2.0.1 and show false.
	/// If an exception comes before the object exists, rating is returned as it was, possibly null.
	/// </summary>
	public virtual  RatingConfig retrieveAppVersionRatingConfigFromDb()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT * FROM rating WHERE version=:version";
			sqlStatement.parameters[":version"] = "2.0.1";
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			int num = ((result.Rows != null) ? result.Rows.Count : 0);
			if (RuntimeServices.EqualityOperator(rating, null))
			{
				rating = new RatingConfig();
			}
			if (num == 0)
			{
				rating.version = "2.0.1";
				rating.show = false;
			}
			else
			{
				rating.rowToEntity(result.Rows[0]);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		return rating;
	}

	public virtual  void clear()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM rating";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	public virtual  void downloadRatingsIfDue()
	{
		// The setting holds the last download time as a unix timestamp; a missing setting reads as
		// 0.
		uint num = (uint)(double)settingsStore.retrieve("ratingsDownloaded");
		// The flag stops overlapping downloads: each start adds both handlers, and whichever
		// callback fires removes both and clears the flag.
		if (!ratingsDownloading)
		{
			ratingsDownloading = true;
			DateTime dateTime = timestamp.unixTimeStampToDateTime(num);
			if (ratingService == null)
			{
				ratingService = new RatingService(this);
			}
			ratingService.ratingDownloadComplete.add(ratingsUpdated);
			ratingService.ratingDownloadFailed.add(ratingsUpdateFailed);
			ratingService.getRatingDetails(dateTime);
        }
    }

	private void ratingsUpdated()
	{
		ratingService.ratingDownloadComplete.remove(ratingsUpdated);
		ratingService.ratingDownloadFailed.remove(ratingsUpdateFailed);
		// The saved time is 60 less than the current timestamp, and the config is then reloaded
		// from the database.
		settingsStore.store("ratingsDownloaded", (int)timestamp.forDate(DateTime.UtcNow) - 60);
		ratingsDownloading = false;
		retrieveAppVersionRatingConfigFromDb();
	}

	/// <summary>
	/// The timestamp stays unchanged, so the next call asks again from the same date.
	/// </summary>
	private void ratingsUpdateFailed()
	{
		ratingService.ratingDownloadComplete.remove(ratingsUpdated);
		ratingService.ratingDownloadFailed.remove(ratingsUpdateFailed);
		ratingsDownloading = false;
	}

	/// <summary>
	/// The connection opened here serves only createScript and isn't kept in _connection.
	/// </summary>
	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "settings.db";
			SQLConnection sQLConnection = new SQLConnection();
			sQLConnection.open(databasePath);
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = sQLConnection;
			sqlStatement.text = createScript;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Closes only the connection held in _connection; the property opens a new one on next use.
	/// </summary>
	public virtual  void dispose()
	{
		if (!RuntimeServices.EqualityOperator(_connection, null))
		{
			_connection.close();
			_connection = null;
		}
	}

	public virtual SQLConnection connection
	{
		get
		{
			if (RuntimeServices.EqualityOperator(_connection, null) || RuntimeServices.EqualityOperator(_connection.connection, null))
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
}
