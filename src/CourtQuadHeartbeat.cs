using System;
using UnityEngine;

/// <summary>
/// A court quad that pulses to show a practice target; stopBeat leaves it still.
/// </summary>
[Serializable]
public class CourtQuadHeartbeat : MonoBehaviour
{
	public tk2dSprite image;
	public bool beating = true;

	public virtual void stopBeat()
	{
		beating = false;
	}
}
