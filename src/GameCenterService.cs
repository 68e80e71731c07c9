/*
 * Handles Game Center login through Unity's Social API. login authenticates the local user and
 * reports loginSuccess or loginError on onLogin. authenticate sends the user's id and name to the
 * server, and fetchFriends loads the friend list and passes its ids to followFriends. After a
 * successful server login, the id and display name are saved in settings. isSupported reports
 * false.
 */
using UnityEngine.SocialPlatforms;
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GameCenterService : SocialService
{
	public GameCenterService()
	{
		this.name = "Game Center";
		this.id = "gamecenter";
	}

	public static bool isSupported()
	{
		return false;
	}
	
	public override bool isLoggedIn()
	{
		return UnityEngine.Social.localUser.authenticated;
	}
	
	public virtual string playerId
	{
		get
		{
			return UnityEngine.Social.localUser.id;
		}
	}
	
	public virtual string userDisplayName
	{
		get
		{
			return UnityEngine.Social.localUser.userName;
		}
	}
	
	public override void login()
	{
		// Asks Game Center to show its standard banner whenever an achievement completes; this is
		// set before authenticating.
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner( true );
		UnityEngine.Social.localUser.Authenticate(delegate(bool success)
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

	public override void logout()
	{
		base.logout();
	}
	
	public override void authenticate()
	{
		addListeners();
		loginEmail = UnityEngine.Social.localUser.userName;
		Server.sendGameCenterLogin( UnityEngine.Social.localUser.id, UnityEngine.Social.localUser.userName, successHandler, failure, stfailure );
	}

	public override void fetchFriends()
	{
		UnityEngine.Social.localUser.LoadFriends( new Action<bool>(HandleFriendsLoaded));
	}

	private void HandleFriendsLoaded( bool success )
	{
		// Collects the id of each friend currently on the local user and hands the list to
		// followFriends, even when the list is empty.
		var friendIds = new List<string>();
			
		foreach( var friend in UnityEngine.Social.localUser.friends)
		{	
			friendIds.Add(friend.id);
		}
		followFriends(friendIds);
	}

	public override void dispose()
	{
		base.dispose();
	}

	protected override void stickTennisLoginSuccess( object obj )
	{
		// Base handling runs first, then the Game Center id and name are persisted.
		base.stickTennisLoginSuccess( obj );
		savePlayerId();
	}

	public override void savePlayerId()
	{
		App.Instance().storeManager.settingsStore.storeString( "gcLoginId", playerId );
		App.Instance().storeManager.settingsStore.storeString( "gcLoginName", userDisplayName );
	}
}
