using System;
using UnityEngine;

/// <summary>
/// Helpers for building prefabs and object trees, and for checking downloaded databases.
/// </summary>
public static class STUtils
{
	/// <summary>
	/// Instantiates the prefab at resourcePath and returns its componentType component, adding it
	/// when the prefab does not carry it.
	/// </summary>
	public static Component createObject(string resourcePath, Type componentType)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
		return gameObject.AddComponentIfNotAdded(componentType);
	}

	/// <summary>
	/// Puts child (a GameObject or a component's object) under parent, at the parent's origin and
	/// scale.
	/// </summary>
	public static void AddChild(this UnityEngine.Object parent, UnityEngine.Object child)
	{
		Transform childTransform = transformOf(child);
		childTransform.parent = transformOf(parent);
		childTransform.localPosition = Vector3.zero;
		childTransform.localRotation = Quaternion.identity;
		childTransform.localScale = Vector3.one;
	}

	public static Component AddComponentIfNotAdded(this GameObject gameObject, Type componentType)
	{
		Component component = gameObject.GetComponent(componentType);
		return component != null ? component : gameObject.AddComponent(componentType);
	}

	/// <summary>
	/// The componentType component of the active object named gameObjectName, or null when there is
	/// no such object.
	/// </summary>
	public static Component FindComponentIfObjectNotNull(string gameObjectName, Type componentType)
	{
		GameObject gameObject = GameObject.Find(gameObjectName);
		return gameObject != null ? gameObject.GetComponent(componentType) : null;
	}

	public static double GetSeconds(double days)
	{
		return days * 86400;
	}

	/// <summary>
	/// The address of a venue's asset bundle shipped inside the game.
	/// </summary>
	public static string constructInGameBundleUrl(string venueId)
	{
		return AppConfig.assetBundlePath + venueId;
	}

	/// <summary>
	/// True when SQLite's integrity check passes on the database file at path; false when it
	/// fails or the file cannot be read as a database.
	/// </summary>
	public static bool IsDatabaseIntegrityOk(string path)
	{
		SqliteDatabase database = new SqliteDatabase();
		try
		{
			database.Open(path);
			DataTable result = database.ExecuteQuery("PRAGMA integrity_check");
			return result.Rows.Count > 0 && "ok".Equals(result.Rows[0][result.Columns[0]]);
		}
		catch (SqliteException)
		{
			return false;
		}
		finally
		{
			database.Close();
		}
	}

	private static Transform transformOf(UnityEngine.Object target)
	{
		GameObject gameObject = target as GameObject;
		return gameObject != null ? gameObject.transform : ((Component)target).transform;
	}
}
