/*
 * Bridges the game to a Facebook plugin component on a prefab instance, talking to it only through
 * Unity SendMessage. Before each request the service hands itself to the component under a
 * callback message name, and the component later calls public methods such as
 * authenticateLoginResponse, fetchFriendsResponse and screenshotPostedResponse. Login state is
 * kept twice, in isPlayerloggedIn and in the settings key isFacebookLogin, and the two are written
 * together. Posting a screenshot goes through a confirmation popup and a captured texture, both
 * held in fields until the post answers or the popup is cancelled.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using UniSWF;

[System.Serializable]
public class FacebookService : SocialService
{
	private GameObject _facebookService;
	private bool isPlayerloggedIn;
	/// <summary>
	/// Set only inside the facebookService getter, so code reading it must touch that property
	/// first.
	/// </summary>
	private RequiredFBPermissions fbPermissions;
	private FacebookPostPopup facebookPostPopup;
	private Texture2D screenshot;
	private SettingsStore settingsStore;

	public FacebookService( SettingsStore settingsStore )
	{
		id = "facebook";
		name = "Facebook";
		this.settingsStore = settingsStore;
		// Restores login state from the stored flag, which authenticateLoginResponse sets to 1
		// only for a successful result.
		this.isPlayerloggedIn = settingsStore.retrieve("isFacebookLogin") == 1;
	}

	private GameObject facebookService
	{
		get
		{
			// The Unity object test treats a destroyed instance as missing, so it is recreated. On
			// creation the prefab is instantiated, kept across scene loads, its permission
			// component cached, and this service registered for logout callbacks. Any member that
			// reads this property creates the instance on first use.
			if ( !this._facebookService )
			{
				this._facebookService = UnityEngine.Object.Instantiate( Resources.Load("Facebook", typeof(GameObject)) ) as GameObject;
				UnityEngine.Object.DontDestroyOnLoad( this._facebookService );
				this.fbPermissions = _facebookService.GetComponent<RequiredFBPermissions>();
				this._facebookService.SendMessage( "onLogOutCallBack", this );
			}
			return this._facebookService;
		}
	}

	public static bool isSupported()
	{
		return true;
	}

	public override bool isLoggedIn()
	{
		if ( this.facebookService )
		{
			// The permission needed depends on the loaded scene name. In the user friends or
			// publish case, the stored login counts only if that permission is also granted. Any
			// other case falls back to the flag alone. Reading facebookService here also creates
			// the plugin instance.
			fbPermissions.getPermissionRequired( Application.loadedLevelName );
			if ( fbPermissions.requiredPermission == RequiredFBPermissions.PermissionTypes.UserFriends )
			{
				return this.isPlayerloggedIn && fbPermissions.userFriendsGranted;
			}
			else if ( this.fbPermissions.requiredPermission == RequiredFBPermissions.PermissionTypes.Publish )
			{
				return this.isPlayerloggedIn && fbPermissions.publishActionsGranted;
			}
		}
		return this.isPlayerloggedIn;
	}

	public override void login()
	{
		this.facebookService.SendMessage( "onLoginCallback", this );
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["screen"] = Application.loadedLevelName;
		// Passes the stored logout-in-progress value as text, for example "1" after a logout and
		// before the next login response resets it to 0.
		parameters["logout"] = settingsStore.retrieve("facebookLogoutInProgress").ToString();
		this.facebookService.SendMessage( "login", parameters );
	}

	public override void logout()
	{
		// Does nothing when not logged in. Otherwise it marks a logout in progress, which the next
		// login carries along, and clears the in-memory flag at once, while the stored flag is
		// cleared in logoutCallBack.
		if ( this.isPlayerloggedIn )
		{
			settingsStore.store ( "facebookLogoutInProgress", 1 );
			this.facebookService.SendMessage( "onLogOutCallBack", this );
			this.facebookService.SendMessage( "LogOut" );
			this.isPlayerloggedIn = false;
			base.logout();
		}
	}

	public virtual void logoutCallBack( bool loggedOut )
	{
		settingsStore.store ( "isFacebookLogin", 0 );
		this.isPlayerloggedIn = false;
	}

	public virtual void authenticateLoginResponse( int result )
	{
		settingsStore.store ( "facebookLogoutInProgress", 0 );
		// The stored flag and the in-memory flag are both set only on success.
		settingsStore.store ( "isFacebookLogin", result == loginSuccess ? 1 : 0 );
		this.isPlayerloggedIn = result == loginSuccess;
		// onLogin receives the raw result code, so listeners see failure codes as well as
		// loginSuccess.
		onLogin.dispatch(result);
	}

	public virtual void fetchFriendsResponse( List<object> friendsList )
	{
		// A null list is treated as the friends permission being refused. Otherwise each entry is
		// turned into a string and handed to followFriends. Clearing the list also empties the
		// caller's list object, since it is the same reference.
		if ( !RuntimeServices.EqualityOperator(friendsList, null) )
		{
			List<string> strings = new List<string>();
			int index = 0;
			while ( index < friendsList.Count )
			{
				strings.Add( friendsList[index].ToString() );
				index++;
			}
			friendsList.Clear();
			friendsList = null;
			this.followFriends( strings );
		}
		else
		{
			App.Instance().messagePopup.show( StringsStore.Get("FBFriendsPermissionsNotGranted") );
			onFriendsFollowed.dispatch(false);
		}
	}

	public virtual void screenshotPostedResponse( string error )
	{
		// The popup and texture are released before the error is examined, so they are gone
		// whatever the outcome. The dispatch always passes false as its second argument, unlike
		// the cancel path in onPostPopupDismissed.
		this.removePostingHandlers();
		this.disposeScreenShot();
		if ( !(string.IsNullOrEmpty(error)) )
		{
			if ( error == "FBPublishPermissionsNotGranted" )
			{
				App.Instance().messagePopup.show( StringsStore.Get("FBPublishPermissionsNotGranted") );
			}
			else
			{
				App.Instance().messagePopup.show( StringsStore.Get("cannotPostScreenshot") );
			}
		}
		onScreenshotPosted.dispatch( error, false );
	}

	public override void authenticate()
	{
		Hashtable fbLoginData = new Hashtable();
		List<string> playerData = new List<string>();
		this.facebookService.SendMessage( "SetPlayerData", playerData );
		// Relies on the plugin filling playerData during SendMessage with at least four entries,
		// in the order id, first name, last name, email. Fewer entries make the indexing throw.
		fbLoginData.Add( "facebookId", playerData[0] );
		fbLoginData.Add( "firstName", playerData[1] );
		fbLoginData.Add( "lastName", playerData[2] );
		fbLoginData.Add( "email", playerData[3] );
		loginEmail = ((string)playerData[3]);
		// Listeners are added before the server request, so its success and failure handlers are
		// in place when it answers.
		addListeners();
		Server.sendFacebookLogin( fbLoginData, successHandler, failure, stfailure );
	}

	public override void fetchFriends()
	{
		this.facebookService.SendMessage( "onFriendsCallback", this );
		this.facebookService.SendMessage( "fetchFriends" );
	}

	public virtual void takeScreenshotAndPostToFB()
	{
		this.facebookService.SendMessage( "onScreenshotPostedCallback", this );
		this.facebookService.SendMessage( "TakeScreenshotAndPost" );
	}

	public virtual bool canPostScreenshotToFB()
	{
		// Shows the permission message as a side effect when publishing is not granted, then
		// returns that same flag.
		if ( this.facebookService && !fbPermissions.publishActionsGranted )
		{
			App.Instance().messagePopup.show( StringsStore.Get("FBPublishPermissionsNotGranted") );
		}
		return this.fbPermissions.publishActionsGranted;
	}

	public virtual void postScreenshotToFB( string message, string url, string callbackGameObjectName, string callbackMethodName )
	{
		// A new capture is taken on every call, but a popup is created only when none is open. The
		// popup's dismissal then drives the rest of the posting flow.
		this.screenshot = ScreenCaptureService.Capture();
		if ( this.facebookPostPopup == null )
		{
			this.facebookPostPopup = FacebookPostPopup.create( message, screenshot );
			this.facebookPostPopup.dismissed.add(this.onPostPopupDismissed);
			this.facebookPostPopup.show();
		}
	}

	private void onPostPopupDismissed( bool postPicture, string updatedMessage )
	{
		// On confirm, the popup and texture stay alive and are released by
		// screenshotPostedResponse after the plugin answers. On cancel, they are released here and
		// listeners get a null error with true.
		if ( this.facebookPostPopup != null ) facebookPostPopup.dismissed.remove(this.onPostPopupDismissed);
		if ( postPicture )
		{
			this.facebookService.SendMessage( "onScreenshotPostedCallback", this );
			Dictionary<string,object> settings = new Dictionary<string,object>();
			settings["message"] = updatedMessage as object;
			settings["url"] = null;
			settings["screenshot"] = screenshot as object;
			this.facebookService.SendMessage( "TakeScreenshotAndPost", settings );
		}
		else
		{
			this.disposeScreenShot();
			this.removePostingHandlers();
			this.onScreenshotPosted.dispatch( null, true );
		}
	}

	private void removePostingHandlers()
	{
		if ( facebookPostPopup != null )
		{
			this.facebookPostPopup.dismissed.remove(this.onPostPopupDismissed);
			this.facebookPostPopup.dispose();
			this.facebookPostPopup = null;
		}
	}

	private void disposeScreenShot()
	{
		// Runtime textures are Unity objects and must be destroyed explicitly to free their
		// memory.
		if ( screenshot )
		{
			UnityEngine.Object.Destroy( screenshot );
			screenshot = null;
		}
	}

	public override void dispose()
	{
		base.dispose();
		this.removePostingHandlers();
		this.disposeScreenShot();
	}

	public virtual void fetchPermissions()
	{
		this.facebookService.SendMessage( "getPermissions" );
	}
	
	public virtual void requestPublishPermissions()
	{
		this.facebookService.SendMessage( "requestPublishPermissions" );
	}
	
	public virtual void requestUserFriendsPermissions()
	{
		this.facebookService.SendMessage( "requestUserFriendsPermissions" );
	}
}
