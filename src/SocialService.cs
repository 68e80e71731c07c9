using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using SimpleJSON;
using UnityEngine.SocialPlatforms;
using Soomla;
using Soomla.Profile;

// All concrete services extend this base class. A SocialService has a unique name (GameCentreSs Service, GarteNo Service) and a
// unique id (gamecentre, garteno) associated. A concrete service will override the virtual methods defined in this class.

[Serializable]
public class SocialService
{
	public string name; // e.g. GarteNoService, GameCentreSs Service
	public string loginEmail; // Login email
	public string id; // e.g. garteno, gamecentre
	
	internal readonly Signal1 _loginSignal;
	internal readonly Signal1 _serviceAuthenticatedSignal;
	internal readonly Signal1 _serviceAddedSignal;
	internal readonly Signal1 _authConflictSignal;
	internal readonly Signal1 _authErrorSignal;
	
	/// <summary>
	/// These three codes are the int payloads carried by onLogin; logLogin reports only
	/// loginSuccess.
	/// </summary>
	public int loginSuccess = 1;
	public int loginError = 2;
	public int loginCancelled = 3;
	
	internal readonly Signal1 _friendsListReceivedSignal;
	internal readonly Signal1 _serviceFriendsFollowedSignal;
	internal readonly Signal1 _friendsFollowedErrorSignal;
	
	internal readonly Signal2 _serviceScreenshotPostedSignal;
	
	protected Signal1 successHandler;
	protected Signal1 failure;
	protected Signal1 stfailure;
	
	protected Signal1 friendsFollowHandler;
	protected Signal1 friendsFollowfailure;
	protected Signal1 friendsFollowstfailure;

	protected SocialService()
	{
		// Listeners expect one of loginSuccess, loginError or loginCancelled as the payload.
		_loginSignal = new Signal1(typeof(int)); // loginSuccess, loginError, or loginCancelled
		_serviceAuthenticatedSignal = new Signal1(typeof(STPlayer));
		_serviceAddedSignal = new Signal1(typeof(bool));
		_authConflictSignal = new Signal1(typeof(STPlayer));
		_authErrorSignal = new Signal1(typeof(string));
		
		_friendsListReceivedSignal = new Signal1(typeof(List<STFriend>)); 
		_serviceFriendsFollowedSignal = new Signal1(typeof(bool));
		_friendsFollowedErrorSignal = new Signal1(typeof(string));
		
		_serviceScreenshotPostedSignal = new Signal2(typeof(string), typeof(bool));
		
		successHandler = new Signal1(typeof(PlayerConfig));
		failure = new Signal1(typeof(string));
		stfailure = new Signal1(typeof(string));
		
		friendsFollowHandler = new Signal1(typeof(JSONClass));
		friendsFollowfailure = new Signal1(typeof(string));
		friendsFollowstfailure = new Signal1(typeof(string));
		
		// Every service logs a successful login through its own onLogin, so a subclass that
		// dispatches loginSuccess gets the analytics event for free.
		onLogin.add(logLogin);
		
	}
	
	public virtual void login()
	{
		
	}

	public virtual bool isLoggedIn()
	{
		return false;
	}

	// Derived services overload this method to add their specific logout.

	public virtual void logout()
	{
		FlurryManager.logEvent ("Logged_out", new Boo.Lang.Hash { { "Service", name } });
	}

	// Derived services overload this method to add their specific authenticate. This is specifically for Social Network ids like
	// GameCenter and GPG.

	public virtual void authenticate()
	{

	}

	public virtual void fetchFriends()
	{
		
	}
	
	public virtual void logLogin(int result)
	{
		if(result == loginSuccess) 
		{
			FlurryManager.logEvent ("Logged_in", new Boo.Lang.Hash { { "Service", name } });
		}
	}
	
	public virtual Signal1 onLogin
	{
		get
		{
			return _loginSignal;
		}
	}
	
	public virtual Signal1 onServiceAuthenticated
	{
		get
		{
			return _serviceAuthenticatedSignal;
		}
	}
	
	public virtual Signal1 onServiceAdded
	{
		get
		{
			return _serviceAddedSignal;
		}
	}

	public virtual Signal1 onAuthConflict
	{
		get
		{
			return _authConflictSignal;
		}
	}

	public virtual Signal1 onAuthError
	{
		get
		{
			return _authErrorSignal;
		}
	}
	
	public virtual Signal1 onFriendsListReceived
	{
		get
		{
			return _friendsListReceivedSignal;
		}
	}
	
	public virtual Signal1 onFriendsFollowed
	{
		get
		{
			return _serviceFriendsFollowedSignal;
		}
	}
	
	public virtual Signal1 onFriendsFollowedError
	{
		get
		{
			return _friendsFollowedErrorSignal;
		}
	}
	
	public virtual Signal2 onScreenshotPosted
	{
		get
		{
			return _serviceScreenshotPostedSignal;
		}
	}
	
	// This method is called if user decides to link his own account info with this account
	public virtual void savePlayerId()
	{
		
	}

