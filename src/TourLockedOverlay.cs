using System;
using UnityEngine;

/// <summary>
/// Tells the player the tour opens after the first training level. The training button dispatches
/// onShowTrainingMenu; it, the close button and a touch outside all hide the overlay and destroy it.
/// The caller shows it through popUp. The buttons answer only while it is fully shown.
/// </summary>
[Serializable]
public class TourLockedOverlay : MonoBehaviour
{
	public tk2dUIItem trainingButton;
	public tk2dUIItem closeButton;
	public PopUp popUp;
	public readonly Signal0 onShowTrainingMenu = new Signal0();

	public static TourLockedOverlay create()
	{
		TourLockedOverlay overlay = (TourLockedOverlay)STUtils.createObject("Components/TourLockedOverlay", typeof(TourLockedOverlay));
		overlay.popUp = (PopUp)STUtils.AddComponentIfNotAdded(overlay.gameObject, typeof(PopUp));
		overlay.popUp.intensity = 3;
		overlay.popUp.showComplete.add(overlay.listen);
		overlay.popUp.hideBegin.add(overlay.ignore);
		overlay.popUp.backgroundTouched.add(overlay.close);
		return overlay;
	}

	private void listen()
	{
		trainingButton.OnClick += showTrainingMenu;
		closeButton.OnClick += close;
	}

	private void ignore()
	{
		trainingButton.OnClick -= showTrainingMenu;
		closeButton.OnClick -= close;
	}

	private void showTrainingMenu()
	{
		onShowTrainingMenu.dispatch();
		close();
	}

	private void close()
	{
		popUp.hideComplete.addOnce(() => Destroy(gameObject));
		popUp.hide();
	}
}
