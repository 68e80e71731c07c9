using System.IO;
using UnityEngine;

/// <summary>
/// Prepares the writable data folder and copies the databases shipped with the game into it.
/// </summary>
public class DBScript
{
	/// <summary>
	/// Creates the data folder, STCommon.connectionString, so the stores can create and copy their
	/// database files there.
	/// </summary>
	public virtual void init()
	{
		Directory.CreateDirectory(STCommon.connectionString);
	}

	/// <summary>
	/// Copies the shipped database fileName from the streaming assets over the one in the data
	/// folder. One that was not shipped is logged and skipped.
	/// </summary>
	public static void DBCopy(string fileName)
	{
		string source = Path.Combine(Application.streamingAssetsPath, fileName);
		if (!File.Exists(source))
		{
			Debug.LogWarning("DBCopy: no shipped database " + source);
			return;
		}
		File.Copy(source, STCommon.connectionString + fileName, true);
	}
}
