/*
 * Shows the player's tour ranking list, an optional season graph popup, help popups and
 * Facebook/Twitter screenshot sharing. prepare builds a centred scrolling list of RankTileData
 * from the tour ranks and scrolls it near the user's row. The pair
 * activeFacebookButton/activeTwitterButton holds the social buttons currently wired; it points at
 * the scene's buttons or, after the graph popup opens, at the popup's buttons. Sharing first
 * unhooks those buttons, hides them and the back button for one frame so they stay out of the
 * screenshot, then showNormalView restores everything and calls start again. Several flows call
 * start and stop repeatedly, so handlers are removed before being re-added.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RankingSceneController : ViewContainer
{
    [SerializeField]
    public GameObject rankTable;
    [SerializeField]
    public tk2dUIItem helpButton;

    [SerializeField]
    public tk2dUIItem twitterButton;

    [SerializeField]
    public tk2dUIItem facebookButton;

    private Server stickTennisScript;
    private STPlayerLocalizedRank playerLocalizedRank;
    private CenteredList _menu;
    private List<RankTileData> _menuItems;
    private GameObject scroller;
    private GraphPopup graphPopup;
    private BlueHelpPopUp blueHelpPopup;
	/// <summary>
	/// True while a help popup is open; handleBackButton closes the popup instead of leaving the
	/// screen.
	/// </summary>
	private bool isPopupShowing;
    private SocialController socialController;
    /// <summary>
    /// Tour results keyed by an int; setMenuItems builds one tile per entry.
    /// </summary>
    private Dictionary<int, object> tourRanks;
    /// <summary>
    /// Derived in setMenuItems as the user's key minus one; setMenuData scrolls relative to it.
    /// </summary>
    private int position;

    [SerializeField]
    public tk2dUIItem detailsButton;
    /// <summary>
    /// Set once the graph popup is opened; chooses the graph rather than rank share messages.
    /// </summary>
    private bool isGraphShowing;
    private FacebookService facebookService;
    private TwitterService twitterService;
	/// <summary>
	/// The social buttons currently wired; setSocialButtons swaps them between the scene's and the
	/// graph popup's.
	/// </summary>
	private tk2dUIItem activeFacebookButton;
    private	tk2dUIItem activeTwitterButton;

    public override void prepare()
    {
        base.prepare();

        // Looked up by name at runtime, replacing any serialized rankTable and helpButton
        // references.
        rankTable = GameObject.Find("RankTable");
        helpButton = GameObject.Find("HelpButton").GetComponent<tk2dUIItem>();

        scroller = GameObject.Find("RankTable/Scroller");
        twitterService = app.storeManager.twitterService;
        facebookService = app.storeManager.facebookService;
		activeFacebookButton = facebookButton;
		activeTwitterButton = twitterButton;

        _menu = new CenteredList(scroller);
        scroller.SetActive(false);

        detailsButton.OnClick += createGraphPopUp;

        tourRanks = app.storeManager.tourService.fetchTourRanks();

        // Without tour ranks the scroller stays hidden and no tiles are built.
        if (!RuntimeServices.EqualityOperator(tourRanks, null) && tourRanks.Count > 0)
        {
            scroller.SetActive(true);
            setMenuItems();
            this.setMenuData();

        }
    }

    public override void start()
    {
        base.start();
		// Unhooks the current social buttons and wires them again, so calling start repeatedly
		// leaves one handler per button.
		setSocialButtons (activeFacebookButton, activeTwitterButton);

        if (helpButton != null)
        {
            // Removing before adding keeps a single help handler even though start runs again
            // after every share.
            helpButton.OnClick -= helpButtonClick;
            helpButton.OnClick += helpButtonClick;
        }
    }

    public override void stop()
    {
        base.stop();
        if(facebookService!=null)  facebookService.onScreenshotPosted.remove(fbscreenshotPosted);
        helpButton.OnClick -= helpButtonClick;
        removeSocialListeners();

    }

    /// <summary>
    /// Wires the controller's start and stop signals to this view's start and stop, then unhooks
    /// the social buttons so further taps are ignored until the flow finishes and start runs again.
    /// </summary>
    public void facebookButtonPressed()
    {
        if(facebookService == null){app.messagePopup.show(StringsStore.Get("serviceNotSupportedError"));}
        else
        {
            if (socialController == null) socialController = new SocialController();
            socialController.onPostLogin.add(postLoginhandler);
            socialController.onStart.add(start);
            socialController.onStop.add(stop);
            socialController.socialServiceButtonClick(facebookService, app);
            removeSocialListeners();
        }
    }

    /// <summary>
    /// Runs after the social login. A different player ID means another account signed in: that
    /// player is signed in, and a player without an avatar starts the new player flow, which skips
    /// the screenshot. The same ID only updates the display name.
    /// </summary>
    private void postLoginhandler(SocialService selectedService, object obj)
    {

        if (socialController != null) {
            socialController.onStart.remove(start);
            socialController.onStop.remove(stop);
            socialController.onPostLogin.remove(postLoginhandler);
        }

        app.hideServerWaitIndicator();

        var newPlayerFlow = false;

        if (obj.GetType() == typeof(STPlayer))
        {
            var player = (STPlayer) obj;
            if (player.playerId != app.storeManager.accountStore.retrievePlayer().playerId)
            {

                newPlayerFlow = player.avatar == null;
                app.signInCompletedSuccessfully(player, newPlayerFlow);
            }
            else
            {
                app.storeManager.accountStore.updatePlayerDisplayName(player.displayName);
            }
        }

        if (!newPlayerFlow)
            StartCoroutine(CaptureAndShareScreenOnFacebook());
    }

    /// <summary>
    /// When the service cannot post a screenshot, start rewires the buttons and nothing is shared.
    /// </summary>
    private IEnumerator CaptureAndShareScreenOnFacebook()
    {
        app.destroyActivityIndicator();

        if (!facebookService.canPostScreenshotToFB())
        {
            start();
            yield break;
        }

        showScreenShotView();
        setBackButton(true);
        // Waiting for the end of the frame lets the hidden buttons disappear from the rendered
        // screen before the screenshot is taken.
        yield return new WaitForEndOfFrame();

        string message = null;
        if (isGraphShowing)
            message = StringsStore.Get("graphFacebookMessage");
        else
            message = StringsStore.Get("rankFacebookMessage");
        facebookService.onScreenshotPosted.add(fbscreenshotPosted);
        // Passes this object's name and the method name "showNormalView" to the service.
        facebookService.postScreenshotToFB(message,"http://www.garteno.com/",this.name,"showNormalView");
    }

    /// <summary>
    /// One-shot handler; error and cancellation are ignored and the screen is restored in every
    /// case.
    /// </summary>
    private void fbscreenshotPosted(string error, bool cancelled)
    {
        facebookService.onScreenshotPosted.remove(fbscreenshotPosted);
        showNormalView();
    }

    public void twitterButtonPressed()
    {
        if(twitterService == null)
        {
			app.messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
			start();
		}
        else
        {
            removeSocialListeners();
            // The coroutine is started by its name.
            StartCoroutine("CaptureAndShareScreenOnTwitter");
			Debug.Log("twitterButtonPressed");
        }
	}

    private IEnumerator CaptureAndShareScreenOnTwitter()
    {
        showScreenShotView();
        setBackButton(true);
        yield return new WaitForEndOfFrame();
        if (twitterService.canPostScreenshotToTwitter())
        {
            string message = null;
            if (isGraphShowing)
                message = StringsStore.Get("graphTwitterMessage");
            else
                message = StringsStore.Get("rankTwitterMessage");
            twitterService.postScreenshotToTwitter(message, "http://www.garteno.com/", this.gameObject.name, "showNormalView");

        }
        else
        {
            App.Instance().messagePopup.show (StringsStore.Get ("cannotPostScreenshot"));
            showNormalView();
        }
    }

    /// <summary>
    /// Undoes showScreenShotView and the hidden back button. start then calls setSocialButtons,
    /// which removes the handlers added here before adding them again, so each button ends with one
    /// handler.
    /// </summary>
    private void showNormalView()
    {
		activeFacebookButton.gameObject.SetActive (true);
		activeTwitterButton.gameObject.SetActive (true);
        addSocialListeners();
        setBackButton(false);
        start();
    }

    private void showScreenShotView()
    {
		activeFacebookButton.gameObject.SetActive (false);
		activeTwitterButton.gameObject.SetActive (false);
    }

    private void addSocialListeners()
    {
		if (activeFacebookButton != null)
						activeFacebookButton.OnClick += facebookButtonPressed;
		if (activeTwitterButton != null)
						activeTwitterButton.OnClick += twitterButtonPressed;
    }

    private void removeSocialListeners()
    {
		if (activeFacebookButton != null)
			activeFacebookButton.OnClick -= facebookButtonPressed;
		if (activeTwitterButton != null)
			activeTwitterButton.OnClick -= twitterButtonPressed;
    }

    /// <summary>
    /// Passing true hides the back button, false shows it.
    /// </summary>
    private void setBackButton(bool isHide)
    {
        backButton.gameObject.SetActive(!isHide);
    }

    public override void handleBackButton()
    {
		if (isPopupShowing)
			blueHelpPopup.hidePopup ();
		else
			app.popToMainMenu ();
    }

    /// <summary>
    /// Subscribes before requesting; onFriendsListFetched unsubscribes itself, so each request is
    /// answered once.
    /// </summary>
    public void fetchFriendList()
    {
        app.storeManager.rankingService.onFriendsListFetched.add(onFriendsListFetched);
        app.storeManager.rankingService.fetchFriendList();
    }

    /// <summary>
    /// A null result falls back to the locally stored ranking; the async indicator is hidden on
    /// either path.
    /// </summary>
    public void onFriendsListFetched(STPlayerLocalizedRank playerRank)
    {
        app.storeManager.rankingService.onFriendsListFetched.remove(onFriendsListFetched);
        if(! RuntimeServices.EqualityOperator(playerRank, null))
        {
            playerLocalizedRank = playerRank;

            this.populatePlayerRanks(playerLocalizedRank.world.players, playerLocalizedRank.world.week);
        }
        else
        {
            this.fetchFriendListDB();
        }

        app.hideAsyncActivityIndicator();
    }

    public void fetchFriendListDB()
    {

        playerLocalizedRank = app.storeManager.playerLocalizedRankStore.retrievePlayerRanking();
        this.populatePlayerRanks(playerLocalizedRank.world.players, playerLocalizedRank.world.week);
    }

    /// <summary>
    /// The players array only decides whether the scroller is shown; the tiles are rebuilt from
    /// tourRanks.
    /// </summary>
    private void populatePlayerRanks(UnityScript.Lang.Array players, int week)
    {
        if(RuntimeServices.EqualityOperator(players, null) || players.Count == 0 )
        {
            scroller.SetActive(false);
        }
        else
        {
            scroller.SetActive(true);
            setMenuItems();
            this.setMenuData();
        }

    }
    /// <summary>
    /// Hides the rank table and builds the graph popup on first use from the last two seasons'
    /// stats; later calls only show it again. The scene's social buttons are hidden and the popup's
    /// buttons become the active ones.
    /// </summary>
    private void createGraphPopUp()
    {
        rankTable.gameObject.SetActive(false);
        if(graphPopup == null)
        {
            graphPopup = GraphPopup.create(true,app.storeManager.progressStore.getPlayerLastTwoSeasonsStats(),app.storeManager.tourService.getCurrentSeasonId ());
			graphPopup.helpButtonPressed.add(helpButtonClick2);
        }
        else
            graphPopup.show();
        showScreenShotView();
        setSocialButtons(graphPopup.facebookButton,graphPopup.twitterButton);
        isGraphShowing = true;
    }

    private void setSocialButtons(tk2dUIItem facebookButton,tk2dUIItem twitterButton)
    {
        removeSocialListeners();
		activeFacebookButton = facebookButton;
		activeTwitterButton = twitterButton;
        addSocialListeners();
    }

    public override void dispose()
    {
        base.dispose();
        if (_menu != null)
        {
            _menu.dispose();
            _menu = null;
        }
        if (_menuItems != null)
        {
            _menuItems.Clear();
            _menuItems = null;
        }

        if (socialController != null) {
            socialController.onPostLogin.remove(postLoginhandler);
            socialController.onStart.remove(start);
            socialController.onStop.remove (stop);
            socialController.dispose ();
            socialController = null;
        }
    }

    public List<RankTileData> menuItems{
        get
        {
            return _menuItems;
        }
        set{
            _menuItems = value;
        }
    }

    private void setMenuData()
    {
        // Scrolls only when position falls inside the list, three rows above the user: a user key
        // of 10 gives position 9, so index 6 is scrolled to. Position 0 means no scroll.
        _menu.setData(((RankTileData[])menuItems.ToArray()));
		if (position > 0 && position < menuItems.Count)
						_menu.autoScrollToIndex (position - 3);
		
    }

    public void setMenuItems()
    {
        if (_menuItems == null) _menuItems = new List<RankTileData>();
        _menuItems.Clear();
		foreach (int key in tourRanks.Keys) {
			RankTileData tileData = new RankTileData (tourRanks[key] as List<TournamentResult>, key);
			// Only a tile whose id equals "user" sets position; otherwise the previous value is
			// kept.
			position =  RuntimeServices.EqualityOperator(tileData.id,"user") ? key -1 : position;
			_menuItems.Add (tileData);
		}
    }

    public override void returnFromBackground()
    {
        if (socialController != null) socialController.returnFromBackground();
    }

    private void helpButtonClick()
    {
        helpButtonClick2("pointsPopupTitle", "pointsPopupMessage");
    }

	/// <summary>
	/// Shared by the help button and the graph popup's help signal, each supplying its own title
	/// and message keys; the dismissal callback runs once and clears both the flag and the popup
	/// reference.
	/// </summary>
	private void helpButtonClick2(string title,string description)
	{
		isPopupShowing = true;
		blueHelpPopup = BlueHelpPopUp.create(StringsStore.Get(title),StringsStore.Get(description));
		blueHelpPopup.popupDismissed.addOnce(() =>
		                                     {
			isPopupShowing = false;
			blueHelpPopup = null;
		});
	}
}
