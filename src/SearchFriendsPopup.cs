/*
 * A popup that searches for friends using the text typed into an email input and shows the results
 * in a FriendsTablePopup. show and hide fade the popup in or out through a FadeTransition. The
 * search button is wired only after the fade-in completes and is unwired when a fade-out begins.
 * Each search creates fresh success and failure signals and shows the server wait indicator, and
 * both result callbacks detach those signals and hide the indicator.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup to search friend by email address
/// </summary>
[System.Serializable]
public class SearchFriendsPopup : MonoBehaviour
{
	private Signal1 success;
	private Signal1 failure;	
	
	public Signal0 hideCompleted;
	private tk2dUITextInput login;
	public tk2dUIItem searchButtonClicked;
	private FriendsTablePopup friendsTable;
	private FadeTransition transition;
	private CharacterModel maleCharacterModel;
	private CharacterModel femaleCharacterModel;
					
	public SearchFriendsPopup()
	{
		hideCompleted = new Signal0();
	}
		
	public static SearchFriendsPopup create()
	{		
		return (SearchFriendsPopup)STUtils.createObject("Components/SearchFriends", typeof(SearchFriendsPopup));
	}
	
	/// <summary>
	/// Portraits go into static FriendTileData fields, so they apply to every friend tile, not only
	/// this popup's.
	/// </summary>
	public void SetPortraitModels(CharacterModel mCharacterModel, CharacterModel fCharacterModel)
	{
		maleCharacterModel = mCharacterModel;
		femaleCharacterModel = fCharacterModel;
		
		FriendTileData.male = maleCharacterModel;
		FriendTileData.female = femaleCharacterModel;
	}
	
	public void Awake()
	{
		prepare();
	}
	
	public void prepare()
	{			
		// GameObject.Find searches the whole scene by name, so another active object named
		// EmailInput or SearchButton could be picked instead.
		login = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();		
		searchButtonClicked = GameObject.Find("SearchButton").GetComponent<tk2dUIItem>();		
		
		transition = (FadeTransition)STUtils.AddComponentIfNotAdded(gameObject, typeof(FadeTransition));
	}
	
	public void show()
	{	
		gameObject.SetActive(true);
			
		transition.begin.addOnce(showBegin);
		transition.complete.addOnce(showComplete);
		StartCoroutine(transition.transit(0, 1, 0.1f, false));		
	}
	
	public void showBegin()
	{
		this.setInternalControlActive(true);
	}
	
	public void showComplete()
	{
		searchButtonClicked.OnClick += sendSearchRequest;
	}
	
	public void sendSearchRequest()
	{
		success = new Signal1(typeof(Hashtable));
		failure = new Signal1(typeof(String));
		success.add(searchSuccessFriendsCallback);
		failure.add(searchFailedFriendsCallback);
		
		// The same failure signal is passed for both error parameters, so either kind of error
		// reaches searchFailedFriendsCallback.
		Server.searchFriends(login.Text, success, failure, failure);
		App.Instance().showServerWaitIndicator();
	}

	void searchSuccessFriendsCallback(Hashtable friends)
	{
		this.removeListeners();
		
		if (friendsTable == null)
		{
			friendsTable = FriendsTablePopup.create();
			friendsTable.gameObject.transform.parent = this.gameObject.transform;
		}
		
		// The table is created once and parented to this popup, then its list is created or
		// emptied before the results fill it.
		if (RuntimeServices.EqualityOperator(friendsTable.menuItems, null))
			friendsTable.menuItems = new List<FriendTileData>();
		else
			friendsTable.clearMenuItems();
			
		int lineNumber = 0;
		
		// Tiles are numbered from 1 in the Hashtable's enumeration order, and the last one hides
		// its divider line. For example, three results get numbers 1 to 3 and item 2 hides its
		// line, while zero results skip that step.
		foreach (object key in friends.Keys)
		{
			STFriend friend = friends[key] as STFriend;
			friendsTable.menuItems.Add(new FriendTileData(friend, ++lineNumber));
		}
		
		if (lineNumber > 0)
			friendsTable.menuItems[lineNumber - 1].hideLine = true;
		
		friendsTable.show();
		this.setInternalControlActive (false);
		App.Instance().hideServerWaitIndicator();
	}
	
	void searchFailedFriendsCallback(string error)
	{
		App.Instance().hideServerWaitIndicator();
		this.removeListeners();
		App.Instance().messagePopup.show(StringsStore.Get("fetchFriendsError"));
	}
	
	void removeListeners()
	{
		if (!RuntimeServices.EqualityOperator(success, null))
		{
			success.remove(searchSuccessFriendsCallback);
			success = null;
		}
		if (!RuntimeServices.EqualityOperator(failure, null))
		{
			failure.remove(searchFailedFriendsCallback);
			failure = null;
		}
	}
		
	public void hide()
	{		
		transition.begin.addOnce(hideBegin);
		transition.complete.addOnce(hideComplete);
		StartCoroutine(transition.transit(1, 0, 0.1f, false));
		
		if (friendsTable != null)
			if (friendsTable.gameObject.active)
				friendsTable.hide();
	}

	/// <summary>
	/// Unlike hide, this neither deactivates the popup nor dispatches hideCompleted; the object is
	/// destroyed when the fade-out completes.
	/// </summary>
	public void hideAndDestroy()
	{		
		transition.begin.addOnce(hideBegin);
		transition.complete.addOnce(hideCompleteAndDestroy);
		StartCoroutine(transition.transit(1, 0, 0.1f, false));
	}
	
	public void hideBegin()
	{
		searchButtonClicked.OnClick -= sendSearchRequest;
	}
	
	public void hideComplete()
	{		
		// The popup is deactivated before dispatching, so listeners find it already hidden.
		gameObject.SetActive(false);
		hideCompleted.dispatch();
	}
	
	public void hideCompleteAndDestroy()
	{
		if (friendsTable != null)
			if (friendsTable.gameObject.active)
				friendsTable.hide();
		
		GameObject.Destroy(this.gameObject);
	}
	
	private void setInternalControlActive(bool setActive)
	{
		login.gameObject.SetActive(setActive);
		searchButtonClicked.gameObject.SetActive(setActive);
	}
	
	/// <summary>
	/// Detaches the search signals and every hideCompleted listener, and empties the friends
	/// table's items without destroying the table.
	/// </summary>
	public void OnDestroy()
	{
		if (searchButtonClicked != null)
			searchButtonClicked = null;
		
		this.removeListeners();
		
		if (friendsTable != null)
		{
			friendsTable.clearMenuItems();
			friendsTable.menuItems = null;
		}
		
		hideCompleted.removeAll();
	}
}