	/// <summary>
	/// Only the login signals are cleared here; the friends-follow and screenshot signals keep
	/// their listeners after dispose.
	/// </summary>
	public virtual void dispose()
	{
		//  Listeners common to all
		removeListeners();
		successHandler.removeAll();
		failure.removeAll();
		stfailure.removeAll();
	
		onLogin.removeAll();
		onServiceAuthenticated.removeAll();
		onServiceAdded.removeAll();
		onAuthConflict.removeAll();
		onAuthError.removeAll();
	}
	
	/// <summary>
	/// Listeners are removed first so that a later request starts with exactly one handler per
	/// signal and this handler never fires twice.
	/// </summary>
	protected virtual void stickTennisLoginSuccess(object obj)
	{
		removeListeners();
		App uiRoot = App.Instance();
		
		// Request authentication network has returned with a success, and the server has also authenticated
		// this action. If all the checks in the request authentication are successful, this returns true.
		if(obj.GetType() == typeof(STPlayer))
		{
			STPlayer player = (STPlayer)obj;
			
			FlurryManager.setUserID (player.playerId);
			GAManager.logLoginEvent (Application.loadedLevelName, name, player.playerId);
			
			onServiceAdded.dispatch(player);
		}
		else
		{
			// If obj is not a STPlayer, it means this is not a conflict with an existing account. An account object did not
			// exist prior to the login. So new account is created without any conflicts.
			bool authenticated = (bool)obj;
			
			GAManager.logLoginEvent (Application.loadedLevelName, name, null);
			
			// The payload is either an STPlayer or a bool, so onServiceAdded listeners must accept
			// both types.
			onServiceAdded.dispatch(authenticated);	
		}

		// Flurry event
		FlurryManager.logEvent ("Logged_in", new Boo.Lang.Hash { { "Service", name } });

	}
	
	public virtual void stickTennisLoginError(string error)
	{
		removeListeners();
		
		onAuthError.dispatch(error);
		
		// Flurry event
		FlurryManager.logEvent ("Login_error", new Boo.Lang.Hash { { "Error", error } });
	}
	
	/// <summary>
	/// An STPlayer payload means the server found an existing account, which is reported as a
	/// conflict; anything else becomes a plain error string.
	/// </summary>
	public virtual void stickTennisLoginFailed(object playerConfig)
	{
		removeListeners();
		
		if(playerConfig.GetType() == typeof(STPlayer))
			onAuthConflict.dispatch(playerConfig);
		else
			onAuthError.dispatch(playerConfig.ToString());

		// Flurry event
		FlurryManager.logEvent ("Login_error", new Boo.Lang.Hash { { "Error", playerConfig.ToString() } });
	}
	
	/// <summary>
	/// Each add must be matched by removeListeners, which every login result handler calls, or a
	/// repeated login would stack duplicate handlers.
	/// </summary>
	protected virtual void addListeners()
	{
		successHandler.add(stickTennisLoginSuccess);
		failure.add(stickTennisLoginError);
		stfailure.add(stickTennisLoginFailed);
	}

	protected virtual void removeListeners()
	{
		successHandler.remove(stickTennisLoginSuccess);
		failure.remove(stickTennisLoginError);
		stfailure.remove(stickTennisLoginFailed);
	}
	
	protected virtual void addFriendsListeners()
	{
		friendsFollowHandler.add(stickTennisFriendsFollowSuccess);
		friendsFollowfailure.add(stickTennisFriendsFollowError);
		friendsFollowstfailure.add(stickTennisFriendsFollowFailed);
	}

	protected virtual void removeFriendsListeners()
	{
		friendsFollowHandler.remove(stickTennisFriendsFollowSuccess);
		friendsFollowfailure.remove(stickTennisFriendsFollowError);
		friendsFollowstfailure.remove(stickTennisFriendsFollowFailed);
	}
	
	/// <summary>
	/// The friends listeners are removed by whichever of the three result handlers runs, so each
	/// follow request adds them afresh.
	/// </summary>
	public virtual void followFriends(List<string> friendsList)
	{
		addFriendsListeners();
		Server.followPlayers (id, friendsList, friendsFollowHandler, friendsFollowfailure, friendsFollowstfailure);
	}

	/// <summary>
	/// The parameter type differs from the JSONClass type friendsFollowHandler was created with;
	/// changing either side changes what this handler receives.
	/// </summary>
	public virtual void stickTennisFriendsFollowSuccess(List<STFriend> friends)
	{
		App app = App.Instance();
		// Following friends successfully unlocks the socialite achievement before listeners are
		// told.
		app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.socialite");
		onFriendsFollowed.dispatch(true);
		removeFriendsListeners();
	}

	public virtual void stickTennisFriendsFollowError(string error)
	{
		onFriendsFollowed.dispatch(false);
		removeFriendsListeners();
	}
	
	public virtual void stickTennisFriendsFollowFailed(string error)
	{
		onFriendsFollowed.dispatch(false);
		removeFriendsListeners();
	}

}
