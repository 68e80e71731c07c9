using System;
using UnityEngine;

/// <summary>
/// The "waiting for the server" spinner. While shown it darkens the screen and takes every touch.
/// hide keeps the object, so the same indicator is shown again next time.
/// </summary>
[Serializable]
public class ActivityIndicator : MonoBehaviour
{
	private PopUp popUp;
	private bool shown;

	public static ActivityIndicator create()
	{
		ActivityIndicator indicator = (ActivityIndicator)STUtils.createObject("Components/ActivityIndicator", typeof(ActivityIndicator));
		indicator.popUp = (PopUp)STUtils.AddComponentIfNotAdded(indicator.gameObject, typeof(PopUp));
		return indicator;
	}

	public virtual void show()
	{
		shown = true;
		popUp.show();
	}

	/// <summary>
	/// Hiding a hidden indicator does nothing; a fade out would flash it first.
	/// </summary>
	public virtual void hide()
	{
		if (!shown) return;
		shown = false;
		popUp.hide();
	}
}
