/*
 * Modal help pop-up with a title, a message and one continue button; tapping continue dispatches
 * popupDismissed and destroys the pop-up.
 */
using System;
using UnityEngine;

[Serializable]
public class BlueHelpPopUp : MonoBehaviour
{
    public tk2dUIItem continueButton;

    public Signal0 popupDismissed;

    public PopUp popUp;

    public tk2dTextMesh title;

    public tk2dTextMesh message;

    public BlueHelpPopUp()
    {
        popupDismissed = new Signal0();
    }

    public static BlueHelpPopUp create(string title, string message, bool autoShow)
    {
        BlueHelpPopUp blueHelpPopUp = (BlueHelpPopUp)STUtils.createObject("Components/BlueHelpPopup", typeof(BlueHelpPopUp));
        blueHelpPopUp.title.text = title;
        blueHelpPopUp.message.text = message;
        blueHelpPopUp.popUp = (PopUp)STUtils.AddComponentIfNotAdded(blueHelpPopUp.gameObject, typeof(PopUp));
        blueHelpPopUp.popUp.intensity = 3;
        // With autoShow false the caller must call showPopup later, because that call also wires
        // the continue button.
        if (autoShow)
        {
            blueHelpPopUp.showPopup();
        }
        return blueHelpPopUp;
    }

    public static BlueHelpPopUp create(string title, string message)
    {
        return BlueHelpPopUp.create(title, message, true);
    }

    public virtual void showPopup()
    {
        popUp.show();
        start();
    }

    public virtual void start()
    {
        continueButton.OnClick += new System.Action(hidePopup);
    }

    public virtual void stop()
    {
        continueButton.OnClick -= new System.Action(hidePopup);
    }

    public virtual void hidePopup()
    {
        // Listeners are notified before Destroy is requested.
        popupDismissed.dispatch();
        UnityEngine.Object.Destroy(gameObject);
    }
}
