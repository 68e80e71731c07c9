using System;
using UnityEngine;

/// <summary>
/// The match's sound level, on the Audio of the "match" entity: volume is the user's level (mute
/// sets it to 0, unMute back to the level the match began with, or full when that was 0) and
/// currentVolume follows it, fading over defaultFade seconds (pause fades out, resume back in).
/// </summary>
[Serializable]
public class AudioSystem : MonoBehaviour
{
	public static readonly double defaultFade = 0.5;

	private Engine engine;
	private double initialVolume = 1;
	private double target = -1;
	private double rate;

	public virtual void init(Engine engine)
	{
		this.engine = engine;
	}

	private Audio audio
	{
		get
		{
			GameObject match = engine != null ? engine.getEntityByName("match") : null;
			return match ? match.GetComponent<Audio>() : null;
		}
	}

	public virtual void SetInitialVolume(double volume)
	{
		initialVolume = volume;
		Audio audio = this.audio;
		if (audio) audio.volume = audio.currentVolume = volume;
	}

	public virtual void fadeOut(float seconds)
	{
		fadeTo(0, seconds);
	}

	public virtual void fadeOutDefault()
	{
		fadeTo(0, defaultFade);
	}

	public virtual void fadeInDefault()
	{
		Audio audio = this.audio;
		if (audio) fadeTo(audio.volume, defaultFade);
	}

	public virtual void muteInstantly()
	{
		target = -1;
		Audio audio = this.audio;
		if (audio) audio.currentVolume = 0;
	}

	public virtual void mute()
	{
		Audio audio = this.audio;
		if (!audio) return;
		audio.volume = 0;
		fadeTo(0, defaultFade);
	}

	public virtual void unMute()
	{
		Audio audio = this.audio;
		if (!audio) return;
		audio.volume = initialVolume > 0 ? initialVolume : 1;
		fadeTo(audio.volume, defaultFade);
	}

	private void fadeTo(double volume, double seconds)
	{
		Audio audio = this.audio;
		if (!audio) return;
		target = volume;
		rate = Math.Abs(volume - audio.currentVolume) / Math.Max(seconds, 1e-3);
	}

	public virtual void Update()
	{
		Audio audio = this.audio;
		if (target < 0 || !audio) return;
		double step = rate * Time.deltaTime;
		audio.currentVolume = Math.Abs(target - audio.currentVolume) <= step ? target : audio.currentVolume + Math.Sign(target - audio.currentVolume) * step;
		if (audio.currentVolume == target) target = -1;
	}
}
