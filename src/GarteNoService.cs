/*
 * Account-login social service that reports login state from the stored player record and fetches
 * the player's followed friends. Login outcomes arrive through stickTennisLoginConflict,
 * serverError or onLoginSuccess, which record a conflict or error and fire onLogin; authenticate
 * later turns whatever was recorded into a conflict, error or success report through the base
 * class. Each friends fetch attaches a fresh pair of signals, passes them to Server, and detaches
 * them in whichever callback fires, saving a download time on success so later partial fetches can
 * send it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using SimpleJSON;

[Serializable]
public class GarteNoService : SocialService
{
	private STPlayer conflict;
	private string error;
	private StoreManager storeManager;

	internal readonly Signal0 _ssPostLoginHandler;

	protected Signal1 successFollowedHandler;
	protected Signal1 failureFollowed;

	public GarteNoService(StoreManager storeManager)
	{
		_ssPostLoginHandler = new Signal0();
		
		id = "garteno";
		name = "GarteNo";
		this.storeManager = storeManager;
	}
	
	public virtual Signal0 onPostLogin
	{
		get
		{
			return _ssPostLoginHandler;
		}
	}
	
	public virtual void removePreviousSettings()
	{
		conflict = null;
	}
	
	
	public override bool isLoggedIn()
	{
	    App uiRoot = App.Instance();

		// Login state comes only from the stored player's account flag; no server request is made.
		return storeManager.accountStore.retrievePlayer().isGarteNoAccount;
	}

	public override void logout()
	{
	}

	public override void authenticate()
	{
		// The login process can end in one of these:
		// 1. Success
		// 2. Failure
		// 3. Conflict, if there are conflicts it also returns conflict object.
		// 4. Login cancelled by the user.
		
		// If a conflict or an error is already set, report it to all listeners without making a server request.

		if(conflict != null)
			stickTennisLoginFailed(conflict);
		else if(!String.IsNullOrEmpty(error))
			stickTennisLoginError(error);
		else
			stickTennisLoginSuccess(true);
	}

	public virtual void stickTennisLoginConflict(STPlayer playerConfig)
	{
		// Each outcome handler clears the other outcome so authenticate sees only the latest one;
		// onLogin carries loginSuccess here, and the conflict itself is reported when authenticate
		// runs.
		error = null;
		conflict = playerConfig;
		onLogin.dispatch(loginSuccess);
	}
	
	public virtual void serverError(string error)
	{
		conflict = null;
		this.error = error;
		onLogin.dispatch(loginSuccess);
	}
	
	public override void login()
	{
		App uiRoot = App.Instance();
		uiRoot.pushView("Gartenologin");
	}

	public virtual void onLoginSuccess()
	{
		error = null;
		conflict = null;
		onLogin.dispatch(loginSuccess);
	}
	
	protected virtual void addFollowedListeners()
	{
		successFollowedHandler = new Signal1(typeof(List<STFriend>));
		failureFollowed = new Signal1(typeof(string));
		
		successFollowedHandler.add(fetchFollowedPlayersSuccess);
		failureFollowed.add(fetchFollowedPlayersError);
	}
	
	protected virtual void removeFollowedListeners()
	{
		if(successFollowedHandler != null)
		{
			successFollowedHandler.remove(fetchFollowedPlayersSuccess);
			successFollowedHandler = null;
		}
		
		if(failureFollowed != null)
		{
			failureFollowed.remove(fetchFollowedPlayersError);
			failureFollowed = null;
		}
	}

	public virtual void fetchFollowedFriends()
	{
		fetchFollowedFriends(true);
	}
	
	public virtual void fetchFollowedFriends(bool fetchAll)
	{
		addFollowedListeners();
		// Sends 0 when fetchAll is true, otherwise the stored time of the last successful
		// download; the same failure signal serves both error callbacks.
		Server.fetchPlayerFollowers ((uint)(fetchAll ? 0 : storeManager.settingsStore.retrieve("friendsListDownloaded")), successFollowedHandler, failureFollowed, failureFollowed);
	}
	
	public virtual void fetchFollowedPlayersSuccess(List<STFriend> followers)
	{
		// This request's signals are detached and dropped before the result is handled, so the
		// next fetch starts with new ones.
		removeFollowedListeners();
	
		App uiRoot = App.Instance();
		uiRoot.storeManager.accountStore.insertFollowedPlayers(followers);
		onFriendsListReceived.dispatch(followers);
		
		// The time is saved only after success, so a failed fetch leaves the previous value for
		// the next partial fetch.
		storeManager.settingsStore.store("friendsListDownloaded",(int)timestamp.now());
	}

	public virtual void fetchFollowedPlayersError(string error)
	{
		removeFollowedListeners();
		// null tells listeners the fetch failed, unlike an empty list.
		onFriendsListReceived.dispatch(null);
	}
	
	public override void dispose()
	{
		base.dispose ();
	}
	
	public virtual void resetFetchFollowersTimeStamp()
	{
		// Zero makes the next fetchFollowedFriends(false) send the same value as a full fetch.
		storeManager.settingsStore.store ("friendsListDownloaded", 0);
	}

}
