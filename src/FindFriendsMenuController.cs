/*
 * Fetches the player's friend list from the server when a tab is clicked. Three signals route
 * success, failure and error back to this controller's handlers. prepare must run first so the tab
 * exists before start subscribes its click; stop removes that subscription again. The success
 * handler casts the result to a Hashtable and walks its entries as string keys and friend values.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class FindFriendsMenuController : ViewContainer
{
	Server stickTennisScript;
	
	public tk2dUIItem findFriend;
	
	public override void prepare()
	{		
		base.prepare();
		// The tab is looked up by scene object name, so the scene needs an object called
		// FindFriendTab with a tk2dUIItem component.
		findFriend 			= GameObject.Find("FindFriendTab").GetComponent<tk2dUIItem>();
	}
	
	/// <summary>
	/// Success, failure and error each get a separate signal passed to the server call.
	/// </summary>
	public void fetchFriendList ()
	{
		{
			Signal1 			signal_fetchFriendListSuccess = new Signal1(typeof(PlayerConfig));
			Signal1 			signal_fetchFriendListFailed = new Signal1(typeof(string));
			Signal1 			signal_fetchFriendListError = new Signal1(typeof(string));
			signal_fetchFriendListSuccess.@add(fetchFriendListSuccess);	
			signal_fetchFriendListFailed.add(fetchFriendListFailed);
			signal_fetchFriendListError.add(fetchFriendListError);	
			// Each call creates three new signals, so repeated clicks each get their own set of
			// handlers.
			Server.fetchPlayerFriends(signal_fetchFriendListSuccess, signal_fetchFriendListFailed, signal_fetchFriendListError);
		}
	}
	
	public void fetchFriendListSuccess (object obj)
	{
		Hashtable stFriends;
		stFriends = (Hashtable) obj;
        
       foreach( DictionaryEntry pair in stFriends) {
             string key = (string) pair.Key;
             STFriend stFriend = (STFriend) pair.Value;
        }
	}
	
	public void fetchFriendListError (string error)
	{
		Debug.LogError(error);
	}
	
	public void fetchFriendListFailed (STPlayer player)
	{
		Debug.LogError("GameCenter Login Conflict" + player.playerId);
	}
	
	public override void start()
	{
		base.start();
		// The click stays wired only between start and stop, so clicks made while the view is
		// stopped never reach the server.
		findFriend.OnClick 					+= fetchFriendList;
	}
	
	public override void stop()
	{
		base.stop();
		findFriend.OnClick 					-= fetchFriendList;
	}
	
	public override void dispose()
	{	
		base.dispose();

	}
	
	public override void handleBackButton()
	{
		app.popView();
	}
}
