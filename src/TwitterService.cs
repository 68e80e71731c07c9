/*
 * Posts a screenshot with a message to Twitter through the Soomla profile library.
 * postScreenshotToTwitter captures the screen, remembers the message and a callback GameObject and
 * method name, wires the profile login events, then either initializes the profile, whose
 * initialized event starts the Twitter login, or logs in directly. A finished login shows a post
 * popup; a failed or cancelled login, or dismissal of the popup, destroys the screenshot and sends
 * the callback message to the named GameObject, and a failure also shows an error popup.
 */
using System;
using UnityEngine;
using pumpkin.display;
using Soomla.Profile;
using Soomla.Twitter;
using Soomla;


[Serializable]
public class TwitterService : SocialService
{	
	private TwitterPostPopup twitterPostPopup;
	private String callbackGameObjectName;
	private String callbackMethodName;
	private String message;
	private Texture2D screenshot;

	public TwitterService()
	{	
		callbackGameObjectName = String.Empty;
		callbackMethodName = String.Empty;
		message = String.Empty;
	}
	public static bool isSupported()
	{
		return true;
	}
	
	public virtual bool canPostScreenshotToTwitter()
	{
		return NetAvailabiltyService.isAvailable;
	}


	#region Binding methods
	
	public virtual void postScreenshotToTwitter(string message, string url, string callbackGameObjectName, string callbackMethodName)
	{
		// Capture a screenshot		
		screenshot= ScreenCaptureService.Capture();
		this.callbackGameObjectName = callbackGameObjectName;
		this.callbackMethodName = callbackMethodName;
		this.message = message;

		// Log in, the popup is shown once the login has finished
		ProfileEvents.OnSoomlaProfileInitialized = OnSoomlaProfileInitialized;
		// The events are assigned rather than added, so each call replaces any handlers set
		// before.
		ProfileEvents.OnLoginFailed = OnLoginFailed;
		ProfileEvents.OnLoginCancelled = OnLoginCancelled;
		ProfileEvents.OnLoginFinished = OnLoginFinished;
		ProfileEvents.OnLoginStarted = OnLoginStarted;
		// The app-wide flag is set by OnSoomlaProfileInitialized and OnLoginStarted, so later
		// posts log in directly instead of initializing again.
		if (!App.Instance ().isSoomlaProfileInitialised)
		{
			try
			{
				SoomlaProfile.Initialize();
			} 
			catch (Exception ex)
			{
				// An initialization exception is only logged; no login starts and no callback
				// message is sent.
				Debug.LogError(ex);
			}
		} 
		else
			SoomlaProfile.Login(Provider.TWITTER);
	}
	
	private void disposeScreenShot()
	{
		// GC the old screenshot
		if(screenshot)
		{
			// Texture2D is a Unity object, so it is destroyed explicitly; the check above uses
			// Unity's null-or-destroyed test.
			UnityEngine.Object.Destroy(screenshot);
			screenshot= null;
		}
	}
	
	#endregion
	
	#region Event handlers
	/*
	 * Event handlers
	 */

	private void onPostPopupDismissed(bool postPicture, string updatedMessage)
	{
		// With no popup, a dismissal does nothing, not even the callback.
		if(twitterPostPopup != null)
		{
			twitterPostPopup.dismissed.remove(onPostPopupDismissed);
			twitterPostPopup.dispose();
			disposeScreenShot();
			// The callback is sent by name through SendMessage, so a GameObject that no longer
			// exists is skipped.
			GameObject go= GameObject.Find(callbackGameObjectName);
			if(go != null)
				go.SendMessage(callbackMethodName);
		}
	}
	
	
	private void OnSoomlaProfileInitialized()
	{
		Debug.Log("OnSoomlaProfileInitialized");
		App.Instance().isSoomlaProfileInitialised = true;
		
		SoomlaProfile.Login(Provider.TWITTER);
	}
	
	private void OnLoginFailed(Provider provider, String message, String response)
	{
		App.Instance().hideServerWaitIndicator();
		disposeScreenShot();
		GameObject go= GameObject.Find(callbackGameObjectName);
		if(go != null)
			go.SendMessage(callbackMethodName);
		App.Instance().messagePopup.show(StringsStore.Get("cannotLoginOnTwitter"));


	}
	
	private void OnLoginCancelled(Provider proider, String message)
	{
		App.Instance().hideServerWaitIndicator();
		disposeScreenShot();
		GameObject go= GameObject.Find(callbackGameObjectName);
		if(go != null)
			go.SendMessage(callbackMethodName);	
	}
	
	private void OnLoginFinished(UserProfile userProfile, String message)
	{
		App.Instance().hideServerWaitIndicator();
		// The first login creates the popup with the captured screenshot; when a popup already
		// exists, the new screenshot is destroyed and the existing popup is shown again.
		if(twitterPostPopup == null)
			twitterPostPopup = TwitterPostPopup.create(this.message, screenshot);
		else
			disposeScreenShot();
		
		twitterPostPopup.dismissed.add(onPostPopupDismissed);
		twitterPostPopup.show ();
	}
	
	private void OnLoginStarted(Provider provider, String message)
	{
		// Also sets the initialized flag and shows the wait indicator that each login outcome
		// handler hides.
		App.Instance().isSoomlaProfileInitialised = true;
		App.Instance().showServerWaitIndicator();
	}


	#endregion
	
	#region Disposal and Clean ups

	public override void dispose()
	{
		base.dispose();
	}

	#endregion
}
