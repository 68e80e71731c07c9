using System;
using UnityEngine;

/// <summary>
/// Achievements ("com.garteno.sticktennistour.*" ids) for the platform's game service. Nothing is
/// reported while no platform user is signed in, which is always the case here, so completions
/// are only logged.
/// </summary>
[Serializable]
public class AchievementService
{
	public AchievementService()
	{
	}

	public virtual void achievementComplete(string id)
	{
		if (!Social.localUser.authenticated) return;
		Debug.Log("Achievement complete: " + id);
	}

	public virtual void resetAchievements()
	{
		Debug.Log("Achievements reset");
	}

	public virtual void loadAchievements()
	{
		Debug.Log("Achievements load");
	}
}
