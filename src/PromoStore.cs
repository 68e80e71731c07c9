using System;
using UnityEngine;

/// <summary>
/// Keeps the cross-promotion tiles (Promo) in settings.db, refreshed through PromoService, and
/// picks the one running now for the main menu.
/// </summary>
[Serializable]
public class PromoStore
{
	private SQLConnection _connection;

	private PromoService promoService;

	private SettingsStore settingsStore;

	private string databasePath;

	private bool promosDownloading;

	[NonSerialized]
	public static string createScript = "CREATE TABLE IF NOT EXISTS promos ( campaign TEXT, imageJson TEXT, link TEXT, redirects BOOLEAN, colour TEXT, startTime INTEGER, endTime INTEGER )";

	public PromoStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		init();
		downloadPromosIfDue();
	}

	public virtual void store(Promo promo)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "INSERT INTO promos (campaign, imageJson, link, redirects, colour, startTime, endTime) VALUES (:campaign, :imageJson, :link, :redirects, :colour, :startTime, :endTime);";
			sqlStatement.parameters[":campaign"] = promo.campaign;
			sqlStatement.parameters[":imageJson"] = promo.images == null ? null : promo.images.ToString();
			sqlStatement.parameters[":link"] = promo.link;
			sqlStatement.parameters[":redirects"] = promo.redirects;
			sqlStatement.parameters[":colour"] = STCommon.RGBToHex(promo.colour);
			sqlStatement.parameters[":startTime"] = (long)timestamp.forDate(promo.startTime);
			sqlStatement.parameters[":endTime"] = (long)timestamp.forDate(promo.endTime);
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// The promo whose dates hold now (start inclusive, end exclusive), the latest started first;
	/// null when none runs.
	/// </summary>
	public virtual Promo retrieveCurrent()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT * FROM promos WHERE startTime <= :now AND endTime > :now ORDER BY startTime DESC LIMIT 1";
			sqlStatement.parameters[":now"] = (long)timestamp.now();
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			if (result.Rows != null && result.Rows.Count > 0) return new Promo(result.Rows[0]);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		return null;
	}

	public virtual void clear()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM promos";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Asks for the promos changed since the last download; only one request runs at a time.
	/// </summary>
	public virtual void downloadPromosIfDue()
	{
		if (promosDownloading) return;
		promosDownloading = true;
		DateTime since = timestamp.unixTimeStampToDateTime((uint)settingsStore.retrieve("promosDownloaded"));
		if (promoService == null) promoService = new PromoService(this);
		promoService.promosComplete.add(promosUpdated);
		promoService.promosFailed.add(promosUpdateFailed);
		promoService.getPromos(since);
	}

	private void promosUpdated()
	{
		promoService.promosComplete.remove(promosUpdated);
		promoService.promosFailed.remove(promosUpdateFailed);
		// Stored 60 seconds early, like the other download stamps.
		settingsStore.store("promosDownloaded", (int)timestamp.now() - 60);
		promosDownloading = false;
	}

	private void promosUpdateFailed()
	{
		promoService.promosComplete.remove(promosUpdated);
		promoService.promosFailed.remove(promosUpdateFailed);
		promosDownloading = false;
	}

	/// <summary>
	/// Creates the table in settings.db; rows left by an older install are purged once
	/// ("shouldClearOldPromos").
	/// </summary>
	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "settings.db";
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = createScript;
			sqlStatement.execute();
			if (settingsStore.retrieve("shouldClearOldPromos") == 1)
			{
				clear();
				settingsStore.store("shouldClearOldPromos", 0);
			}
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
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
}
