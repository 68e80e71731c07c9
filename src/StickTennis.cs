using UnityEngine;

/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public static class StickTennis
{
	/// <summary>
	/// True on Android and iPhone builds.
	/// </summary>
	public static bool isMobile()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}
}
