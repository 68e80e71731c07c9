/*
 * Runs a login choice screen: it finds five provider buttons by scene name, hooks their clicks
 * while active and routes each choice to a social service or to an anonymous device login. A
 * social login goes through onServiceClicked, which unhooks the buttons, shows the wait indicator
 * and listens for the login result before calling login; a success result then subscribes three
 * auth handlers and calls authenticate. Failed or cancelled social logins hide the indicator and
 * call start to hook the buttons again. The anonymous path sends a device login with three result
 * signals, or offers offline sign-in through the message popup when the network is down.
 */
using UnityEngine;

using System;
using Boo.Lang;

[Serializable]
public class LoginSelection : ViewContainer
{
	/// <summary>
	/// Service picked by the last click; every handler unsubscribes through this field, so
	/// replacing it mid-login would leave subscriptions on the old service.
	/// </summary>
	private SocialService socialService;
	private GameObject facebookService;
	
	private tk2dUIItem facebookButton;
	private tk2dUIItem gameCenterButton;
	private tk2dUIItem googlePlusButton;
	private tk2dUIItem garteNoButton;
	private tk2dUIItem anonymousButton;
	
	private Signal1 successHandler;
	private Signal1 failure;
	private Signal1 stfailure;
	private ColorComponent colourComponent;
	/// <summary>
	/// Set to "login cancelled" by failed social logins and sent later as the "How" value of the
	/// anonymous event; while unset an empty string is sent.
	/// </summary>
	private string flurryLoginTracking;

	public LoginSelection()
	{
	}
	
	/// <summary>
	/// GameObject.Find returns only active objects, so every button must be active at this point;
	/// Game Center is hidden only after its reference is taken, so start and stop can still hook
	/// it. The network check runs without a popup and its result is discarded.
	/// </summary>
	public override void prepare()
	{
		base.prepare();

		facebookButton = GameObject.Find( "FacebookButton" ).GetComponent<tk2dUIItem>();
		gameCenterButton = GameObject.Find( "GameCenterButton" ).GetComponent<tk2dUIItem>();
		googlePlusButton = GameObject.Find( "GooglePlusButton" ).GetComponent<tk2dUIItem>();
		gameCenterButton.gameObject.SetActive(false);
		googlePlusButton.gameObject.SetActive(true);
		garteNoButton = GameObject.Find( "GarteNoButton" ).GetComponent<tk2dUIItem>();
		anonymousButton = GameObject.Find( "AnonymousButton" ).GetComponent<tk2dUIItem>();
		checkInternetAvailability(false);

		app.removeAllLoginHandlers();
	}

	public override void start()
	{
		base.start();
        // Must stay paired with stop: each += adds another subscription, so calling start twice
        // without stop would run a handler twice per tap.
        facebookButton.OnClick += OnFacebookButtonClick;
		gameCenterButton.OnClick += OnGameCenterButtonClick;
		googlePlusButton.OnClick += OnGoolgePlusButtonClick;
		garteNoButton.OnClick += OnGarteNoButtonClick;
		anonymousButton.OnClick += OnAnonymousButtonClick;
	}
	
	public override void stop()
	{
		facebookButton.OnClick -= OnFacebookButtonClick;
		gameCenterButton.OnClick -= OnGameCenterButtonClick;
		googlePlusButton.OnClick -= OnGoolgePlusButtonClick;
		garteNoButton.OnClick -= OnGarteNoButtonClick;
		anonymousButton.OnClick -= OnAnonymousButtonClick;
		base.stop();
	}

	public override void handleBackButton()
	{
	}

	public void OnFacebookButtonClick ()
	{
		if (!checkInternetAvailability()) return;
		socialService = app.storeManager.facebookService;
		onServiceClicked();
	}

	public void OnGameCenterButtonClick ()
	{
		if (!checkInternetAvailability()) return;
		socialService = app.storeManager.gameCenterService;
		onServiceClicked();
	}

