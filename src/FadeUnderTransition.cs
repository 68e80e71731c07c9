using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the splash out over a view that has loaded under it: runs begin to its end, fades, then
/// runs complete.
/// </summary>
[Serializable]
public class FadeUnderTransition : MonoBehaviour
{
	public IEnumerator begin;

	public IEnumerator complete;

	public virtual void transit(string fromView, string toView)
	{
		StartCoroutine(fade());
	}

	private IEnumerator fade()
	{
		yield return StartCoroutine(begin);

		var alphaComponent = (AlphaChannel)STUtils.AddComponentIfNotAdded(gameObject, typeof(AlphaChannel));
		var transitionTime = (float)Transitions.menuTransitionTime;
		for (var t = transitionTime; t > 0; t -= Time.deltaTime)
		{
			alphaComponent.alpha = t / transitionTime;
			yield return null;
		}

		alphaComponent.alpha = 0;
		// complete destroys the splash, and this with it, at the end of the frame.
		complete.MoveNext();
	}
}
