/*
 * Names the local data files as constants: SQLite database files, plus three JSON files, one for
 * each tour list and one for exhibition matches.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang;
using System;

[Serializable]
public class StoreConfig
{
	[NonSerialized]
	public const  string creditsDb = "credits.db";

	[NonSerialized]
	public const  string playersDb = "players.db";

	[NonSerialized]
	public const  string stringsDb = "strings.db";

	[NonSerialized]
	public const  string configDb = "config.db";

	[NonSerialized]
	public const  string mensToursDb = "mensTour.json";

	[NonSerialized]
	public const  string womensToursDb = "womensTour.json";

	[NonSerialized]
	public const  string exhibitionMatchesDb = "exhibitionMatches.json";

	/// <summary>
	/// The same name that RatingStore and SettingsStore append to STCommon.connectionString.
	/// </summary>
	[NonSerialized]
	public const  string settingsDb = "settings.db";

	[NonSerialized]
	public const  string statsDb = "stats.db";

	[NonSerialized]
	public const  string progressDb = "progress.db";

	[NonSerialized]
	public const  string dailyDb = "daily.db";

	/// <summary>
	/// The same name that PurchaseStoreEncryptedDb opens for its encrypted data table.
	/// </summary>
	[NonSerialized]
	public const  string purchaseDb = "data.db";

	[NonSerialized]
	public const  string accountDb = "account.db";

	[NonSerialized]
	public const  string rankingDb = "ranking.db";

	[NonSerialized]
	public const  string playerEventsDb = "events.db";

	[NonSerialized]
	public const  string syncDb = "sync.db";
}