	public void OnGoolgePlusButtonClick ()
	{
		if (!checkInternetAvailability()) return;
		socialService = app.storeManager.googlePlayService;
		onServiceClicked();
	}

	/// <summary>
	/// A null service leaves the buttons hooked and the click does nothing.
	/// </summary>
	private void onServiceClicked()
	{
		if (socialService != null)
		{
			stop();
			app.showServerWaitIndicator();
			socialService.onLogin.add(onServiceLoginComplete);
            socialService.login();
		}
	}

	public void OnGarteNoButtonClick ()
	{
		if (!checkInternetAvailability()) return;
		// onServiceClicked calls stop again; removing an unsubscribed handler is a no-op. The
		// onPostLogin hook lets removeSocialServiceHandlers clear every subscription once this
		// service finishes.
		stop();
		app.storeManager.garteNoService.onPostLogin.add(removeSocialServiceHandlers);
		socialService = (SocialService) app.storeManager.garteNoService;
		onServiceClicked();
	}

	public void OnAnonymousButtonClick ()
	{
		// Buttons are unhooked even when offline; the popup's OK then leads to offline sign-in.
		stop();
		if (NetAvailabiltyService.isAvailable)
		{
			app.showServerWaitIndicator();
			successHandler = new Signal1( typeof(PlayerConfig) );
			successHandler.add( onCreateAccountSuccess );
			
			failure = new Signal1( typeof(string) );
			failure.add( onCreateAccountError );
			
			stfailure = new Signal1( typeof(string) );
			stfailure.add( onCreateAccountFailed );
			
			// Each of the three handlers ends in removeListeners, and the next anonymous attempt
			// creates new signals.
			Server.sendDeviceLogin( SystemInfo.deviceUniqueIdentifier, successHandler, failure, stfailure );
		}
		else
		{
			app.messagePopup.GetComponent<PopUp>().intensity = 3;
			app.messagePopup.show(StringsStore.Get("networkUnavailableWarning"));
			app.messagePopup.ok.add(offlineSignIn);
		}
	}
	
	private void offlineSignIn()
	{
		// Removing the OK listener first keeps a later popup's OK from signing in offline again.
		removeErrorPopupListeners();
		app.offlineSignIn();
	}

	public void onServiceLoginComplete( int result )
	{
		// Unsubscribing first makes this run once per login call; the result is matched against
		// the service's own codes.
		socialService.onLogin.remove(onServiceLoginComplete);
		if (result == socialService.loginSuccess)
		{
			socialService.onAuthError.add(onAuthError);
			socialService.onAuthConflict.add(onAuthConflict);
			socialService.onServiceAdded.add(onServiceAdded);
			socialService.authenticate();
		}
		else if (result == socialService.loginError)
		{
			app.hideServerWaitIndicator();
            app.messagePopup.show(StringsStore.Get("loginFailedError"));
			start();
			flurryLoginTracking = "login cancelled";
		}
		else if (result == socialService.loginCancelled)
		{
			app.hideServerWaitIndicator();
			start();
			flurryLoginTracking = "login cancelled";
		}
	}

	public void onAuthError( string error )
	{
		// Each of the three auth handlers removes all three subscriptions, so whichever fires
		// first ends the attempt.
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);

