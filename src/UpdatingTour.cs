/*
 * Shows a pop-up at intensity 3 on creation and removes it through hidePopup.
 */
using System;
using UnityEngine;

[Serializable]
public class UpdatingTour : MonoBehaviour
{
    private PopUp popUp;

	public UpdatingTour() {}

	public static UpdatingTour create()
	{
		var tourComponent = (UpdatingTour) STUtils.createObject("Components/UpdatingTour", typeof(UpdatingTour));
		tourComponent.popUp = (PopUp) STUtils.AddComponentIfNotAdded(tourComponent.gameObject, typeof(PopUp));
		tourComponent.popUp.intensity = 3;
		tourComponent.popUp.show ();
		return tourComponent;
	}
	
	/// <summary>
	/// The destroy handler is added once before hide, so the object is destroyed when hiding
	/// completes.
	/// </summary>
	public virtual void hidePopup () {
		popUp.hideComplete.addOnce(() => Destroy(gameObject));
		popUp.hide();
	}
}
