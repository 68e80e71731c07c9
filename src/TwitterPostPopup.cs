/*
 * A popup for posting a picture with editable text to Twitter through Soomla Profile. create
 * instantiates the prefab, prefills the text and fits the picture if one is given; show enables
 * the component and hooks up the post and cancel buttons. Posting unhooks the buttons, shows a
 * loading text that grows with dots and starts the upload. The Soomla social-action callbacks set
 * in Start report the outcome, each ending with dismissed.
 */
using System;
using Soomla.Profile;
using UnityEngine;

[Serializable]
public class TwitterPostPopup : MonoBehaviour
{
    public tk2dUIItem cancelButton;

    public tk2dUIItem postButton;

    public tk2dTextMesh cancelText;

    public tk2dTextMesh postText;

    public SmartTextMesh messageText;

    public tk2dSpriteFromTexture picture;

    public tk2dTextMesh loadingInProgressText;

    public tk2dUITextInput messageInputText;
    
    /// <summary>
    /// Dispatched as (success, message): false and null from the cancel button, false and empty on
    /// a Soomla cancel, false and the error text on failure, true and empty on success.
    /// </summary>
    internal readonly Signal2 _dismissed;

    /// <summary>
    /// Whole-second time when the last dot was added; 0 means not set yet.
    /// </summary>
    private int previousTimeStamp;

    private bool isPosting;
    
    public TwitterPostPopup()
    {
        _dismissed = new Signal2(typeof(bool),typeof(string));
    }
    
    public virtual Signal2 dismissed
    {
        get
        {
            return _dismissed;
        }
    }
    
    public static TwitterPostPopup create(string message, Texture2D pic)
    {
        TwitterPostPopup result = (TwitterPostPopup) STUtils.createObject("Components/TwitterPostPopup", typeof (TwitterPostPopup));
        if (message != null)
        {
            result.messageInputText.Text = message + " ";
        }
        
        // Unity's object truth test, so a null or destroyed texture skips the picture setup.
        if ((bool)pic)
        {
            result.picture.texture = pic;
            // Uses 20 pixels per meter on the 2x platform and 40 on others.
            result.picture.spriteCollectionSize = tk2dSpriteCollectionSize.PixelsPerMeter((float) ((!(tk2dSystem.CurrentPlatform == "2x")) ? 40 : 20));
            result.picture.ForceBuild();
            // Screens at or below 326 dpi scale the picture to 0.2, denser ones to 0.13, in x and
            // y only.
            float pictureWidth = (ScreenSize.dpi <= 326) ? 0.2f : 0.13f;
            Vector3 pictureScale = result.picture.gameObject.transform.localScale;
            pictureScale.x = pictureWidth;
            pictureScale.y = pictureWidth;
            result.picture.gameObject.transform.localScale = pictureScale;
        }
        
        return result;
    }
    
    public virtual void show()
    {
        enabled = true;
        start();
    }
    
    public virtual void Start()
    {
        // These are static assignments, so the popup whose Start ran last receives every Soomla
        // social-action event.
        ProfileEvents.OnSocialActionCancelled = OnSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed = OnSocialActionFailed;
        ProfileEvents.OnSocialActionFinished = OnSocialActionFinished;
        ProfileEvents.OnSocialActionStarted = OnSocialActionStarted;
    }
    
    public virtual void Update()
    {
        if (!isPosting)
        {
            return;
        }
        
        // A dot is added once the whole-second difference exceeds 2, so every 3 seconds: set at
        // 10, dots at 13 and 16.
        int currentTimeStamp = (int) Time.fixedTime;
        if (previousTimeStamp == 0)
        {
            previousTimeStamp = currentTimeStamp;
        }
        
        if (Mathf.Abs(currentTimeStamp - previousTimeStamp) > 2)
        {
            loadingInProgressText.text += ".";
            previousTimeStamp = currentTimeStamp;
        }
    }
    
    private void start()
    {
        postButton.OnClick += postClicked;
        cancelButton.OnClick += cancelClicked;
    }
    
    private void stop()
    {
        postButton.OnClick -= postClicked;
        cancelButton.OnClick -= cancelClicked;
    }
    
    private void postClicked()
    {
        postText.color = Color.grey;
        // Neither post nor cancel reacts again until show hooks the buttons back up.
        stop();
        loadingInProgressText.gameObject.SetActive(true);
        isPosting = true;
        SoomlaProfile.UploadImage(Provider.TWITTER, messageInputText.Text, "stick_tennis_live.png", (Texture2D)picture.texture, string.Empty, null);
    }
    
    private void cancelClicked()
    {
        stop();
        dismissed.dispatch(false, null);
    }
    
    private void OnSocialActionCancelled(Provider provider, SocialActionType socialActionType, string message)
    {
        App.Instance().hideServerWaitIndicator();
        dismissed.dispatch(false, string.Empty);
    }
    
    private void OnSocialActionFailed(Provider provider, SocialActionType actionType, string message, string response)
    {
        App.Instance().hideServerWaitIndicator();
        loadingInProgressText.gameObject.SetActive(false);
        // The helper shows the generic error and dispatches dismissed with it before this method
        // shows the localized cannotPostOnTwitter message.
        HideActivityIndicatorAndShowPopup();
        App.Instance().messagePopup.show(StringsStore.Get("cannotPostOnTwitter"));
    }
    
    private void OnSocialActionFinished(Provider provider, SocialActionType actionType, string message)
    {
        App.Instance().hideServerWaitIndicator();
        loadingInProgressText.gameObject.SetActive(false);
        dismissed.dispatch(true, string.Empty);
    }
    
    private void OnSocialActionStarted(Provider provider, SocialActionType actionType, string message)
    {
        App.Instance().showServerWaitIndicator();
    }
    
    private void HideActivityIndicatorAndShowPopup()
    {
        string errorMessage = "Error Occured. Please try later.";
        var messagePopup = App.Instance().messagePopup;
        messagePopup.show(errorMessage);
        dismissed.dispatch(false, errorMessage);
    }
    
    public virtual void OnDestroy()
    {
        // Drops every dismissed listener so that none outlives the popup.
        dismissed.removeAll();
    }
    
    public virtual void dispose()
    {
        // The material is destroyed immediately; the popup's object goes at the end of the frame.
        DestroyImmediate(picture.renderer.material);
        Destroy(gameObject);
    }
}