		app.hideServerWaitIndicator();
		app.messagePopup.show(error);
		start();
		flurryLoginTracking = "login cancelled";
	}

	public void onAuthConflict( STPlayer otherPlayer )
	{
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);

		app.hideServerWaitIndicator();
	    app.messagePopup.show(StringsStore.Get("areYou") + " " + otherPlayer.displayName + "?");
		start();
		flurryLoginTracking = "login cancelled";
	}

	private void onServiceAdded( object obj )
	{
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);

		// GarteNo completes elsewhere; other services sign in only when the payload is an
		// STPlayer.
		if (socialService.GetType() != typeof(GarteNoService) && obj.GetType() == typeof(STPlayer))
		{
	        STPlayer player = (STPlayer) obj;
			app.signInCompletedSuccessfully( player );
		}
	}

	public void onCreateAccountSuccess( object obj )
	{
		app.hideServerWaitIndicator();
		start();
		// Re-reads the app instance before signing in.
		app = App.Instance();
		if (obj.GetType() == typeof(STPlayer))
		{
			STPlayer player = (STPlayer) obj;
			GAManager.logLoginEvent("Login", "Anonymous", player.playerId);
			FlurryManager.setUserID(player.playerId);
			app.signInCompletedSuccessfully( player );
		}
		else
		{
			GAManager.logLoginEvent("Login", "Anonymous", null);
			app.signInCompletedSuccessfully();
		}
		removeListeners();
        FlurryManager.logEvent("Anonymous_User", new Hash() {
                {"How", !String.IsNullOrEmpty(flurryLoginTracking) ? flurryLoginTracking : string.Empty}});
	}

	public void onCreateAccountError( object error )
	{
		app.hideServerWaitIndicator();
		start();
		app.messagePopup.show(error.ToString());
		removeListeners();
	}

	public void onCreateAccountFailed( STPlayer player )
	{
		app.hideServerWaitIndicator();
		start();
		removeListeners();
	}

	private void removeListeners()
	{
		if (successHandler != null) successHandler.remove( onCreateAccountSuccess );
		if (failure != null) failure.remove( onCreateAccountError );
		if (stfailure != null) stfailure.remove( onCreateAccountFailed );

	}

	private void removeSocialServiceHandlers()
	{
		if (socialService != null)
		{
			// GarteNo reached here through its onPostLogin signal, so that subscription is removed
			// as well.
			if (socialService.GetType() == typeof(GarteNoService)) app.storeManager.garteNoService.onPostLogin.remove(removeSocialServiceHandlers);
			socialService.onLogin.remove(onServiceLoginComplete);
			socialService.onServiceAdded.remove(onServiceAdded);
			socialService.onAuthConflict.remove(onAuthConflict);
			socialService.onAuthError.remove(onAuthError);

			socialService = null;
		}
	}

	public override void dispose()
	{
		// GarteNo keeps its onPostLogin subscription, which runs removeSocialServiceHandlers
		// later.
		if (socialService != null && socialService.GetType() != typeof(GarteNoService)) removeSocialServiceHandlers();
		successHandler = null;
		failure = null;
		stfailure = null;
		removeErrorPopupListeners();
	}

	public bool checkInternetAvailability()
	{
		return checkInternetAvailability(true);
	}

	public bool checkInternetAvailability(bool showPopUp)
	{
		// The popup appears only when showPopUp is true and the network is down; the same flag is
		// returned either way.
		if (showPopUp && !NetAvailabiltyService.isAvailable) app.messagePopup.show(StringsStore.Get("networkUnavailableWarning"));
		return NetAvailabiltyService.isAvailable;
	}
	
	private void removeErrorPopupListeners()
	{
		app.messagePopup.ok.remove(offlineSignIn);
	}
	
	public override void returnFromBackground ()
	{
		// On return from background with Google Play chosen and not logged in, removeLoader is
		// scheduled by name for 120 seconds later.
		if (app && app.storeManager != null && socialService == app.storeManager.googlePlayService && app.storeManager.googlePlayService.loginStatus != socialService.loginSuccess) Invoke("removeLoader", 120);
	}
	
	private void removeLoader()
	{
		// Rechecks both conditions, then dispatches the current status to onLogin, so
		// onServiceLoginComplete runs with it; a cancelled status, for example, hides the
		// indicator and hooks the buttons again.
		if (socialService == app.storeManager.googlePlayService && app.storeManager.googlePlayService.loginStatus != socialService.loginSuccess) socialService.onLogin.dispatch(app.storeManager.googlePlayService.loginStatus);
	}
}
