using System;
using UnityEngine;

/// <summary>
/// The match's sound level: volume is the level set by the user, currentVolume the level playing now
/// (it differs while fading or muted).
/// </summary>
[Serializable]
public class Audio : MonoBehaviour
{
	public double volume = 1;
	public double currentVolume = 1;
}
