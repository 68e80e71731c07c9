/*
 * Stores the minimum app version for each game mode in a minVersion table in settings.db, and
 * answers whether a mode may be played. The constructor creates the table, then passes itself to
 * MinVersionService and asks that service for the minimum versions. isEnabled reads one key and
 * compares its value with AppConfig.version through compareVersions. Every query goes through the
 * connection property, which opens a connection when one is needed. Database errors are logged,
 * not thrown.
 */
using System;
using UnityEngine;

/// <summary>
/// Keeps the lowest app versions allowed for each game mode (minVersionTraining, minVersionLive,
/// minVersionTour), downloaded by MinVersionService into settings.db. A mode stays enabled while
/// no minimum is stored for it or this app's version (AppConfig.version) reaches the minimum.
/// </summary>
[Serializable]
public class MinVersionStore
{
	private SQLConnection _connection;

	private MinVersionService minVersionService;

	private SettingsStore settingsStore;

	private string databasePath;

	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS minVersion ( id TEXT PRIMARY KEY, value TEXT )";

	public MinVersionStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		// init must run first: it sets databasePath, which the connection getter opens, and
		// creates the table before the service starts.
		init();
		minVersionService = new MinVersionService(this);
		minVersionService.getMinVersionDetails();
	}

	public virtual bool isPracticeModeEnabled
	{
		get { return isEnabled("minVersionTraining"); }
	}

	public virtual bool isTourModeEnabled
	{
		get { return isEnabled("minVersionTour"); }
	}

	public virtual void store(string key, string value)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			// id is the primary key, so storing a key again replaces its value instead of adding a
			// second row.
			sqlStatement.text = "INSERT OR REPLACE INTO minVersion (id, value) VALUES (:id, :value);";
			sqlStatement.parameters[":id"] = key;
			sqlStatement.parameters[":value"] = value;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	public virtual void clear()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM minVersion";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	private bool isEnabled(string key)
	{
		string minimum = null;
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT value FROM minVersion WHERE id = :id";
			sqlStatement.parameters[":id"] = key;
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			if (result.Rows != null && result.Rows.Count > 0) minimum = (string)result.Rows[0]["value"];
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		// A missing row, an empty value and a failed query all leave minimum null or empty, so in
		// each case the mode counts as enabled.
		return string.IsNullOrEmpty(minimum) || compareVersions(AppConfig.version, minimum) >= 0;
	}

	/// <summary>
	/// Compares dotted versions part by part as numbers ("2.0.10" is above "2.0.9"); a missing or
	/// non-numeric part counts as 0.
	/// </summary>
	private static int compareVersions(string version, string other)
	{
		string[] a = version.Split('.');
		string[] b = other.Split('.');
		// The loop runs to the longer length, so the shorter version is padded with zeros. "2.1"
		// against "2.0.9" compares 2 with 2, then 1 with 0, and returns 1; "2.0" against "2.0.0"
		// returns 0.
		for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
		{
			int x = 0, y = 0;
			if (i < a.Length) int.TryParse(a[i], out x);
			if (i < b.Length) int.TryParse(b[i], out y);
			if (x != y) return x.CompareTo(y);
		}
		return 0;
	}

	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "settings.db";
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

	public virtual void dispose()
	{
		if (_connection != null)
		{
			_connection.close();
			_connection = null;
		}
	}

	public virtual SQLConnection connection
	{
		get
		{
			// A new connection is opened when none exists or its inner connection is gone, as
			// after dispose.
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
}
