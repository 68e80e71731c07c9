using System;
using UnityEngine;

/// <summary>
/// Makes the target quad of the practice graphics (heartbeat, set with the graphics, or a
/// CourtQuadHeartbeat on this object) pulse: its sprite's alpha beats between 0 and 1
/// beatsPerSecond times a second. A stopped beat leaves the sprite solid; a new sprite starts
/// beating.
/// </summary>
[Serializable]
public class CourtQuadHeartBeatSystem : MonoBehaviour
{
	public static readonly double beatsPerSecond = 1.5;

	public CourtQuadHeartbeat heartbeat;
	private tk2dSprite beating;
	private double time;

	public virtual void Update()
	{
		CourtQuadHeartbeat heartbeat = this.heartbeat ? this.heartbeat : GetComponent<CourtQuadHeartbeat>();
		if (!heartbeat) return;
		if (heartbeat.image != beating)
		{
			setAlpha(beating, 1);
			beating = heartbeat.image;
			heartbeat.beating = true;
			time = 0;
		}
		if (!heartbeat.beating)
		{
			setAlpha(beating, 1);
			return;
		}
		time += Time.deltaTime;
		setAlpha(beating, 0.5 + 0.5 * Math.Cos(2 * Math.PI * beatsPerSecond * time));
	}

	private static void setAlpha(tk2dSprite sprite, double alpha)
	{
		if (!sprite) return;
		Color colour = sprite.color;
		colour.a = (float)alpha;
		sprite.color = colour;
	}
}
