/*
 * Handles Google Play Games sign-in through the shared PlayGamesPlatform instance. login reports
 * loginSuccess or loginError on onLogin, and authenticate sends the user's id and name to the
 * server. fetchFriends passes friend ids to followFriends, and a successful server login saves the
 * id and name under the gpg settings keys. loginStatus starts as loginCancelled and changes only
 * in AuthenticateResponse, not in login.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GooglePlayService : SocialService
{

	/// <summary>
	/// Taken from the platform's static Instance, so every service object works on the same
	/// platform.
	/// </summary>
	public GooglePlayGames.PlayGamesPlatform gpgPlatform;
	public int loginStatus;

	public GooglePlayService()
	{
		this.loginStatus = loginCancelled;
		this.gpgPlatform = GooglePlayGames.PlayGamesPlatform.Instance;
		name = "Google+";
		id = "google";
	}
	
	public static bool isSupported()
	{
		return true;
	}
	
	public override void login()
	{
		this.gpgPlatform.Authenticate(delegate( bool success )
		{
			if ( success )
			{
				base.onLogin.dispatch( loginSuccess );
			}
			else
			{
				base.onLogin.dispatch( loginError );
			}
		});
	}

	public override bool isLoggedIn()
	{
		return this.gpgPlatform.IsAuthenticated();
	}
	
	public virtual string playerId
	{
		get
		{
			// Logs the id on each read, including the reads made by savePlayerId.
			Debug.Log("gpg id " + this.gpgPlatform.localUser.id);
			return this.gpgPlatform.localUser.id;
		}
	}
	
	public virtual void showAchievments()
	{
		this.gpgPlatform.ShowAchievementsUI();
	}
	
	public virtual string userDisplayName
	{
		get
		{
			return this.gpgPlatform.localUser.userName;
		}
	}
	
	public override void logout()
	{
		base.logout();
	}
	
	public override void authenticate()
	{
		addListeners();
		// loginEmail receives the user name here, not an address.
		loginEmail = gpgPlatform.localUser.userName;
		Server.sendGoogleLogin( gpgPlatform.localUser.id, gpgPlatform.localUser.userName, string.Empty, successHandler, failure, stfailure );
	}

	/// <summary>
	/// Records the outcome in loginStatus and forwards the same code to onLogin listeners.
	/// </summary>
	public virtual void AuthenticateResponse( bool success )
	{
		if ( success )
		{
			this.loginStatus = loginSuccess;
			this.onLogin.dispatch( loginSuccess );
		}
		else
		{
			this.loginStatus = loginError;
			this.onLogin.dispatch( loginError );
		}
	}

	public override void fetchFriends()
	{
		this.gpgPlatform.localUser.LoadFriends(HandleFriendsLoaded);
	}
	
	private void HandleFriendsLoaded( bool success )
	{
		var friendIds = new List<string>();
		
		foreach( var friend in this.gpgPlatform.localUser.friends)
		{	
			friendIds.Add(friend.id);
		}
		this.followFriends(friendIds);
	}

	public override void dispose()
	{
		base.dispose();
	}
	
	protected override void stickTennisLoginSuccess( object obj )
	{
		base.stickTennisLoginSuccess( obj );
		savePlayerId();
	}
	
	public override void savePlayerId()
	{
		// Both keys are written on each successful server login, overwriting earlier values.
		App.Instance().storeManager.settingsStore.storeString( "gpgLoginId", playerId );
		App.Instance().storeManager.settingsStore.storeString( "gpgLoginName", userDisplayName );
	}
}
