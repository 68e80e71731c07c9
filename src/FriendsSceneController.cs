/*
 * Drives a friends ranking screen. prepare finds the social and share buttons, hides the ones that
 * belong only with a ranking table, starts loading two thumbnail character models and asks the
 * GarteNo service for followed friends. When the server replies, followed players are reloaded
 * from the account store, the local player is inserted by points, previous ranks are computed and
 * the scroller is filled with rank tiles. Login buttons go through a SocialController whose
 * onStart, onStop and onPostLogin signals call back into start, stop and the post-login handlers.
 * Share buttons hide themselves for one frame before a screenshot post, and the in-progress flag
 * keeps a server fetch and the local reload from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FriendsSceneController : ViewContainer
{
	Server stickTennisScript;
	
	public List<STFriend> following;
	
	public GameObject friendsTable;
	
	private SocialController socialController;
	
	public tk2dUIItem garteNoButton;
	public tk2dUIItem facebookButton;
	public tk2dUIItem googlePlusButton;
	public tk2dUIItem gameCenterButton;
	public CCText addFriendsText;
	public tk2dUIItem facebookShareButton;
	public tk2dUIItem twitterShareButton;
	public tk2dUIItem helpButton;
	
	private OptimizedScroller menu;
	private List<RankTileData> _menuItems;
	
	private GameObject friendPanel; 
	private GameObject scroller;
	private SearchFriendsPopup searchFriendPopup;
	
	private CharacterModel maleCharacterModel;
	private CharacterModel femaleCharacterModel;
	
	/// <summary>
	/// Set in fetchFriendsFromServer and cleared in friendsListReceivedFromServer; while it is set,
	/// further fetches and fetchFollowingListDB return at once.
	/// </summary>
	private bool fetchingFriendsFromServerInProgress;
	private SocialService selectedService;
	
	/// <summary>
	/// Scroll target for setMenuData, written by populateMenuItems as one less than the local
	/// player's tile index.
	/// </summary>
	private int position;
	/// <summary>
	/// Maps playerId to a 1-based rank by previousPoints, so each tile can show its earlier place.
	/// </summary>
	private Dictionary<string, int> previousRanks;
	/// <summary>
	/// Makes the ranking-table layout change in updateViewForRankTable happen only once.
	/// </summary>
	private bool buttonPositionsUpdated;
	
	private FacebookService facebookService;
	private TwitterService twitterService;
	
	/// <summary>
	/// The share buttons that currently own the share click listeners; setSocialButtons swaps them.
	/// </summary>
	private tk2dUIItem activeFacebookButton;
	private tk2dUIItem activeTwitterButton;
	
	private BlueHelpPopUp blueHelpPopup;
	
	private bool isPopupShowing;
	
	public override void prepare()
	{		
		base.prepare();
		
		friendsTable = GameObject.Find("FriendsTable");
		
		garteNoButton 	= GameObject.Find("SocialPanel/GarteNoButton").GetComponent<tk2dUIItem>();
		facebookButton 		= GameObject.Find("SocialPanel/FacebookButton").GetComponent<tk2dUIItem>();
		googlePlusButton 	= GameObject.Find("SocialPanel/GooglePlusButton").GetComponent<tk2dUIItem>();
		gameCenterButton 	= GameObject.Find("SocialPanel/GameCenterButton").GetComponent<tk2dUIItem>();
		addFriendsText = GameObject.Find("TableSubTitle").GetComponent<CCText>();
		facebookShareButton = GameObject.Find("FacebookShareButton").GetComponent<tk2dUIItem>();
		twitterShareButton = GameObject.Find("TwitterShareButton").GetComponent<tk2dUIItem>();
		helpButton = GameObject.Find("HelpButton").GetComponent<tk2dUIItem>();
		
		// Game Center and Google Plus start hidden, and the GarteNo button takes the Game Center
		// slot until a ranking table is shown.
		gameCenterButton.gameObject.SetActive(false);
		googlePlusButton.gameObject.SetActive(false);
		
		garteNoButton.gameObject.transform.localPosition = gameCenterButton.gameObject.transform.localPosition;
		
		facebookShareButton.gameObject.SetActive(false);
		twitterShareButton.gameObject.SetActive(false);
		helpButton.gameObject.SetActive(false);
		scroller = GameObject.Find("FriendsTable/Scroller");
		
		// The scroller stays hidden until populateFollowedPlayers has at least one entry to show.
		menu = new OptimizedScroller(scroller, true, 7, true);
		scroller.SetActive(false);

		((SignalBase)CharacterModel.modelCreatedMultiple).@add(maleAndFemaleCharacterLoaded);

		// The two configs differ only in female and use the same thumbnail model;
		// maleAndFemaleCharacterLoaded reads the results in this order, male at index 0 and female
		// at index 1.
		CommonPlayerConfig maleConfig = new CommonPlayerConfig();
		maleConfig.female = false;
		CommonPlayerConfig femaleConfig = new CommonPlayerConfig();
		femaleConfig.female = true;
		
		CharacterModel.createThumbAsync(new CommonPlayerConfig[]{maleConfig, femaleConfig}, new string[]{CharacterModel.model3_thumb, CharacterModel.model3_thumb});
		
		fetchFriendsFromServer();
		
		app.removeAllLoginHandlers();
		app.postSplashViewSetByPushNotificationHandler = null;
	}
	
	private void fetchFriendsFromServer()
	{		
		// A second call while a fetch is pending is ignored, so only one listener and one activity
		// indicator are active.
		if(fetchingFriendsFromServerInProgress)
			return;

		fetchingFriendsFromServerInProgress = true;
		
		app.showAsyncActivityIndicator();
		
		((SignalBase)((SocialService)app.storeManager.garteNoService).onFriendsListReceived).@add(friendsListReceivedFromServer);
		// The listener is added before the fetch is requested, so a reply raised during the call
		// is still caught.
		app.storeManager.garteNoService.fetchFollowedFriends();
	}

	public override void start()
	{
		base.start();
		
		if (garteNoButton != null)
			garteNoButton.OnClick	+= garteNoButtonClick;
		
		if (facebookButton != null)
			facebookButton.OnClick		+= facebookButtonClick;
		
		if (googlePlusButton != null)	
			googlePlusButton.OnClick	+= googlePlusButtonClick;
		
		if (gameCenterButton != null)
			gameCenterButton.OnClick	+= gameCenterButtonClick;
		
		twitterService = app.storeManager.twitterService;
		
		facebookService = app.storeManager.facebookService;
				
		// setSocialButtons removes the listeners from the current pair before adding them again,
		// so calling start more than once leaves each share button with a single handler.
		setSocialButtons(facebookShareButton, twitterShareButton);			
		
		if(helpButton != null)
			helpButton.OnClick							+= helpButtonClick;
	}
	
	public override void stop()
	{
		base.stop();
		garteNoButton.OnClick		-= garteNoButtonClick;
		facebookButton.OnClick			-= facebookButtonClick;
		googlePlusButton.OnClick		-= googlePlusButtonClick;
		gameCenterButton.OnClick		-= gameCenterButtonClick;
		
		if(facebookService != null)
			((SignalBase)((SocialService)facebookService).onScreenshotPosted).@remove(fbscreenshotPosted);
		
		helpButton.OnClick				-= helpButtonClick;
		
		// Removing share listeners here keeps share taps from starting posts while the view is
		// stopped.
		removeSocialListeners();
	}
	
    public void facebookButtonPressed()
	{
		if(facebookService == null)
			app.messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
		else
		{
			// A fresh controller is made for sharing; the share listeners are removed until
			// showNormalView adds them back (after the share, or when sign-in ends without one),
			// so a second tap cannot start another share.
			removeSocialListeners();
			socialController = new SocialController();
			((SignalBase)socialController.onPostLogin).@add(postLoginhandlerForScreenshot);
			((SignalBase)socialController.onStart).@add(showNormalView);
			socialController.socialServiceButtonClick(facebookService, app);
		}
	}
	
	 /// <summary>
	 /// Unsubscribes first so a later login does not start another share. If obj is an STPlayer
	 /// whose playerId differs from the stored player, sign-in completes and signInComplete becomes
	 /// true only when avatar is null; in that case the share is skipped and the buttons come back.
	 /// The same playerId only updates the display name and then shares.
	 /// </summary>
	 private void postLoginhandlerForScreenshot (SocialService selectedService, object obj)
	 {
		if(socialController != null)
		{
	    	((SignalBase)socialController.onPostLogin).@remove(postLoginhandlerForScreenshot);	
			((SignalBase)socialController.onStart).@remove(showNormalView);
		}

		
		app.hideServerWaitIndicator();

		bool signInComplete = false;
		
		if(obj.GetType() == typeof(STPlayer))
		{
			STPlayer staticPlayer = obj as STPlayer;
			if(staticPlayer.playerId != app.storeManager.accountStore.retrievePlayer().playerId)
			{
				signInComplete = staticPlayer.avatar == null;
				app.signInCompletedSuccessfully(staticPlayer, signInComplete);	
			}
			else
				app.storeManager.accountStore.updatePlayerDisplayName(staticPlayer.displayName);
		}
			
		if(!signInComplete)
			StartCoroutine(CaptureAndShareScreenOnFacebook());
		else
			showNormalView();
    }
	
	private IEnumerator CaptureAndShareScreenOnFacebook()
	{
		app.destroyActivityIndicator();
		
		// When a screenshot cannot be posted, the buttons and listeners are restored right away
		// and the coroutine ends.
		if(!facebookService.canPostScreenshotToFB())
		{
			showNormalView();
			yield break;
		}
		
		// The share buttons are hidden and the frame is allowed to finish rendering before the
		// post is requested, so the screen is drawn without them.
		showScreenShotView();
		
		yield return new WaitForEndOfFrame();
		
		string message = StringsStore.Get("rankFacebookMessage");
		((SignalBase)((SocialService)facebookService).onScreenshotPosted).@add(fbscreenshotPosted);
		// The game object's name and the method name showNormalView are passed along with the
		// message.
		facebookService.postScreenshotToFB(message, "http://www.officialsite.example/", name, "showNormalView");
	}
    /// <summary>
    /// The error and cancelled arguments are not inspected, so every outcome unsubscribes and
    /// restores the buttons.
    /// </summary>
    private void fbscreenshotPosted(string error, bool cancelled)
	{
		((SignalBase)((SocialService)facebookService).onScreenshotPosted).@remove(fbscreenshotPosted);
		showNormalView();
	}
 
		
	public void twitterButtonPressed ()
	{
		if(twitterService == null)
			app.messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
		else
		{	
			removeSocialListeners();
			// Started by name, so renaming CaptureAndShareScreenOnTwitter means updating this
			// string.
			StartCoroutine("CaptureAndShareScreenOnTwitter");
		}	
	}
	
	private IEnumerator CaptureAndShareScreenOnTwitter()
	{
		showScreenShotView();
		
		yield return new WaitForEndOfFrame();

		// If a screenshot cannot be posted, a message is shown and the normal view returns at
		// once, with no post.
		if(twitterService.canPostScreenshotToTwitter())
		{
			string message = StringsStore.Get("rankTwitterMessage");
			
			twitterService.postScreenshotToTwitter(message, "http://www.officialsite.example/", name, "showNormalView");
		}
		else
		{
			App.Instance().messagePopup.show(StringsStore.Get("cannotPostScreenshot"));
			showNormalView();
		}
	}
	
	/// <summary>
	/// Share listeners were removed before the share began, so adding them here restores exactly
	/// one handler per button.
	/// </summary>
	private void showNormalView()
	{
		activeFacebookButton.gameObject.SetActive (true);
		activeTwitterButton.gameObject.SetActive (true);
		addSocialListeners();	
	}
	
	private void showScreenShotView()
	{
		activeFacebookButton.gameObject.SetActive (false);
		activeTwitterButton.gameObject.SetActive (false);
	}
	
	private void addSocialListeners()
	{
		if(activeFacebookButton != null)
			activeFacebookButton.OnClick		+= facebookButtonPressed;
			
		if(activeTwitterButton != null)
			activeTwitterButton.OnClick			+= twitterButtonPressed;
	}
	
	private void removeSocialListeners()
	{
		if(activeFacebookButton != null)
			activeFacebookButton.OnClick		-= facebookButtonPressed;
		
		if(activeTwitterButton != null)
			activeTwitterButton.OnClick			-= twitterButtonPressed;
	}
	
	private void setSocialButtons(tk2dUIItem fbButton, tk2dUIItem twButton)
	{
		removeSocialListeners();
		activeFacebookButton		= fbButton;
		activeTwitterButton			= twButton;
		addSocialListeners();
	}
	
	private void helpButtonClick()
	{
		isPopupShowing = true;
		blueHelpPopup = BlueHelpPopUp.create (StringsStore.Get("friendsHelpTitle"), StringsStore.Get("friendsHelpDescription"));
		((SignalBase)blueHelpPopup.popupDismissed).addOnce(delegate{ isPopupShowing = false; blueHelpPopup = null;} );
	}

	public override void handleBackButton()
	{
		// Back closes the help popup first, then a visible search popup, and only then leaves the
		// screen after tearing down any social controller.
		if(isPopupShowing)
			blueHelpPopup.hidePopup();
		else if(searchFriendPopup != null && searchFriendPopup.gameObject.active)
		{
			searchFriendPopup.hide();
		}
		else
		{
			removeSocialControllerHandler();
			
			app.popView();
		}	
	}
	
	/// <summary>
	/// Does nothing while a server fetch is pending. The local player is added and the layout
	/// changed only when at least one followed friend is stored.
	/// </summary>
	public void fetchFollowingListDB()
	{
		if(fetchingFriendsFromServerInProgress)
			return;
		
		if(following != null)
			following.Clear();
		
		following 					= app.storeManager.accountStore.loadFollowedPlayers();
		
		if(following != null && following.Count > 0)
		{
			updateViewForRankTable();
			addPlayerToFollowingList();
		}
		populateFollowedPlayers();
	}
	
	/// <summary>
	/// Moves the subtitle and login buttons into the ranking layout and shows the share and help
	/// buttons. The last line places Facebook at the Game Center slot (19.5, -0.1, -1), replacing
	/// the position set just above.
	/// </summary>
	private void updateViewForRankTable()
	{
		if(!buttonPositionsUpdated)
		{	
			buttonPositionsUpdated = true;
			
			addFriendsText.gameObject.transform.localPosition = new Vector3(16.67f, 4.03f, -0.2f);
			garteNoButton.gameObject.transform.localPosition = new Vector3(14, -0.1f, -1);
			gameCenterButton.gameObject.transform.localPosition = new Vector3(19.5f, -0.1f, -1);
			facebookButton.gameObject.transform.localPosition = new Vector3(14, -5.93f, -1);
			googlePlusButton.gameObject.transform.localPosition = new Vector3(19.5f, -5.93f, -1);
		
			facebookShareButton.gameObject.SetActive(true);
			twitterShareButton.gameObject.SetActive(true);
			helpButton.gameObject.SetActive(true);								
			
			facebookButton.gameObject.transform.localPosition = gameCenterButton.gameObject.transform.localPosition;
		}	
	}
	
	private void addPlayerToFollowingList()
	{
		if(following != null && following.Count > 0)
		{			
			// Current points come from results[0] and previous points from results[1]; a missing
			// entry leaves zero.
			List<TournamentResult> results = app.storeManager.progressStore.getPlayerCurrentTourStats();
			int points = 0;
			int previousPoints = 0;
			if(results != null && results.Count > 0)
			{
				points = results[0].cumlativePoints;
				if(results.Count > 1)
					previousPoints = results[1].cumlativePoints;
			}
			
			STFriend player = createPlayerFriendObject(points, previousPoints);
				
			bool inserted = false;
			
			// The player goes before the first friend with points less than or equal to their own,
			// so ties rank the player higher. For example, points [50, 30, 10] with player 30 give
			// [50, player, 30, 10].
			for(int i = 0; i < following.Count; i++)
			{
				STFriend friend = following[i];
				if(points >= friend.points)
				{
					following.Insert(i, player);
					inserted = true;
					break;
				}
			}
			
			// If every friend has more points, the player goes last.
			if(!inserted)
				following.Add(player);
			
			populatePreviousRanksHashTable();
		}	
	}
	
	private void populatePreviousRanksHashTable()
	{
		if(previousRanks == null)
			previousRanks = new Dictionary<string, int>();
		else
			previousRanks.Clear();		
		
		// OrderByDescending is stable, so ties keep list order. For example, previousPoints [40,
		// 70, 10] give ranks 2, 1 and 3. A playerId that appears twice makes Add throw.
		List<STFriend> list = following.OrderByDescending(friend => friend.previousPoints).ToList();
		
		for(int i=0; i<list.Count; i++)
		{
			STFriend friend = list[i];
			previousRanks.Add(friend.player.playerId, (i+1));
		}
	}
	
	private STFriend createPlayerFriendObject(int points, int previousPoints)
	{
		PlayerAccount playerAccount = app.storeManager.accountStore.playerAccount;
		
		STFriend friend = new STFriend();
		STPlayer player = new STPlayer();
		// populateMenuItems looks for "user" to find the local player's tile for scrolling.
		player.playerId = "user";
		player.firstName = playerAccount.firstName;
		player.lastName = playerAccount.lastName;
		// With no last name, the account's displayName is used instead of the joined first and
		// last names.
		if(player.lastName != null)
			player.displayName = string.Format("{0} {1}", player.firstName, player.lastName);
		else
			player.displayName = playerAccount.displayName;
		friend.player = player;
		friend.following = true;
		friend.points = points;
		friend.previousPoints = previousPoints;
		
		return friend;
	}
	
	private void populateFollowedPlayers()
	{
		if (following == null || following.Count == 0)
		{	
			scroller.SetActive(false);
		}
		else
		{
			scroller.SetActive(true);
			setMenuItems();
			setMenuData();
		}
	}
	
	/// <summary>
	/// Unsubscribes from the controller. Facebook, Game Center and Google Play then fetch friends
	/// and finish in onFriendsFollowed; other services just hide the wait indicator. A non-GarteNo
	/// login by a different player resets the followers timestamp and completes sign-in.
	/// </summary>
	public void postLoginhandler (SocialService selectedService, object obj)
	{
		if(socialController != null)
		{
	    	((SignalBase)socialController.onPostLogin).@remove(postLoginhandler);	
			((SignalBase)socialController.onStart).@remove(start);
			((SignalBase)socialController.onStop).@remove(stop);
		}
		
		this.selectedService = selectedService;
		
		if(selectedService.GetType() == typeof(FacebookService) || selectedService.GetType() == typeof(GameCenterService) || selectedService.GetType() == typeof(GooglePlayService))
		{
			((SignalBase)selectedService.onFriendsFollowed).@add(onFriendsFollowed);
			
			selectedService.fetchFriends();
		}
		else
		{
			app.hideServerWaitIndicator();	
		}
				
		if(selectedService.GetType() != typeof(GarteNoService) && obj.GetType() == typeof(STPlayer))
		{	
			STPlayer staticPlayer = obj as STPlayer;
			
			if(staticPlayer.playerId != app.storeManager.accountStore.retrievePlayer().playerId)
			{
				app.storeManager.garteNoService.resetFetchFollowersTimeStamp();
				app.signInCompletedSuccessfully(staticPlayer, staticPlayer.avatar == null);
				app.hideServerWaitIndicator();
			}
			else
				app.storeManager.accountStore.updatePlayerDisplayName(staticPlayer.displayName);
		}
	}

	
	/// <summary>
	/// The controller is reused if one exists; its onStart and onStop call this view's start and
	/// stop around the login.
	/// </summary>
	private void socialServiceButtonClick(SocialService selectedService)
	{
		
		if(socialController == null)
		{
			socialController = new SocialController();			
		}
		this.selectedService = selectedService;
		
		((SignalBase)socialController.onStart).@add(start);
		((SignalBase)socialController.onStop).@add(stop);
		((SignalBase)socialController.onPostLogin).@add(postLoginhandler);
				
		socialController.socialServiceButtonClick(selectedService, app);
	}
	
	/// <summary>
	/// When logged in, the search popup is created once, parented to this view and given the loaded
	/// portrait models before being shown.
	/// </summary>
	private void garteNoButtonClick()
	{
		if(!app.storeManager.garteNoService.isLoggedIn())
			socialServiceButtonClick(app.storeManager.garteNoService);
		else
		{
			if(searchFriendPopup == null)
			{
				searchFriendPopup = SearchFriendsPopup.create();
				((SignalBase)searchFriendPopup.hideCompleted).@add(searchFriendPopupHidden);
			
				searchFriendPopup.gameObject.transform.parent = gameObject.transform;
			}
			
			searchFriendPopup.SetPortraitModels(maleCharacterModel, femaleCharacterModel);
			searchFriendPopup.show();
		}
	}
	
	private void facebookButtonClick()
	{

		socialServiceButtonClick(app.storeManager.facebookService);
	}
	
	private void googlePlusButtonClick()
	{

		socialServiceButtonClick(app.storeManager.googlePlayService);
	}
	
	private void gameCenterButtonClick()
	{
		socialServiceButtonClick(app.storeManager.gameCenterService);
		// Only Game Center shows the wait indicator here; it is hidden in onFriendsFollowed or
		// postLoginhandler.
		app.showServerWaitIndicator();
	}
	
	/// <summary>
	/// Re-runs start to rewire buttons, detaches itself from the service, and fetches from the
	/// server again only if friends were followed.
	/// </summary>
	public void onFriendsFollowed(bool followed)
	{
		start();
		app.hideServerWaitIndicator();
		
		((SignalBase)this.selectedService.onFriendsFollowed).@remove(onFriendsFollowed);

		if(followed)
		{
			fetchFriendsFromServer();
		}
	}
	
	public override void dispose()
	{
		base.dispose();
		
		if(menu != null)
		{
			menu.dispose();
			menu = null;
		}
		
		if(_menuItems != null)
		{
			_menuItems.Clear();
			_menuItems = null;
		}
		
		((SignalBase)((SocialService)app.storeManager.garteNoService).onFriendsListReceived).@remove(friendsListReceivedFromServer);
			
		if(searchFriendPopup != null)
		{
			Destroy(searchFriendPopup.gameObject);
			searchFriendPopup = null;
		}
		
		// A pending GarteNo sign-in keeps its social controller alive past dispose.
		if(selectedService == null || (selectedService != null && selectedService.GetType() != typeof(GarteNoService)))
			removeSocialControllerHandler();
	}
	
	/// <summary>
	/// Detaches every handler this view may have added to the controller, then disposes it and
	/// clears selectedService.
	/// </summary>
	public void removeSocialControllerHandler()
	{
		if(socialController != null)
		{
			((SignalBase)socialController.onPostLogin).@remove(postLoginhandler);	
			((SignalBase)socialController.onPostLogin).@remove(postLoginhandlerForScreenshot);	
			((SignalBase)socialController.onStart).@remove(start);
			((SignalBase)socialController.onStart).@remove(showNormalView);
			((SignalBase)socialController.onStop).@remove(stop);
			
			socialController.dispose();
			socialController = null;
			selectedService = null;
		}
	}
	
	/// <summary>
	/// The flag is cleared before fetchFollowingListDB, because that method returns early while it
	/// is set.
	/// </summary>
	private void friendsListReceivedFromServer(List<STFriend> friends)
	{
		fetchingFriendsFromServerInProgress = false;
		((SignalBase)((SocialService)app.storeManager.garteNoService).onFriendsListReceived).@remove(friendsListReceivedFromServer);
		
		fetchFollowingListDB();
		app.hideAsyncActivityIndicator();
	}
		
	public List<RankTileData> menuItems
	{
		get { return _menuItems; }
		set { _menuItems = value; }
	}
	
	private void setMenuData()
	{
		menu.setData(menuItems.ToArray());
		
 		// Scrolls so the local player's tile sits a few rows down; for example, position 5 scrolls
 		// to index 2. Position 0 or out of range leaves the scroll unchanged.
 		if(position > 0 && position < menuItems.Count)
			menu.scrollToIndexInstantly(position - 3);
	}
	
	private void maleAndFemaleCharacterLoaded(CharacterModel[] character)
	{
		((SignalBase)CharacterModel.modelCreatedMultiple).@remove(maleAndFemaleCharacterLoaded);
		
		maleCharacterModel = character[0];
		maleCharacterModel.gameObject.SetActive(false);
		
		femaleCharacterModel = character[1];
		femaleCharacterModel.gameObject.SetActive(false);
		
		// The view counts as prepared only once both thumbnail models have arrived.
		prepared = true;
	}
	
	private void populateMenuItems()
	{
		if(_menuItems == null)
			_menuItems = new List<RankTileData>();
		
		_menuItems.Clear();

		for(int i=0; i< following.Count; i++)
		{
			RankTileData tile = null;
			// previousRanks is filled by addPlayerToFollowingList under the same non-empty
			// condition that leads here. A player with no stored rank gets the current rank, so no
			// change is shown.
			if(previousRanks.ContainsKey(following[i].player.playerId))
				tile = new RankTileData(following[i], i + 1, previousRanks[following[i].player.playerId]);
			else
				tile = new RankTileData(following[i], i+1, i + 1);
			// Position keeps its old value unless this is the "user" tile; for example, the local
			// player at i = 4 gives position 3.
			position = object.Equals(tile.id, "user") ? i - 1 : position;
			menuItems.Add(tile);
		}
	}
	
	public void setMenuItems()
	{
		populateMenuItems();
		
		// Rebuilding the list drops the search popup, since it is recreated on the next GarteNo
		// tap.
		if(searchFriendPopup != null)
		{
			Destroy(searchFriendPopup.gameObject);
			searchFriendPopup = null;
		}
	}
	
	public override void returnFromBackground ()
	{
		if(socialController != null)
			socialController.returnFromBackground();
	}
	
	private void searchFriendPopupHidden()
	{
		// Closing the search popup destroys it and reloads the list, since follows may have
		// changed.
		Destroy(searchFriendPopup.gameObject);
		searchFriendPopup = null;
		fetchFollowingListDB();
	}
}
