using System;
using UnityEngine;

/// <summary>
/// The match sounds, on the scene object "StickTennisSound" (created when the scene has none).
/// </summary>
[Serializable]
public class Sound : MonoBehaviour
{
	private static Sound instance;

	public AudioClip TrainingAmbient1;
	public AudioClip TrainingAmbient2;
	public AudioClip ParkAmbient;

	public static Sound Instance()
	{
		if (instance == null)
		{
			GameObject soundObject = GameObject.Find("StickTennisSound");
			if (soundObject == null) soundObject = new GameObject("StickTennisSound");
			instance = soundObject.GetComponent<Sound>();
			if (instance == null) instance = soundObject.AddComponent<Sound>();
		}
		return instance;
	}

	/// <summary>
	/// Drops the clips and the instance; the next Instance call finds or builds a new one.
	/// </summary>
	public virtual void dispose()
	{
		TrainingAmbient1 = null;
		TrainingAmbient2 = null;
		ParkAmbient = null;
		instance = null;
	}
}
