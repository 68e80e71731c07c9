using System;
using UnityEngine;

/// <summary>
/// Plays the menu music. Playing is allowed only while the "soundToggle" setting is 1, so callers
/// that start the music without checking the setting stay silent when the player turned it off.
/// The menu music starts when the manager is created.
/// </summary>
[Serializable]
public class AudioManager : MonoBehaviour
{
	private static AudioManager instance;

	private AudioClip clip;
	private bool playing;

	public static AudioManager Instance()
	{
		if (instance == null)
		{
			instance = UnityEngine.Object.FindObjectOfType(typeof(AudioManager)) as AudioManager;
			if (instance == null)
			{
				GameObject gameObject = new GameObject("AudioManager");
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<AudioManager>();
			}
		}
		return instance;
	}

	public virtual void Awake()
	{
		playSound("menu-sound");
	}

	public virtual bool isPlaying()
	{
		return playing;
	}

	/// <summary>
	/// The clip is loaded from Resources by name.
	/// </summary>
	public virtual void playSound(string name)
	{
		if (App.Instance().storeManager.settingsStore.retrieve("soundToggle") != 1) return;
		clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
		playing = true;
	}

	public virtual void stopWithFadeOut()
	{
		playing = false;
	}
}
