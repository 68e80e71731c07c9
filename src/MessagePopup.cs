/*
 * Shows a one-button message pop-up from the "Components/MessagePopup" prefab. The OK handler is
 * attached when the show animation completes and detached when hiding begins, so taps during
 * animations do nothing. OK dispatches ok and then hides, while a background touch hides without
 * dispatching.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MessagePopup : MonoBehaviour
{
    private CCText _message;
    private tk2dUIItem okButton;
    public PopUp popup;

    public readonly Signal0 ok = new Signal0();

    public static MessagePopup create(string message)
    {
        MessagePopup messagePopup = (MessagePopup)STUtils.createObject("Components/MessagePopup", typeof(MessagePopup));
        messagePopup.message = message;
        
        return messagePopup;
    }

    public virtual void Awake()
    {
        _message = gameObject.transform.FindChild("Message").GetComponent<CCText>();
        okButton = gameObject.transform.FindChild("okButton").GetComponent<tk2dUIItem>();
        popup = (PopUp) STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));      
        popup.hideBegin.add(() => okButton.OnClick -= new Action(okButtonClicked));
        popup.showComplete.add(() => okButton.OnClick += new Action(okButtonClicked));
        backgroundTouched.add(popup.hide);
    }

    private void okButtonClicked()
    {
        ok.dispatch();
        popup.hide();
    }

    public virtual void show(string message)
    {
        this.message = message;
        popup.show();
    }

    public virtual Signal0 backgroundTouched
    {
        get { return popup.backgroundTouched; }
    }

    /// <summary>
    /// Accepts any value and converts a non-string to string with the Boo runtime before writing
    /// it; this needs _message, which Awake sets.
    /// </summary>
    public virtual object message
    {
        set
        {
            object text = value;
            if (!(text is string))
                text = RuntimeServices.Coerce(text, typeof(string));
            _message.Text = (string)text;
        }
    }
}
