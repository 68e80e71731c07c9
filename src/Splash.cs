using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's object. It starts the App, shows the splash while the stores initialise, and
/// closes once the first view's level has loaded under it.
/// </summary>
[Serializable]
public class Splash : MonoBehaviour
{
	public tk2dUIProgressBar progressBar;

	private App app;

	private bool isReady;

	public virtual float loadProgress
	{
		set
		{
			if (progressBar)
				progressBar.Value = value;
		}
	}

	public virtual void Start()
	{
		app = App.Instance();
		app.init();
		app.showSplash();
		app.startupComplete();
	}

	public virtual void appStarted()
	{
		app.preparePostSplash();
	}

	/// <summary>
	/// May come late, more than once, or after the splash is gone; only the first call while the
	/// splash lives closes it.
	/// </summary>
	public virtual void appReady()
	{
		if (this == null || isReady)
			return;

		isReady = true;
		StartCoroutine(closeWhenLoaded());
	}

	private IEnumerator closeWhenLoaded()
	{
		// The level asked for loads at the end of the frame.
		yield return null;
		app.closeSplash();
	}
}
