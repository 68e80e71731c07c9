using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Wraps the Flurry analytics calls. No analytics SDK is linked, so events and the user id go to
/// the log.
/// </summary>
public static class FlurryManager
{
	[NonSerialized]
	private static readonly DateTime sessionStart = System.Diagnostics.Process.GetCurrentProcess().StartTime;

	public static void logEvent(string eventName)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public static void logEvent(string eventName, Hashtable parameters)
	{
		var text = "Flurry: " + eventName;
		foreach (DictionaryEntry entry in parameters)
		{
			text += " " + entry.Key + "=" + entry.Value;
		}
		Debug.Log(text);
	}

	public static void setUserID(string userId)
	{
		Debug.Log("Flurry: user " + userId);
	}

	/// <summary>
	/// Whole minutes since the program started.
	/// </summary>
	public static int getMinutesInSession()
	{
		return (int)(DateTime.Now - sessionStart).TotalMinutes;
	}
}
