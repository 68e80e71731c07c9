/*
 * A posting popup with a text input and an optional picture that reports its outcome once through
 * dismissed. create builds it from a prefab and fills in the message and picture. show enables it
 * and hooks both buttons. Either button unhooks them and dispatches. Posting also reveals a
 * loading label, which Update extends with dots.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class FacebookPostPopup : MonoBehaviour
{
    public tk2dUIItem cancelButton;
    public tk2dUIItem postButton;
    public tk2dTextMesh cancelText;
    public tk2dTextMesh postText;
    public tk2dUITextInput messageText;
    public tk2dSpriteFromTexture picture;
    public tk2dTextMesh loadingInProgressText;
    /// <summary>
    /// Arguments are true with the input's text on post, or false with null on cancel.
    /// </summary>
    internal readonly Signal2 _dismissed;
    /// <summary>
    /// Whole seconds of Time.fixedTime; 0 means no stamp has been taken yet.
    /// </summary>
    private int previousTimeStamp;
    private bool isPosting;
    
    public FacebookPostPopup()
    {
        _dismissed = new Signal2(typeof(bool),typeof(string));
    }
    
    public virtual Signal2 dismissed
    {
        get{return _dismissed;}
    }
    
    
    /// <summary>
    /// A null message leaves the input as the prefab has it. A non-empty one gets a trailing space,
    /// e.g. "Hi" becomes "Hi ".
    /// </summary>
    public static FacebookPostPopup create(string message, Texture2D pic)
    {
        FacebookPostPopup facebookPostPopup = (FacebookPostPopup)(STUtils.createObject("Components/FacebookPostPopup", typeof(FacebookPostPopup)));
    
        if(message != null)
            facebookPostPopup.messageText.Text = message + (message.Length > 0 ? " " : string.Empty);
        if(pic)
        {
            facebookPostPopup.picture.texture = pic;
            // 20 pixels per meter on the "2x" platform, 40 otherwise.
            facebookPostPopup.picture.spriteCollectionSize = tk2dSpriteCollectionSize.PixelsPerMeter((float) ((tk2dSystem.CurrentPlatform !="2x") ? 40 : 20));
            facebookPostPopup.picture.ForceBuild();
            string placementText = StringsStore.Get("facebookPlacementText");

            // Scale 0.2 at 326 dpi or below, 0.13 above; only x and y change.
            float scale = ScreenSize.dpi <= 326 ? 0.2f : 0.13f;
            Vector3 pictureScale = facebookPostPopup.picture.gameObject.transform.localScale;
            pictureScale.x = scale;
            pictureScale.y = scale;
            facebookPostPopup.picture.gameObject.transform.localScale = pictureScale;

            // The placeholder text is set only when a picture is given.
            facebookPostPopup.messageText.emptyDisplayText = placementText;
            facebookPostPopup.messageText.emptyDisplayLabel.text = placementText;
        }
        return facebookPostPopup;
    }

    
	public virtual void show()
	{
		// start is lowercase and private, so Unity never calls it; show is the only path that
		// hooks the buttons.
		this.enabled = true;
		start();
	}
	
	public virtual void Awake(){}
    
    public virtual void Update()
    {
        if (!isPosting) return;
        
        int timeStamp = (int)Time.fixedTime;
        if(previousTimeStamp == 0)
            previousTimeStamp = timeStamp;
        // While posting, a dot is added each time more than 2 whole seconds have passed since the
        // last one, e.g. stamps 10 then 13.
        if(Mathf.Abs(timeStamp - previousTimeStamp) > 2)
        {
            loadingInProgressText.text = loadingInProgressText.text + ".";
            previousTimeStamp = timeStamp;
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
	    // Unhooking before dispatching stops a second click from dispatching again.
	    stop();
		dismissed.dispatch(true, messageText.Text);
        loadingInProgressText.gameObject.SetActive(true);
        isPosting = true;
	}
	
	private void cancelClicked()
	{
	    stop ();
		dismissed.dispatch(false,null);
	}
	
	public virtual void OnDestroy()
	{
        // Drops every listener when the object goes away.
        dismissed.removeAll();
	}
	
    public virtual void dispose()
    {
        DestroyImmediate(picture.renderer.material);
		Destroy(gameObject);
    }
}
