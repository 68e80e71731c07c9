/*
 * Shows a pop-up whose OK button hides it; create builds it from its resource, ensures a PopUp at
 * intensity 3, shows it and wires the button.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TourSelectionPopup : MonoBehaviour
{
    public tk2dUIItem okButton;
    public PopUp popUp;

	public TourSelectionPopup() {}

	public static TourSelectionPopup create()
	{
		var tourComponent = (TourSelectionPopup) STUtils.createObject("Components/TourSelectionPopup", typeof(TourSelectionPopup));
		tourComponent.popUp = (PopUp) STUtils.AddComponentIfNotAdded(tourComponent.gameObject, typeof(PopUp));
		tourComponent.popUp.intensity = 3;
		tourComponent.popUp.show();
		tourComponent.start ();
		return tourComponent;
	}
	
    /// <summary>
    /// start and stop must be paired: each start adds another hide handler to OnClick, which stop
    /// removes once.
    /// </summary>
    public virtual void start() {
        okButton.OnClick += popUp.hide;
    }
    
    public virtual void stop() {
        okButton.OnClick -= popUp.hide;
    }
}
