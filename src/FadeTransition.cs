/*
 * Fades a GameObject's alpha from a start value to an end value over a set time, through an
 * AlphaChannel component added if missing. Each transit call cancels any running fade and starts a
 * new one, firing begin at the start and complete at the end. It can also destroy the object when
 * done.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FadeTransition : MonoBehaviour
{
	public readonly Signal0 begin;

	public readonly Signal0 complete;

	/// <summary>
	/// Starts from the scorecard transition time, but transit overwrites it with the given
	/// duration.
	/// </summary>
	float defaultTransitionTime;

	float transitionTime;

	AlphaChannel alphaComponent;

	bool destroyAtEnd;

	float startAlpha;

	float endAlpha;

	public FadeTransition()
	{
		begin = new Signal0();
		complete = new Signal0();
		defaultTransitionTime = (float)Scorecard.scorecardTransitionTime;
	}

	public virtual IEnumerator transit(float startAlpha, float endAlpha, float duration, bool destroyAtEnd)
	{
		FadeTransition fadeTransition = this;
		// Stops a fade already in progress so two coroutines never write alpha at once.
		StopAllCoroutines();
		transitionTime = duration;
		defaultTransitionTime = duration;
		alphaComponent = (AlphaChannel)STUtils.AddComponentIfNotAdded(gameObject, typeof(AlphaChannel));
		this.destroyAtEnd = destroyAtEnd;
		this.startAlpha = startAlpha;
		this.endAlpha = endAlpha;
		StartCoroutine(fadeTransition.start());
		// There is no yield, so the setup runs at call time and the fade runs as a separate
		// coroutine.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual void refresh()
	{
		if ((bool)alphaComponent)
		{
			alphaComponent.refresh();
		}
	}

	IEnumerator start()
	{
		begin.dispatch();
		alphaComponent.alpha = startAlpha;
		yield return null;
		float elapsedTime = 0f;
		// A zero or negative duration skips the loop and snaps straight to endAlpha.
		while (elapsedTime < transitionTime)
		{
			// This is a linear blend: from 0 to 1 over 0.5 s, at 0.25 s elapsed the alpha is 0.5.
			alphaComponent.alpha = Mathf.Lerp(startAlpha, endAlpha, elapsedTime / transitionTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		alphaComponent.alpha = endAlpha;
		elapsedTime = transitionTime;
		complete.dispatch();
		if (destroyAtEnd)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
