/*
 * Keeps purchase state in a SQLite table named data, where every row id and value is encrypted
 * with EncryptionHelper. The constructor runs init, which sets databasePath and creates the table,
 * then the base prepareCache, then primeCache, which decrypts every row into purchases, segment
 * and the inherited cache. Writes encrypt the key and value and use REPLACE INTO, so each key
 * keeps one row. The connection property opens a connection from databasePath on first use, so
 * init must run before it. Most methods log and swallow exceptions, but storeTourRecord lets them
 * reach the caller.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang;
using System;

[Serializable]
public class PurchaseStoreEncryptedDb : PurchaseStoreBase
{
	/// <summary>
	/// These plain key names are encrypted before being used as row ids, so primeCache compares
	/// them against the decrypted id.
	/// </summary>
	[NonSerialized]
	private const  string purchasesKey = "purchased";

	[NonSerialized]
	private const  string segmentKey = "segment";

	[NonSerialized]
	private const  string tourRecordKey = "tourRecord";

	/// <summary>
	/// Set by init; the connection property reopens this file whenever no live connection exists.
	/// </summary>
	private string databasePath;

	private SQLConnection _connection;

	/// <summary>
	/// Hides the base field of the same name; id is the primary key, which lets REPLACE INTO
	/// overwrite the single row for a key.
	/// </summary>
	[NonSerialized]
	new public static string createScript = "CREATE TABLE IF NOT EXISTS data ( id TEXT PRIMARY KEY, value TEXT )";

	public PurchaseStoreEncryptedDb(ConfigStore configStore): base(configStore)
	{
		init();
		prepareCache();
		primeCache();
	}

	/// <summary>
	/// Decrypts every row and sorts it by key into the purchases count, the segment, the tour
	/// record text, a purchase flag, or otherwise a float setting. If no purchases row is found,
	/// initPurchases supplies the starting count.
	/// </summary>
	private  void primeCache()
	{
		try {
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT id, value FROM data";
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			int num = ((result.Rows != null) ? result.Rows.Count : 0);
			bool flag = true;
			for (int i = 0; i < num; i++)
			{
				object obj = result.Rows[i]["id"];
				if (!(obj is string))
				{
					obj = RuntimeServices.Coerce(obj, typeof(string));
				}
				string text = EncryptionHelper.DecryptString((string)obj);
				object obj2 = result.Rows[i]["value"];
				if (!(obj2 is string))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(string));
				}
				string text2 = EncryptionHelper.DecryptString((string)obj2);
				// A row is applied only when both decrypted strings differ from the raw stored
				// text, so rows whose text comes back unchanged are skipped.
				if (!RuntimeServices.EqualityOperator(text, result.Rows[i]["id"]) && !RuntimeServices.EqualityOperator(text2, result.Rows[i]["value"]))
				{
					// There is no else after this block, so the purchases row also goes through
					// the chain below.
					if (text == purchasesKey)
					{
						purchases = int.Parse(text2);
						flag = false;
					}
					if (text == segmentKey)
					{
						segment = text2;
					}
					else if (text == tourRecordKey)
					{
						cache[text] = text2;
					}
					else if (isPurchase(text))
					{
						// storePurchaseOnDevice binds the same encrypted id as both id and value,
						// so a purchase row decrypts to two equal strings and caches true.
						cache[text] = text2 == text;
					}
					else
					{
						// float.Parse throws on text that isn't a number, which ends the whole
						// loop through the catch below and also skips the initPurchases check.
						cache[text] = float.Parse(text2);
					}
				}
			}
			if (flag)
			{
				initPurchases();
			}
		} catch (Exception ex) {
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// The field is updated before the write, so the in-memory segment changes even when the
	/// database write fails.
	/// </summary>
	public override void saveUserSegment(string segment)
	{
		try
		{
			this.segment = segment;
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "REPLACE INTO data (id, value) VALUES (:id, :value)";
			sqlStatement.parameters[":id"] = EncryptionHelper.EncryptString(segmentKey);
			sqlStatement.parameters[":value"] = EncryptionHelper.EncryptString(segment);
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	protected override  void savePurchases()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "REPLACE INTO data (id, value) VALUES (:id, :value)";
			sqlStatement.parameters[":id"] = EncryptionHelper.EncryptString(purchasesKey);
			sqlStatement.parameters[":value"] = EncryptionHelper.EncryptString(purchases.ToString());
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError("dbError: " + ex);
		}
	}

	/// <summary>
	/// Binding the encrypted id as both key and value is what primeCache reads as a bought item.
	/// </summary>
	protected override  void storePurchaseOnDevice(string id)
	{
		Debug.Log("Save purchase in db " + id);
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			string value = EncryptionHelper.EncryptString(id);
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "REPLACE INTO data (id, value) VALUES (:id, :value)";
			sqlStatement.parameters[":id"] = value;
			sqlStatement.parameters[":value"] = value;
			sqlStatement.execute();
			Debug.Log("Saved success purchase in db " + id);
		}
		catch (Exception ex)
		{
			Debug.LogError("Error could not save product " + id + ex);
		}
	}

	protected override void deletePurchaseFromDevice(string id)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM data WHERE id=:id";
			sqlStatement.parameters[":id"] = EncryptionHelper.EncryptString(id);
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// The double becomes text with the current culture before encryption; primeCache reads it back
	/// with float.Parse.
	/// </summary>
	protected override void storeSettingOnDevice(string id, double value)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "REPLACE INTO data (id, value) VALUES (:id, :value)";
			sqlStatement.parameters[":id"] = EncryptionHelper.EncryptString(id);
			sqlStatement.parameters[":value"] = EncryptionHelper.EncryptString(value.ToString());
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Joins seasonId, tournamentId, isFemale, consumed, quantity and syncRequired with
	/// TourRecord.dataSplitter, keeps the plain text in the cache for retrieveTourRecord, and
	/// stores the encrypted text. With no try block, database errors reach the caller.
	/// </summary>
	public virtual  void storeTourRecord(TourRecord tourRecord)
	{
		string text = (((((((((tourRecord.seasonId + TourRecord.dataSplitter) + tourRecord.tournamentId) + TourRecord.dataSplitter) + tourRecord.isFemale) + TourRecord.dataSplitter) + tourRecord.consumed) + TourRecord.dataSplitter) + tourRecord.quantity) + TourRecord.dataSplitter) + tourRecord.syncRequired;
		cache[tourRecordKey] = text;
		text = EncryptionHelper.EncryptString(text);
		SQLStatement sqlStatement = new SQLStatement();
		sqlStatement.sqlConnection = connection;
		sqlStatement.text = "REPLACE INTO data (id, value) VALUES (:id, :value)";
		sqlStatement.parameters[":id"] = EncryptionHelper.EncryptString(tourRecordKey);
		sqlStatement.parameters[":value"] = text;
		sqlStatement.execute();
	}

	/// <summary>
	/// Builds a TourRecord from the cached plain text, or returns null when the cache holds null
	/// for the key.
	/// </summary>
	public virtual  TourRecord retrieveTourRecord()
	{
		TourRecord result;
		if (!RuntimeServices.EqualityOperator(cache[tourRecordKey], null))
		{
			object obj = cache[tourRecordKey];
			if (!(obj is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			TourRecord tourRecord = new TourRecord((string)obj);
			result = tourRecord;
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Opens a separate connection only to run createScript; it isn't kept, and later statements go
	/// through the connection property.
	/// </summary>
	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "data.db";
			SQLConnection sQLConnection = new SQLConnection(databasePath);
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = sQLConnection;
			sqlStatement.text = createScript;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			_connection = null;
			Debug.LogError(ex);
		}
	}

	private void deletePurchases()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM data WHERE id=:id";
			sqlStatement.parameters[":id"] = EncryptionHelper.EncryptPlayerId(purchasesKey);
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError("dbError: " + ex);
		}
	}

	/// <summary>
	/// Opens a new connection to databasePath when none is held or its wrapped connection is null,
	/// and keeps it in _connection for reuse.
	/// </summary>
	public virtual SQLConnection connection
	{
		get
		{
            if (RuntimeServices.EqualityOperator((object)_connection, (object)null) || RuntimeServices.EqualityOperator((object)_connection.connection, (object)null))
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}

	/// <summary>
	/// Deletes every row in data, including the segment, the tour record and settings, not only
	/// purchases.
	/// </summary>
	public virtual  void removeOldPurchases()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM data";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Writes the count, the segment when it is non-empty, and each cached purchase whose flag is
	/// true; purchases flagged false are not deleted here.
	/// </summary>
	public virtual  void storePurchases()
	{
		savePurchases();

		if (!string.IsNullOrEmpty(segment))
		{
			saveUserSegment(segment);
		}
		string key;
		bool flag;
		foreach (object key_All in cache.Keys)
		{
			key = (string)key_All;
			if (isPurchase(key))
			{
				flag = RuntimeServices.UnboxBoolean(cache[key]);
				if (flag)
				{
					storePurchaseOnDevice(key);
				}
			}
		}
	}

	/// <summary>
	/// Storing the cached plain text again writes a newly encrypted row; any exception is dropped
	/// without logging.
	/// </summary>
	public virtual void reEncryptTourRecord()
	{
		try
		{
			if (!RuntimeServices.EqualityOperator(cache[tourRecordKey],null)) {
				// The cached tour record is a string, so it is written back through storeTourRecord.
				storeTourRecord(retrieveTourRecord());
			}
		} catch (Exception) {}
	}

	/// <summary>
	/// Rewrites the cached energy drink value through forceStoreSetting; any exception, including
	/// one from unboxing the cached value, is dropped.
	/// </summary>
	public virtual void reEncryptEnergyDrink()
	{
		try
		{
			if (!RuntimeServices.EqualityOperator(cache["energyDrinkKey"],null)) {
				forceStoreSetting("energyDrinkKey",RuntimeServices.UnboxDouble(cache["energyDrinkKey"]));
			}
		} catch (Exception) {}
	}
}
