using System;
using UnityEngine;

/// <summary>
/// The small spinner shown while data loads in the background. It takes no touches. hide keeps the
/// object, so the same indicator is shown again next time.
/// </summary>
[Serializable]
public class AsyncActivityIndicator : MonoBehaviour
{
	public static AsyncActivityIndicator create()
	{
		AsyncActivityIndicator indicator = (AsyncActivityIndicator)STUtils.createObject("Components/AsyncActivityIndicator", typeof(AsyncActivityIndicator));
		indicator.gameObject.SetActive(false);
		return indicator;
	}

	public virtual void show()
	{
		gameObject.SetActive(true);
	}

	public virtual void hide()
	{
		gameObject.SetActive(false);
	}
}
