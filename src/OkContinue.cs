/*
 * A two-button confirmation pop-up built from the "Components/OkContinue" prefab, with a settable
 * title, message and button captions. Awake finds the child text and button objects, adds a PopUp
 * and wires the buttons so they respond only between the end of the show animation and the start
 * of hiding. OK and Cancel dispatch their signal and then hide, and a background touch also hides
 * unless disallowBackgroundTouch is set. With destroyOnHide, each show arranges for the game
 * object to be destroyed after the next completed hide.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class OkContinue : MonoBehaviour
{
    private CCText _title;
    private CCText _message;
    private CCText _confirmButtonTitle;
    private CCText _cancelButtonTitle;
    private PopUp popup;
    private tk2dUIItem okButton;
    private tk2dUIItem cancelButton;
    /// <summary>
    /// Dispatched before the popup starts hiding.
    /// </summary>
    public readonly Signal0 ok;
    public readonly Signal0 cancel;
    /// <summary>
    /// Both flags are set by the create overloads after createObject returns the object.
    /// </summary>
    private bool destroyOnHide;
    private bool disallowBackgroundTouch;

    public OkContinue()
    {
        ok = new Signal0();
        cancel = new Signal0();
    }

    /// <summary>
    /// A null message leaves the prefab's text as it is; the other overloads all pass null.
    /// </summary>
    public static OkContinue create(string message)
    {
        OkContinue okContinue = (OkContinue)STUtils.createObject("Components/OkContinue", typeof(OkContinue));
        if (message != null)
            okContinue.message = message;

        return okContinue;
    }
    
    public static OkContinue create()
    {
        return create(null);
    }
    
    public static OkContinue create(bool destroyOnHide)
    {
        OkContinue okContinue = create(null);
        okContinue.destroyOnHide = destroyOnHide;
        
        return okContinue;
    }
    
    public static OkContinue create(bool destroyOnHide, bool disallowBackgroundTouch)
    {
        OkContinue okContinue = create(null);
        okContinue.destroyOnHide = destroyOnHide;
        okContinue.disallowBackgroundTouch = disallowBackgroundTouch;
        
        return okContinue;
    }

    public virtual void hidePopup()
    {
        popup.hide();
    }

    public virtual void Awake()
    {
        _title = gameObject.transform.FindChild("Title").GetComponent<CCText>();
        _message = gameObject.transform.FindChild("Message").GetComponent<CCText>();
        Transform tOkButton = gameObject.transform.FindChild("OkButton");
        Transform tCancelButton = gameObject.transform.FindChild("CancelButton");
        okButton = tOkButton.GetComponent<tk2dUIItem>();
        cancelButton = tCancelButton.GetComponent<tk2dUIItem>();
        // Each button's caption is found at graphic/cctext under that button.
        _confirmButtonTitle = tOkButton.FindChild("graphic").FindChild("cctext").GetComponent<CCText>();
        _cancelButtonTitle = tCancelButton.FindChild("graphic").FindChild("cctext").GetComponent<CCText>();
        popup = gameObject.AddComponent<PopUp>();
        popup.hideBegin.add(() => {
            okButton.OnClick -= new Action(okClicked);
            cancelButton.OnClick -= new Action(cancelClicked);
        });
        popup.showComplete.add(() => {
            okButton.OnClick += new Action(okClicked);
            cancelButton.OnClick += new Action(cancelClicked);
        });
        popup.intensity = 3;
        // If the flag is still false here, the background hide is registered. show removes it
        // again when the flag is on, which covers the flag being set after Awake has run.
        if(!disallowBackgroundTouch)
            backgroundTouched.add(popup.hide);
    }

    private void okClicked()
    {
        ok.dispatch();
        popup.hide();
    }

    private void cancelClicked()
    {
        cancel.dispatch();
        popup.hide();
    }

    public virtual Signal0 backgroundTouched
    {
        get { return popup.backgroundTouched; }
    }

    public virtual void show(string title, string message)
    {
        // A one-shot handler is added on each show, so the object is destroyed after the next
        // completed hide.
        if (destroyOnHide)
            popup.hideComplete.addOnce(() => Destroy(gameObject));
        
        if(disallowBackgroundTouch)
            backgroundTouched.remove(popup.hide);
        
        // This overload leaves the button captions unchanged.
        this.title = title;
        this.message = message;
        popup.show();
    }

    public virtual void show(string title, string message, string confirmButtonTitle, string cancelButtonTitle)
    {
        if (destroyOnHide)
            popup.hideComplete.addOnce(() => Destroy(gameObject));

        if(disallowBackgroundTouch)
            backgroundTouched.remove(popup.hide);
        
        this.title = title;
        this.message = message;
        this.confirmButtonTitle = confirmButtonTitle;
        this.cancelButtonTitle = cancelButtonTitle;
        popup.show();
    }

    /// <summary>
    /// Each of these setters converts a non-string value with the Boo runtime before writing it to
    /// the CCText that Awake looks up.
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

    public virtual object title
    {
        set
        {
            object text = value;
            if (!(text is string))
                text = RuntimeServices.Coerce(text, typeof(string));
            _title.Text = (string)text;
        }
    }

    public virtual object confirmButtonTitle
    {
        set
        {
            object text = value;
            if (!(text is string))
                text = RuntimeServices.Coerce(text, typeof(string));
            _confirmButtonTitle.Text = (string)text;
        }
    }

    public virtual object cancelButtonTitle
    {
        set
        {
            object text = value;
            if (!(text is string))
                text = RuntimeServices.Coerce(text, typeof(string));
            _cancelButtonTitle.Text = (string)text;
        }
    }
}
