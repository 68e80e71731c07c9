/*
 * Draws a full-screen black sprite that fades in, waits on a caller-supplied midpoint coroutine,
 * announces the new view, and then fades out again. One persistent instance is kept across scene
 * loads, either found in the scene or built on demand with a disabled collider. Callers set the
 * begin, midPoint and complete enumerators and optionally scale before calling transit. While the
 * fade runs, the collider is enabled, from the start of begin1 until wrapUp. When the static
 * isSideMenuTransition flag is set, both timed fades are skipped but the midpoint and view
 * dispatch still happen.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BlackFadeTransition : MonoBehaviour
{
	/// <summary>
	/// Seconds left in the current fade half; counts down from defaultTransitionTime to zero or
	/// below.
	/// </summary>
	double transitionTime;

	double defaultTransitionTime;

	tk2dSprite black;

	BoxCollider boxCollider;

	[NonSerialized]
	public static bool isSideMenuTransition;

	/// <summary>
	/// Dispatched with the destination view name once the screen is black, before the fade back
	/// out.
	/// </summary>
	public Signal1 newViewPrepared;

	/// <summary>
	/// Shared singleton reference, filled by Instance() or by the first Awake.
	/// </summary>
	[NonSerialized]
	static BlackFadeTransition instance;

	public IEnumerator begin;

	public IEnumerator midPoint;

	public IEnumerator complete;

	public float scale;

	public string toViewName;

	public BlackFadeTransition()
	{
		defaultTransitionTime = 0.2f;
		// The signal is typed with ViewContainer, but begin2 dispatches the view name string.
		newViewPrepared = new Signal1(typeof(ViewContainer));
		scale = 1f;
	}

	static BlackFadeTransition()
	{
	}

	public static BlackFadeTransition Instance()
	{
		if (instance == null)
		{
			// Prefers an existing component in the scene before building a new object.
			instance = UnityEngine.Object.FindObjectOfType(typeof(BlackFadeTransition)) as BlackFadeTransition;
			if (instance == null)
			{
				GameObject gameObject = new GameObject("BlackFadeTransition");
				Vector3 position = gameObject.transform.localPosition;
				// The z of -499 places the object in front of most scene content on the camera
				// axis.
				position.z = -499f;
				gameObject.transform.localPosition = position;
				instance = gameObject.AddComponent<BlackFadeTransition>();
				instance.boxCollider = gameObject.AddComponent<BoxCollider>();
				Vector3 size = instance.boxCollider.size;
				// A 200 by 200 collider, enabled only during a transition, covers the screen to
				// catch input behind the black sprite.
				size.x = 200f;
				instance.boxCollider.size = size;
				size = instance.boxCollider.size;
				size.y = 200f;
				instance.boxCollider.size = size;
				instance.boxCollider.enabled = false;
			}
		}
		return instance;
	}

	/// <summary>
	/// Keeps only one instance alive: the first one claims the singleton and survives scene loads,
	/// and later duplicates destroy their own GameObject.
	/// </summary>
	public virtual void Awake()
	{
		if (instance == null)
		{
			instance = this;
			if (instance.transform.childCount != 0)
			{
				Debug.LogError("You should not attach anything to the BlackFadeTransition object. " + "The BlackFadeTransition will not get destroyed between scene switches and any children will persist as well.");
			}
			if (Application.isPlaying)
			{
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
			}
		}
		else if (instance != this)
		{
			Debug.Log("Discarding unnecessary BlackFadeTransition instance.");
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void transit(string fromView, string toView)
	{
		BlackFadeTransition blackFadeTransition = this;
		toViewName = toView;
		// The sprite is added for every transit call, at the current scale.
		black = BitmapSprite.AddSprite("SpriteCollections/StickSplash", "05_transition", gameObject, scale);
		StartCoroutine(blackFadeTransition.start());
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Drives the whole sequence. begin1 resets alpha to 0. update1 fades it in to 1, and then the
	/// midPoint coroutine runs to completion. begin2 announces the view, update2 fades back to 0,
	/// and wrapUp runs last. The single-frame yields between steps give listeners a frame to react.
	/// </summary>
	IEnumerator start()
	{
		StartCoroutine(begin1());
		yield return null;
		if (!isSideMenuTransition)
		{
			yield return StartCoroutine(update1());
			// Forces alpha to exactly 1, since the loop usually stops with transitionTime slightly
			// below zero.
			finish1();
		}
		yield return null;
		yield return StartCoroutine(midPoint);
		begin2();
		yield return null;
		if (!isSideMenuTransition)
		{
			yield return StartCoroutine(update2());
			finish2();
		}
		yield return null;
		StartCoroutine(wrapUp());
	}

	/// <summary>
	/// This method has no yield, so its body runs as soon as it is called and the returned empty
	/// enumerator finishes at once.
	/// </summary>
	IEnumerator begin1()
	{
		boxCollider.enabled = true;
		if (begin != null)
		{
			StartCoroutine(begin);
		}
		transitionTime = defaultTransitionTime;
		Color color = black.color;
		color.a = 0f;
		black.color = color;
		return UnityRuntimeServices.EmptyEnumerator;
	}

	IEnumerator update1()
	{
		yield return null;
		while (transitionTime > 0.0)
		{
			transitionTime -= Time.deltaTime;
			Color color = black.color;
			// Alpha rises linearly: with the 0.2 s default, after 0.05 s transitionTime is 0.15,
			// so alpha is 1 − 0.15/0.2 = 0.25.
			color.a = (float)(1.0 - transitionTime / defaultTransitionTime);
			black.color = color;
			yield return null;
		}
	}

	void finish1()
	{
		Color color = black.color;
		color.a = 1f;
		black.color = color;
	}

	IEnumerator midPointReached()
	{
		yield return midPoint;
	}

	/// <summary>
	/// Saves the scale for sprites made by later transit calls and also resizes the current sprite.
	/// </summary>
	public virtual void updateScale(float scale)
	{
		this.scale = scale;
		black.scale = Vector3.one * scale;
	}

	void begin2()
	{
		newViewPrepared.dispatch(toViewName);
		// Resets the countdown so update2 gets a full fade-out duration.
		transitionTime = defaultTransitionTime;
	}

	IEnumerator update2()
	{
		yield return null;
		while (transitionTime > 0.0)
		{
			transitionTime -= Time.deltaTime;
			Color color = black.color;
			// This is the mirror of update1: with 0.15 s left of 0.2, alpha is 0.75.
			color.a = (float)(transitionTime / defaultTransitionTime);
			black.color = color;
			yield return null;
		}
	}

	void finish2()
	{
		Color color = black.color;
		color.a = 0f;
		black.color = color;
		transitionTime = 0.0;
	}

	IEnumerator wrapUp()
	{
		// Only advances the complete enumerator by one step, so just the code before its first
		// yield runs.
		complete.MoveNext();
		boxCollider.enabled = false;
		return UnityRuntimeServices.EmptyEnumerator;
	}
}
