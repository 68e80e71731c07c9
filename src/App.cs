/*
 * Acts as the single persistent controller of a Unity game. It builds a StoreManager of data
 * stores and services, decides which scene follows the splash screen, and moves between scenes
 * through a name-based view stack with fade transitions. A scene change passes coroutines to a
 * transition object: the old view's controller is stopped, the new scene is loaded, the code waits
 * until the new controller reports prepared, and then enables it. Around that flow it handles
 * push-notification routing, interstitial ad requests with timeouts, rating prompts, sign-in and
 * sign-out with data flushing, and automatic platform logins. Most of this state is kept in shared
 * fields, such as the current and previous view names, the computed post-splash view and the
 * pending auto-login flags. storeManager is only assigned in init, so init must run before any
 * method that uses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class App : MonoBehaviour
{
    /// <summary>
    /// Created in init. Many methods dereference it without a null check, while dispose and
    /// OnDestroy set it back to null.
    /// </summary>
    [NonSerialized]
    public StoreManager storeManager;
    /// <summary>
    /// Name of the view shown before the current one. showViewGeneric and showViewUnderSplash
    /// update it, setOldView can overwrite it, and the begin/update coroutines read it to stop and
    /// dispose the outgoing view.
    /// </summary>
    private string oldView;
    private Splash splash;
    private FullScreenLog logger;
    /// <summary>
    /// Scene name of the current view. Its controller object is found by appending "Controller" to
    /// this name.
    /// </summary>
    private string view;
    /// <summary>
    /// Hashtable with a "view" key (scene name) and a "data" key. getPostSplashView or the
    /// push-notification handlers fill it; loadLevelUnderSplash and closeSplash read it.
    /// </summary>
    private Hashtable postSplashView;
    private MessagePopup _messagePopup;
    private BlackFadeTransition menuTransition;
    private FadeUnderTransition underTransition;
    public ActivityIndicator autoLoginIndicator;
    public ActivityIndicator activityIndicator;
    public AsyncActivityIndicator asyncActivityIndicator;
    /// <summary>
    /// Dispatched by showViewComplete, but only when the finished transition was a side-menu
    /// transition.
    /// </summary>
    public Signal0 isViewLoaded = new Signal0();
    public bool isMatchResumed;
    /// <summary>
    /// Holds the raw notification payload for a few payload types. It is cleared before each
    /// notification is handled, and loadSplashView2 clears it again when the computed post-splash
    /// view is not MainMenu.
    /// </summary>
    public string postSplashViewSetByPushNotificationHandler;
    public bool isSoomlaProfileInitialised;
    private Signal2 netAvailable;
    private STPlayer siginInAsPlayer;
    /// <summary>
    /// Stack of view names with optional per-view data. It mirrors navigation so that popView and
    /// getPostSignInView can find earlier views.
    /// </summary>
    private ViewStack viewStack = new ViewStack();
    private MenuBannerAd menuBannerAd;
    private bool showMenuBannerAdTested;

    private string[] viewsWithAds = new string[] { "MainMenu", "ClubMenu", "PracticeMenu", "TourMenu", "ChangeAppearanceScene", "TrophyCabinet", "ClothesMenu", "RacquetsMenu", "ShoesMenu" };

    private InterstitialAdView interstitialAdView;

    private bool isTherePushNotification;

    /// <summary>
    /// Cached result of the notification manager. Only element 0 is ever handled, and closeSplash
    /// sets it back to null so the next check queries the manager again.
    /// </summary>
    private System.Collections.Generic.List<string> pushNotificationData;

    /// <summary>
    /// Set by returnFromBackground. It stays false while the Splash scene is loaded, so
    /// preparePostSplash2 then lets a notification switch the view.
    /// </summary>
    private bool hasReturnedFromBackground;

    /// <summary>
    /// True while the forced-logout popup raised by a decryption failure is open. preparePostSplash
    /// does nothing while it is set.
    /// </summary>
    private bool isEncryptionFailed;
    public NetAvailabiltyService netAvailabiltyService;
    /// <summary>
    /// True while an automatic login for the stored "gcLoginId" is pending. The check method
    /// returns early while it is set. onGCLogin and removeAutoLoginConflictHandlers clear it.
    /// </summary>
    private bool gameCenterAutoLoginRequired;
    /// <summary>
    /// Same as the flag above, for the stored "gpgLoginId" and the googlePlayService login.
    /// </summary>
    private bool googlePlusAutoLoginRequired;
    /// <summary>
    /// Callback to run once the auto-login sequence ends: successfully, with no stored login, or
    /// because the device is offline.
    /// </summary>
    private ICallable autoLoginCallback;
    /// <summary>
    /// Set by endMatch and consumed by the next startView. The prompt appears there only if the
    /// network is available.
    /// </summary>
    private bool showRatingPrompt;
    private bool isGameCenterAutoLoginConflict;
    private OkContinue autoLoginConflictPopup;

    /// <summary>
    /// Initialised from the static availability flag when the component is constructed.
    /// checkIfOfflineAutoLoginRequired updates it on each reachability result.
    /// </summary>
    private bool isOffline = !NetAvailabiltyService.isAvailable;

    public virtual Signal1 onlogoutStatusUpdate
    {
        get { return _logoutStatus; }
    }

    /// <summary>
    /// Carries a bool: true after a completed sign-out, false when sign-out fails because the
    /// network is down or the data did not sync.
    /// </summary>
    internal readonly Signal1 _logoutStatus = new Signal1(typeof(bool));

    private bool redirectToMainMenu;
    private bool showRatingPromptOnTourMenu;

    public virtual Signal0 onInterstitialRequestCompleted
    {
        get { return _interstitialRequestCompleted; }
    }

    /// <summary>
    /// Handle of the timeout coroutine started by blockingRequestInterstitialForMatch. It is kept
    /// so a completed ad load can stop the timeout early.
    /// </summary>
    private Coroutine _requestInterstitialCR;
    /// <summary>
    /// True while a blocking interstitial request waits. Whichever of the status callback or the
    /// timeout runs first clears it, so only one of them dispatches completion.
    /// </summary>
    private bool crInProgress;
    private readonly Signal0 _interstitialRequestCompleted = new Signal0();

    public bool processRewardVideoCoachInteraction;

    public enum SupportedLanguage
    {
        English,
        French,
        Spanish,
        BrazilianPortuguese,
        German,
        Italian
    }

    public virtual int appLanguageIndex
    {
        get { return _appLanguageIndex; }
    }

    /// <summary>
    /// Index into AppConfig.availableLanguages. updateAppLanguage falls back to 0 when the index is
    /// out of range.
    /// </summary>
    public int _appLanguageIndex;

    /// <summary>
    /// Order matters here. The account store read by updateServerURLs exists only after
    /// storeManager.init, and offline data sync starts right after the first reachability check is
    /// requested.
    /// </summary>
    public virtual void init()
    {
        // Instance methods are subscribed to static events. OnDestroy unsubscribes them so a
        // destroyed App is not called back.
        EncryptionHelper.DecryptionFailed += onDecryptionFailed;
        EncryptionHelper.PlayerIdChanged += updateDBWithPlayerId;
        storeManager = new StoreManager();
        storeManager.init(this);

        updateServerURLs();

        netAvailabiltyService = new NetAvailabiltyService();
        netAvailabiltyService.checkIsNetworkReachable();
        storeManager.offlineSyncService.syncAllData();

        isSoomlaProfileInitialised = false;

        MoPub.reportApplicationOpen("YOUR_STORE_APP_ID");
    }

    /// <summary>
    /// Moves locally encrypted data from the old player id to the new one. The old id is read
    /// before SetPlayerId changes it. Old purchases are removed before the switch; purchases,
    /// energy drinks and tour records are written again after it, so they are stored under the new
    /// id. The old id is then used to rebuild the tour draw tree and to delete the old account
    /// record.
    /// </summary>
    private void updateDBWithPlayerId(string newPlayerId)
    {
        var oldPlayerId = EncryptionHelper.getPlayerId();
        PurchaseStoreEncryptedDb purchaseStoreEncryptedDb = null;
        purchaseStoreEncryptedDb = (PurchaseStoreEncryptedDb) storeManager.purchaseStore.getPurchaseStore();
        purchaseStoreEncryptedDb.removeOldPurchases();
        EncryptionHelper.SetPlayerId(newPlayerId);
        purchaseStoreEncryptedDb.storePurchases();
        purchaseStoreEncryptedDb.reEncryptEnergyDrink();
        purchaseStoreEncryptedDb.reEncryptTourRecord();
        storeManager.tourService.reConstructDrawTree(oldPlayerId, newPlayerId);
        storeManager.accountStore.deletePlayerWithPlayerId(oldPlayerId);
    }

    /// <summary>
    /// Unsubscribes itself while the forced-logout popup is open, so repeated decryption failures
    /// do not stack more popups. Pressing OK destroys the popup, resubscribes and then runs
    /// forceLogout.
    /// </summary>
    private void onDecryptionFailed()
    {
        isEncryptionFailed = true;
        EncryptionHelper.DecryptionFailed -= onDecryptionFailed;
        ForceLogoutPopup popup = ForceLogoutPopup.create();
        popup.okButton.OnUp += delegate()
        {
            Destroy(popup);
            isEncryptionFailed = false;
            EncryptionHelper.DecryptionFailed += onDecryptionFailed;
            forceLogout();
        };
    }

    /// <summary>
    /// Routes a notification payload. A null or empty payload, or any unknown one, shows MainMenu.
    /// "dailyChallengeInfo", "drawScreen" and "friendRank" also store the payload in
    /// postSplashViewSetByPushNotificationHandler before showing MainMenu.
    /// </summary>
    private void handlePushNotification(string data, bool shouldSwitchView)
    {
        if (string.IsNullOrEmpty(data))
        {
            showMainMenuFromPushNotification();
            return;
        }

        switch (data)
        {
            case "mainMenu":
            {
                // When tour mode is enabled and the training level is above 3, the stored
                // tour-events fetch time stamp is set to 0. MainMenu is then shown only if the
                // caller allows a view switch. Otherwise MainMenu is shown unconditionally.
                if (storeManager.minVersionStore.isTourModeEnabled && (int) storeManager.progressStore.getCurrentTrainingLevel() > 3)
                {
                    storeManager.settingsStore.store("tourEventsFetchTimeStamp", 0d);
                    if (shouldSwitchView)
                        showMainMenuFromPushNotification();
                }
                else
                    showMainMenuFromPushNotification();
                break;
            }
            case "dailyChallengeInfo":
            {
                postSplashViewSetByPushNotificationHandler = data;
                showMainMenuFromPushNotification();
                break;
            }
            case "drawScreen":
            {
                postSplashViewSetByPushNotificationHandler = data;
                showMainMenuFromPushNotification();
                break;
            }
            case "friendRank":
            {
                postSplashViewSetByPushNotificationHandler = data;
                showMainMenuFromPushNotification();
                break;
            }
            default:
            {
                showMainMenuFromPushNotification();
                break;
            }
        }
    }

    /// <summary>
    /// Queries the manager only when no data is cached, so repeated calls before closeSplash reuse
    /// the same notification list.
    /// </summary>
    public virtual void checkForPushNotification()
    {
        log("checkForPushNotification()");
        if (pushNotificationData == null)
            pushNotificationData = storeManager.pushNotificationManager.getNotifications();

        if (pushNotificationData != null)
            isTherePushNotification = true;
        else
            isTherePushNotification = false;
    }

    /// <summary>
    /// For example, view "MainMenu" looks up the object "MainMenuController". It returns null if no
    /// such object exists in the loaded scene. The conditional uses Unity's implicit bool test on
    /// the object.
    /// </summary>
    public virtual ViewContainer getViewContainer(string viewName)
    {
        var viewControllerName = viewName + "Controller";

        var viewControllerObject = GameObject.Find(viewControllerName);

        return viewControllerObject ? viewControllerObject.GetComponent<ViewContainer>() : null;
    }

    /// <summary>
    /// Releases the account, localized-rank and events stores when their references are non-null.
    /// The current view is then paused: game views and tutorial views through pauseGame, any other
    /// view through its own enterBackground.
    /// </summary>
    public virtual void enterBackground()
    {
        if (!RuntimeServices.EqualityOperator(storeManager, null))
        {
            if (!RuntimeServices.EqualityOperator(storeManager.accountStore, null))
                storeManager.accountStore.dispose();

            if (!RuntimeServices.EqualityOperator(storeManager.playerLocalizedRankStore, null))
                storeManager.playerLocalizedRankStore.dispose();

            if (!RuntimeServices.EqualityOperator(storeManager.eventsStore, null))
                storeManager.eventsStore.dispose();
        }

        var currentView = getViewContainer(view);

        if (currentView != null)
        {
            var gameView = currentView as GameViewBase;

            if (gameView != null)
            {
                gameView.pauseGame();
            }
            else
            {
                var tutorialView = currentView as TutorialView;

                if (tutorialView != null)
                {
                    tutorialView.pauseGame();
                }
                else
                {
                    currentView.enterBackground();
                }
            }
        }
    }

    /// <summary>
    /// addOnce attaches the callback for a single availability result, and the reachability check
    /// that produces it is then started.
    /// </summary>
    public virtual void checkInternetAvailability(ICallable externalCallback)
    {
        NetAvailabiltyService.netAvailable.addOnce(externalCallback);
        netAvailabiltyService.checkIsNetworkReachable();
    }

    /// <summary>
    /// Points server requests at the signed-in player's id. Nothing changes when no player is
    /// logged in.
    /// </summary>
    private void updateServerURLs()
    {
        var player = storeManager.accountStore.isLoggedIn();

        if (player != null)
            Server.updatePlayerId(player.playerId);
    }

    /// <summary>
    /// Returning while the Splash scene is loaded counts as a fresh start, and nothing else runs.
    /// Otherwise promos are downloaded if due, the current view is resumed, and the auto-login
    /// check and a reachability check are started again.
    /// </summary>
    public virtual void returnFromBackground()
    {
        if(Application.loadedLevelName=="Splash")
            hasReturnedFromBackground=false;
        else
            hasReturnedFromBackground=true;
        
        if (hasReturnedFromBackground)
        {
            if ((storeManager != null) && (storeManager.promoStore != null))
                storeManager.promoStore.downloadPromosIfDue();

            var currentView = getViewContainer(view);
            if (currentView != null)
            {
                var gameView = currentView as GameViewBase;

                if (gameView != null)
                {
                    gameView.resumeGame();
                }
                else
                {
                    var tutorialView = currentView as TutorialView;

                    if (tutorialView != null)
                    {
                        tutorialView.resumeGame();
                    }
                    else
                    {
                        currentView.returnFromBackground();
                    }
                }
            }

            if (netAvailabiltyService != null)
            {
                // Passing null means nothing is called back once the auto-login sequence ends.
                checkGameCenterAutoLogin(null);
                netAvailabiltyService.checkIsNetworkReachable();
            }
        }
    }

    /// <summary>
    /// Clears the listeners on the netAvailable field and drops it. dispose calls this.
    /// </summary>
    private void removeNetListener()
    {
        if (!RuntimeServices.EqualityOperator(netAvailable, null))
        {
            netAvailable.removeAll();
            netAvailable = null;
        }
    }
    
    public virtual ViewContainer currentView
    {
        get { return getViewContainer(view); }
    }

    /// <summary>
    /// Records the given view as the previous one both in the stack and in oldView. The next
    /// transition then stops and disposes that view's controller.
    /// </summary>
    public virtual void setOldView(string view, object data)
    {
        viewStack.setPreviousView(view, data);
        oldView = view;
    }

    public virtual string getEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public virtual void openFeedbackEmailUI()
    {
        var email = "feedback@gamestudio.example";
        var subject = getEscapeURL("Stick Tennis Tour Feedback");
        var body = getEscapeURL("Feedback ...");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public virtual void exitApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// Pushes the ad scene on top of the stack. endInterstitialAd later pops it.
    /// </summary>
    void showInterstitial()
    {
        Debug.Log("Push I View");
        pushView("InterstitialAdView");
    }

    public virtual void showMenuBannerAd()
    {
        setMenuBannerAdVisibility();
    }

    private void setMenuBannerAdVisibility()
    {
    }

    /// <summary>
    /// After a purchase, a loaded interstitial is destroyed unless it was prepared as the
    /// post-purchase kind.
    /// </summary>
    public virtual void purchaseStateChanged(bool purchaseMade)
    {
        if (purchaseMade && interstitialAdView)
        {
            if (!interstitialAdView.isPostPurchaseId)
            {
                killInterstitialAd();
            }
        }
    }

    /// <summary>
    /// When the MainMenu scene is loaded, the stack is reduced to a single MainMenu entry, so later
    /// pops cannot return to earlier views.
    /// </summary>
    public virtual void resetViewStackOnMainMenu()
    {
        if(Application.loadedLevelName=="MainMenu")
        {
            viewStack.clear();
            viewStack.pushView("MainMenu", null);
        }
    }

    public virtual void pushView(string newView)
    {
        pushView(newView, null);
    }

    /// <summary>
    /// The stack is updated before the transition starts, so code running in the new scene already
    /// sees viewData as the current view data.
    /// </summary>
    public virtual void pushView(string newView, object viewData)
    {
        viewStack.pushView(newView, viewData);
        showViewGeneric(newView);
    }

    /// <summary>
    /// Pops the current entry and transitions to whatever view is now on top.
    /// </summary>
    public virtual void popView()
    {
        viewStack.popView();
        showViewGeneric(viewStack.currentView);
    }

    public virtual void popToMainMenu()
    {
        popToRoot("MainMenu");
    }

    /// <summary>
    /// Empties the stack down to its root, then replaces that root entry with newView, so the stack
    /// ends with newView as its only entry.
    /// </summary>
    private void popToRoot(string newView, object viewData)
    {
        viewStack.popToRoot();
        replaceView(newView, viewData);
    }

    private void popToRoot(string newView)
    {
        popToRoot(newView, null);
    }

    /// <summary>
    /// Pops entries down to oldView and transitions to it. What happens if oldView is not on the
    /// stack depends on ViewStack.
    /// </summary>
    public virtual void popToView(string oldView)
    {
        viewStack.popToView(oldView);
        showViewGeneric(oldView);
    }

    public virtual void replaceView(string newView)
    {
        replaceView(newView, null);
    }

    /// <summary>
    /// Swaps the top entry instead of pushing one, so a later popView skips the replaced view.
    /// </summary>
    public virtual void replaceView(string newView, object viewData)
    {
        viewStack.replaceView(newView, viewData);
        showViewGeneric(newView);
    }

    /// <summary>
    /// Plays the menu sound when TourMenu is entered, unless audio is already playing.
    /// </summary>
    private void playSoundAfterTour(string viewName)
    {
        if (viewName.Equals("TourMenu") && !AudioManager.Instance().isPlaying())
            AudioManager.Instance().playSound("menu-sound");
    }

    /// <summary>
    /// Starts a fade transition to newView. The BlackFadeTransition singleton is fetched once and
    /// reused.
    /// </summary>
    private void showViewGeneric(string newView)
    {
        if (menuTransition == null)
            menuTransition = BlackFadeTransition.Instance();

        // The three IEnumerators are created before view and oldView change below. C# iterator
        // bodies only run when the transition advances them, so they read the updated field
        // values.
        menuTransition.begin = showViewBegin();
        menuTransition.midPoint = showViewUpdate();
        menuTransition.complete = showViewComplete();

        // oldView changes only when the view name changes. Re-showing the same view therefore
        // keeps the earlier previous view.
        if (newView != view)
            oldView = view;
        view = newView;

        menuTransition.transit(oldView, newView);

        // Called after every view switch. It runs as soon as the transition starts, not when it
        // finishes.
        storeManager.offlineSyncService.init(this);
    }

    /// <summary>
    /// First transition phase: disables the outgoing controller so it stops running during the
    /// fade.
    /// </summary>
    private IEnumerator showViewBegin()
    {
        stopView(oldView);

        yield return null;
    }

    /// <summary>
    /// Midpoint, run while the screen is covered. The old container is disposed, the image and
    /// string caches are cleared, memory is collected and the next scene is loaded. The coroutine
    /// then finishes only when the new scene's controller exists and reports prepared, so the
    /// complete phase never enables an unprepared view.
    /// </summary>
    private IEnumerator showViewUpdate()
    {
        var viewContainer = getViewContainer(oldView);

        if (viewContainer != null)
            viewContainer.dispose();

        ImageDownloader.clearCache();
        StringsStore.clearCache();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Uses the view field. It holds newView by the time this coroutine runs.
        Application.LoadLevel(view);

        yield return null;

        ViewContainer newViewContainer;

        while ((newViewContainer = getViewContainer(view)) == null || !newViewContainer.prepared)
            yield return null;
    }

    /// <summary>
    /// Final phase: enables the new controller through startView.
    /// </summary>
    private IEnumerator showViewComplete()
    {
        startView(view);
        if (BlackFadeTransition.isSideMenuTransition)
        {
            isViewLoaded.dispatch();
        }
        yield return null;
    }

    /// <summary>
    /// Disables, without destroying, the controller of the named view if it is present in the
    /// scene.
    /// </summary>
    private void stopView(string viewName)
    {
        var viewControllerName = viewName + "Controller";
        var viewControllerObject = GameObject.Find(viewControllerName);

        if (viewControllerObject)
            viewControllerObject.GetComponent<ViewContainer>().enabled = false;
    }

    /// <summary>
    /// On each view start, a pending rating prompt takes priority when the network is available and
    /// is shown once. Otherwise the banner visibility routine runs. The named view's controller is
    /// then enabled.
    /// </summary>
    private void startView(string viewName)
    {
        if (showRatingPrompt && NetAvailabiltyService.isAvailable)
        {
            RatingMessagePopup.create(this);
            showRatingPrompt = false;
        }
        else
        {
            setMenuBannerAdVisibility();
        }

        var viewControllerName = viewName + "Controller";
        var viewControllerObject = GameObject.Find(viewControllerName);

        if (viewControllerObject)
            viewControllerObject.GetComponent<ViewContainer>().enabled = true;
    }

    /// <summary>
    /// Expects a Splash component in the loaded scene. splash must be set before startupComplete,
    /// closeSplash or the push-notification handlers use it.
    /// </summary>
    public virtual void showSplash()
    {
        splash = FindObjectOfType<Splash>();

        view = "Splash";

        splash.enabled = true;
    }

    /// <summary>
    /// Disposes the store manager and drops it, then clears the transition, the net listener and
    /// all listeners of both public signals.
    /// </summary>
    public virtual void dispose()
    {
        storeManager.dispose();
        storeManager = null;

        menuTransition = null;
        removeNetListener();

        onlogoutStatusUpdate.removeAll();
       
        if(_interstitialRequestCompleted!=null)
            _interstitialRequestCompleted.removeAll();
    }

    public virtual void startupComplete()
    {
        splash.appStarted();
    }

    /// <summary>
    /// Decides where to go after a sign-in. A player without an avatar goes to TourSelectionMenu.
    /// Otherwise the top entry is popped, and if the entry below is "Login" it is popped too and
    /// MainMenu is chosen. If it is "AnonymousLogin", it is popped and the entry beneath is chosen.
    /// Any other entry is chosen as is. Any exception, such as the cast failing, falls back to
    /// MainMenu.
    /// </summary>
    public virtual string getPostSignInView()
    {
        string postSignInView = null;
        var player = storeManager.accountStore.isLoggedIn();
        try
        {
            if (RuntimeServices.EqualityOperator(((STPlayer)player).avatar, null))
            {
                postSignInView = "TourSelectionMenu";
            }
            else
            {
                //Remove tutorial
                viewStack.popView();

                // Example: a stack of MainMenu, AnonymousLogin, Tutorial pops Tutorial, then
                // AnonymousLogin, and returns MainMenu.
                var orgView = viewStack.currentView;

                //Remove login
                if (orgView == "Login")
                {
                    viewStack.popView();
                    postSignInView = "MainMenu";
                }
                else if (orgView == "AnonymousLogin")
                {
                    viewStack.popView();
                    postSignInView = viewStack.currentView;
                }
                else
                {
                    postSignInView = viewStack.currentView;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            postSignInView = "MainMenu";
        }

        return postSignInView;
    }

    /// <summary>
    /// Computes the first view after the splash or after sign-in, as a Hashtable with "view" and
    /// "data" keys. A signed-out user returns early with TourSelectionMenu, skipping version
    /// handling, match restore and compensation. Signed-in users are sent, in order of priority, to
    /// tour selection or change-tour (no avatar), name change, appearance change, a restored match,
    /// or MainMenu. Any exception clears stored matches and selects MainMenu.
    /// </summary>
    private Hashtable getPostSplashView()
    {
        var viewDetails = new Hashtable();
        viewDetails["view"] = string.Empty;
        viewDetails["data"] = null;

        RestoredMatchData matchToRestore = null;
        // Runs on every call. Both splash loading and signInCompletedSuccessfully reach this line.
        storeManager.purchaseStore.purchaseStateChanged.add(new MethodCallable(new Action<bool>(purchaseStateChanged)));
        try
        {
            var player = storeManager.accountStore.isLoggedIn();

            if (RuntimeServices.EqualityOperator(player, null))
            {
                viewDetails["view"] = "TourSelectionMenu";
                return viewDetails;
            }

            // Any stored build version other than the literal compared here, including no stored
            // value, triggers a build-version update.
            if(storeManager.settingsStore.retrieveString("userBuildVersion")!= "2.0.1")
                storeManager.buildVersionService.updateBuildVersion();

            if (!string.IsNullOrEmpty(player.playerId))
                FlurryManager.setUserID(player.playerId);

            if(!RuntimeServices.EqualityOperator(((STPlayer)player).avatar, null))
            {
                // The unlock flag is cleared only when it is 1, no reset is in progress and the
                // installed version matches the literal. Otherwise a flag still at 1 unlocks the
                // first seven training levels below.
                if((storeManager.settingsStore.retrieve("unlockInitial7TrainingLevel")==1) && (storeManager.settingsStore.retrieve("resetInProgress") ==0) && (storeManager.settingsStore.retrieveString("installedVersion")=="2.0.1"))
                    storeManager.settingsStore.store("unlockInitial7TrainingLevel", 0);

                if(storeManager.settingsStore.retrieve("unlockInitial7TrainingLevel")==1)
                    storeManager.trainingService.unlockInitialSevenTrainingLevels();

                storeManager.trainingService.enhancePlayerAttributes();
            }

            // The avatar check is repeated because the branch above only adjusts training data.
            // Here the target view is picked, and a pending tour reset sends the player to
            // ChangeTourMenu instead of TourSelectionMenu.
            if (RuntimeServices.EqualityOperator(((STPlayer)player).avatar, null))
            {
                viewDetails["view"] = (storeManager.settingsStore.retrieve("resetInProgress") != 0)
                    ? "ChangeTourMenu"
                    : "TourSelectionMenu";
            }
            else if(storeManager.settingsStore.retrieve("nameUpdationCompleted") == 0)
            {
                viewDetails["view"] = "ChangeNameScreen";
            }
            else if(storeManager.settingsStore.retrieve("customizationCompleted") == 0)
            {
                viewDetails["view"] = "ChangeAppearanceScene";
            }
            else if (storeManager.matchConfigurator.hasStoredMatch())
            {
                matchToRestore = storeManager.matchConfigurator.getRestartMatchData();

                if (RuntimeServices.EqualityOperator(matchToRestore, null))
                    viewDetails["view"] = "MainMenu";
            }
            else
            {
                viewDetails["view"] = "MainMenu";
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            storeManager.matchConfigurator.clearAll();
            viewDetails["view"] = "MainMenu";
        }

        // Placed after the catch so that a restorable match always wins: the view becomes
        // RestartGameView with the match as data, and isMatchResumed is set.
        if (!RuntimeServices.EqualityOperator(matchToRestore, null))
        {
            viewDetails["view"] = "RestartGameView";
            viewDetails["data"] = matchToRestore;
            isMatchResumed = true;
        }

        checkAndCompensateTokensAndWildcards();

        return viewDetails;
    }

    /// <summary>
    /// Splash progress stops here while the forced-logout popup from a decryption failure is open.
    /// </summary>
    public virtual void preparePostSplash()
    {
        if (!isEncryptionFailed)
        {
            log("preparePostSplash()");
            preparePostSplash2();
        }
    }

    /// <summary>
    /// Without a notification, the normal post-splash path runs. With one, a stored restorable
    /// match makes the code handle the payload without a view switch and then still take the normal
    /// path. Otherwise the payload alone decides the view, and it may switch only when the app did
    /// not come back from background.
    /// </summary>
    public virtual void preparePostSplash2()
    {
        checkForPushNotification();

        if (!isTherePushNotification)
        {
            preparePostSplashNoNotificationURL();
        }
        else
        {
            // A match counts as stored only if restart data can actually be built for it.
            bool inMatch = storeManager.matchConfigurator.hasStoredMatch() && !RuntimeServices.EqualityOperator(storeManager.matchConfigurator.getRestartMatchData(), null);

            if (inMatch)
            {
                postSplashViewSetByPushNotificationHandler = null;
                handlePushNotification(pushNotificationData[0], false);
                preparePostSplashNoNotificationURL();
            }
            else
            {
                postSplashViewSetByPushNotificationHandler = null;
                handlePushNotification(pushNotificationData[0], !hasReturnedFromBackground);
            }
        }
    }

    /// <summary>
    /// When the saved build URL differs for a signed-in user, a forced logout replaces loading.
    /// Otherwise the splash continues normally.
    /// </summary>
    private void preparePostSplashNoNotificationURL()
    {
        if (buildURLMismatch())
        {
            ForceLogoutPopup popup = ForceLogoutPopup.create();
            popup.okButton.OnUp += delegate()
            {
                Destroy(popup);
                forceLogout();
            };
        }
        else
        {
            loadSplashView();
        }
    }

    /// <summary>
    /// A pending tour-reset sync runs first. Its callback, resetStatus, then continues with
    /// loadSplashView2.
    /// </summary>
    private void loadSplashView()
    {
        if (storeManager.resetTourService.isSyncRequired)
            resetUser();
        else
            loadSplashView2();
    }

    /// <summary>
    /// The payload-selected view is kept only when the computed view is MainMenu. For example, a
    /// drawScreen notification is dropped when the computed view is RestartGameView.
    /// </summary>
    private void loadSplashView2()
    {
        postSplashView = getPostSplashView();
        if (postSplashViewSetByPushNotificationHandler != null)
            if (!(postSplashView["view"] as string).Equals("MainMenu"))
                postSplashViewSetByPushNotificationHandler = null;

        loadLevelUnderSplash();

        if (splash != null)
            splash.appReady();
    }

    /// <summary>
    /// Subscribes resetStatus before starting the reset, so the sync result is not missed.
    /// </summary>
    public virtual void resetUser()
    {
        storeManager.resetTourService.onResetServiceSynced.add(new MethodCallable(new Action<bool>(resetStatus)));
        storeManager.resetTourService.resetTour();
    }

    /// <summary>
    /// Always continues loading afterwards. On success the player data is reset first; on failure a
    /// popup is shown.
    /// </summary>
    void resetStatus(bool isReset)
    {
        // A new wrapper is passed here. It equals the one added in resetUser because
        // MethodCallable compares the wrapped delegates.
        storeManager.resetTourService.onResetServiceSynced.remove(new MethodCallable(new Action<bool>(resetStatus)));
        hideServerWaitIndicator();
        if (isReset)
        {
            resetPlayerData();
        }
        else
        {
            messagePopup.show(StringsStore.Get("resetFailed"));
        }
        loadSplashView2();
    }

    /// <summary>
    /// Runs once per signed-in user while neither compensation flag is set. Tournament tokens and
    /// wild cards are converted to energy drinks and then zeroed locally, and sync flags are raised
    /// so the zero counts reach the server. With nothing to convert, both flags are set at once so
    /// the check never repeats.
    /// </summary>
    private void checkAndCompensateTokensAndWildcards()
    {
        if (!RuntimeServices.EqualityOperator(storeManager.accountStore.isLoggedIn(), null)) 
        { //don't check if user is not signed in 
            if (storeManager.settingsStore.retrieve("tokensAndWildCardCompensated") == 0 && 
            storeManager.settingsStore.retrieve("tokensAndWildCardCompensationRequested") == 0)
            {
                PurchaseStoreEncryptedDb purchaseStoreEncrypt = null;
                purchaseStoreEncrypt = (PurchaseStoreEncryptedDb) storeManager.purchaseStore.getPurchaseStore();
                var tokensCount = purchaseStoreEncrypt.retrieveSetting("TokensForTournament");
                var wildCardsCount = purchaseStoreEncrypt.retrieveSetting("WildCardsForTournament");

                if (tokensCount > 0 || wildCardsCount > 0)
                {
                    int energyDrinksToAward = 0;
                    // Any token count from 1 to 3 is raised to 4, so holding at least one token
                    // always gives at least one drink. For example, 2 tokens and 1 wild card give
                    // 4/4 = 1 plus 1×6 = 7 drinks, and 10 tokens give 2.
                    tokensCount = (tokensCount > 0 && tokensCount < 4) ? 4 : tokensCount;

                    energyDrinksToAward = (int)(tokensCount / 4); // 4 tokens = 1 Coin (ED)
                    energyDrinksToAward = (int)(energyDrinksToAward + wildCardsCount * 6); // 1 WC = 6 ED

                    storeManager.energyManagerService.AwardEnergyDrinks(energyDrinksToAward);

                    // Only the "requested" flag is set here. The "compensated" flag is not set on
                    // this path in this class.
                    storeManager.settingsStore.store("tokensAndWildCardCompensationRequested", 1);

                    purchaseStoreEncrypt.storeSetting("TokensForTournament", 0); // set tokens to 0
                    purchaseStoreEncrypt.storeSetting("WildCardsForTournament", 0); // set wildCards to 0

                    storeManager.settingsStore.store("TokenSyncRequired", 1);
                    storeManager.settingsStore.store("WildCardSyncRequired", 1);
                    storeManager.offlineSyncService.syncWildCardAndTokenCount();
                }
                else
                {
                    storeManager.settingsStore.store("tokensAndWildCardCompensated", 1);
                    storeManager.settingsStore.store("tokensAndWildCardCompensationRequested", 1);
                }
            }
        }
    }

    /// <summary>
    /// Always stores the current build URL, so a mismatch is reported at most once. It returns true
    /// only when a player is logged in and a different, non-empty URL was saved before. A first run
    /// with nothing saved returns false.
    /// </summary>
    private bool buildURLMismatch()
    {
        var savedBuildURL = storeManager.settingsStore.retrieveString("buildURL");
        if ("http://www.gamestudio.example" == savedBuildURL)
            return false;

        storeManager.settingsStore.storeString("buildURL", "http://www.gamestudio.example");
        return !RuntimeServices.EqualityOperator(storeManager.accountStore.isLoggedIn(), null) &&
               !string.IsNullOrEmpty(savedBuildURL);
    }

    /// <summary>
    /// Pushes the post-splash view on the stack and loads its scene. DontDestroyOnLoad keeps the
    /// splash object alive through the load, so it can cover the new scene until closeSplash fades
    /// it out.
    /// </summary>
    private void loadLevelUnderSplash()
    {
        viewStack.pushView(postSplashView["view"] as string, postSplashView["data"]);

        if (splash != null)
            DontDestroyOnLoad(splash.gameObject);

        Application.LoadLevel(postSplashView["view"] as string);
    }

    /// <summary>
    /// Clears the handled notification, so the next checkForPushNotification queries again, and
    /// then fades from the splash to the already loaded view.
    /// </summary>
    public virtual void closeSplash()
    {
        isTherePushNotification = false;
        pushNotificationData = null;
        showViewUnderSplash(postSplashView["view"] as string);
    }

    /// <summary>
    /// The fade component is attached to the splash object. Destroying the splash object in the
    /// complete phase therefore removes the transition too.
    /// </summary>
    protected virtual void showViewUnderSplash(string newView)
    {
        underTransition = splash.gameObject.AddComponent<FadeUnderTransition>();
        underTransition.begin = showUnderSplashBegin();
        underTransition.complete = showUnderSplashComplete();

        oldView = view;
        view = newView;

        underTransition.transit(oldView, newView);
    }

    /// <summary>
    /// Moves the splash progress bar from 0.7 towards 1 over about two seconds while the new view
    /// prepares. Mathf.Lerp clamps its factor, so the bar holds at 1 if preparation takes longer.
    /// It assumes the new view's controller already exists, since the scene was loaded in
    /// loadLevelUnderSplash.
    /// </summary>
    private IEnumerator showUnderSplashBegin()
    {
        stopView(oldView);

        // A smooth transition to 100%
        splash.loadProgress = 0.7f;
        yield return null;

        float counter = 0;
        var expectedDuration = 2f;

        var newViewContainer = getViewContainer(view);
        while (!newViewContainer.prepared)
        {
            counter += Time.deltaTime;
            // Example: after 1 second, counter / 2 = 0.5, which gives 0.7 + 0.3 × 0.5 = 0.85.
            splash.loadProgress = Mathf.Lerp(0.7f, 1, counter / expectedDuration);
            yield return null;
        }

        splash.loadProgress = 1f;
        yield return null;

    }

    /// <summary>
    /// Once the splash is destroyed and the view enabled, the automatic login check starts without
    /// a callback.
    /// </summary>
    private IEnumerator showUnderSplashComplete()
    {
        Destroy(splash.gameObject);

        startView(view);

        checkGameCenterAutoLogin(null);

        yield return null;
    }

    [DuckTyped]
    public virtual object getCurrentViewData()
    {
        // Returns the data stored with the top stack entry.
        return viewStack.currentViewData;
    }

    [DuckTyped]
    public virtual object consumeCurrentViewData()
    {
        return viewStack.consumeCurrentViewData();
    }

    /// <summary>
    /// Creates the popup lazily and places it at its display depth. It is recreated whenever Unity
    /// has destroyed it. Intensity is set to 3 on every access, not only on creation.
    /// </summary>
    public virtual MessagePopup messagePopup
    {
        get
        {
            if (!_messagePopup)
            {
                _messagePopup = MessagePopup.create(string.Empty);

                var zVal = MenuDisplayDepths.messagePopup; 
                _messagePopup.gameObject.transform.localPosition = new Vector3(_messagePopup.gameObject.transform.localPosition.x,
                                                                               _messagePopup.gameObject.transform.localPosition.y, 
                                                                               zVal);  
            }

            _messagePopup.GetComponent<PopUp>().intensity = 3;
            return _messagePopup;
        }
    }

    /// <summary>
    /// Reuses one indicator and recreates it only after it has been destroyed. The z position puts
    /// it at its own display depth.
    /// </summary>
    public virtual void showServerWaitIndicator()
    {
        if (!activityIndicator)
        {
            activityIndicator = ActivityIndicator.create();
            var zVal = MenuDisplayDepths.activityIndicator;        
            activityIndicator.transform.localPosition = new Vector3(activityIndicator.transform.localPosition.x,
                                                                    activityIndicator.transform.localPosition.y, 
                                                                    zVal);
        }

        activityIndicator.show();
    }

    public virtual void hideServerWaitIndicator()
    {
        if (activityIndicator)
            activityIndicator.hide();
    }

    /// <summary>
    /// Kept separate from the server wait indicator and placed at the auto-login depth, so hiding
    /// one does not hide the other.
    /// </summary>
    public virtual void showAutoLoginWaitIndicator(){
        if(!autoLoginIndicator){
             autoLoginIndicator= ActivityIndicator.create();
             var zVal = MenuDisplayDepths.autoLoginConflictActivityIndicator;
             autoLoginIndicator.transform.localPosition = new Vector3(autoLoginIndicator.transform.localPosition.x, 
                                                                      autoLoginIndicator.transform.localPosition.y, 
                                                                      zVal);
         }
        autoLoginIndicator.show();
    }

    public virtual void hideAutoLoginWaitIndicator(){
        if(autoLoginIndicator)
            autoLoginIndicator.hide();
    }

    /// <summary>
    /// Shows the asynchronous activity indicator, creating it first if it is missing or was
    /// destroyed.
    /// </summary>
    public virtual void showAsyncActivityIndicator()
    {
        if (!asyncActivityIndicator)
            asyncActivityIndicator = AsyncActivityIndicator.create();

        asyncActivityIndicator.show();
    }

    public virtual void hideAsyncActivityIndicator()
    {
        if (asyncActivityIndicator)
            asyncActivityIndicator.hide();
    }

    /// <summary>
    /// Prepares an interstitial for an eligible match. While offline, only an analytics event is
    /// logged. A ready, unfailed ad requested less than 270 seconds ago is reused. Otherwise it is
    /// destroyed and a fresh persistent ad view prepares a new one.
    /// </summary>
    public virtual void requestInterstitialForMatch(MatchConfig match)
    {
        if (!shouldShowInterstitial(true, match, false))
        {
            return;
        }

        if (NetAvailabiltyService.isAvailable == false)
        {
            var tourType = (!storeManager.purchaseStore.hasPurchasedAnything() ? "Free" : "Paid");
            FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Request_NoInternet", tourType));
            return;
        }

        // The ad manager object name depends on the platform. When it is missing, a loader
        // component is added to a new object.
        var mopubManager = GameObject.Find(Application.platform != RuntimePlatform.Android ? "MoPubManager" : "MoPubAndroidManager");

        if (mopubManager == null)
        {
            var go = new GameObject("a");
            go.AddComponent<MoPubManagerLoader>();
        }

        if (interstitialAdView && interstitialAdView.ready() && !interstitialAdView.failed())
        {
            var secsSinceLastRequest = interstitialAdView.secsSinceInterstitialRequest();
            var tourType = (!storeManager.purchaseStore.hasPurchasedAnything() ? "Free" : "Paid");

            var interstitialTimeoutSecs = 270f;

            // Example: an ad requested 100 seconds ago is reused, one requested 300 seconds ago is
            // replaced, and an elapsed time of exactly 0 also counts as expired.
            if (secsSinceLastRequest != 0 && secsSinceLastRequest < interstitialTimeoutSecs)
            {
                FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Request_TimeoutUsed", tourType));
                return;
            }
            else
            {
                FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Request_TimeoutExpired", tourType));
                killInterstitialAd();
            }
        }

        if (!interstitialAdView)
        {
            var go = new GameObject("InterstitialAdViewController");
            this.interstitialAdView = go.AddComponent<InterstitialAdView>();
            // The ad view survives scene loads, so it can still be shown after the match scene
            // closes.
            DontDestroyOnLoad(interstitialAdView);
        }

        interstitialAdView.prepareAd(match.gameMode);
    }

    /// <summary>
    /// Like requestInterstitialForMatch, but the caller waits on onInterstitialRequestCompleted. It
    /// is dispatched immediately when the match is ineligible or no load is pending. Otherwise it
    /// is dispatched when the ad reports status or when the configured timeout elapses, whichever
    /// comes first.
    /// </summary>
    public virtual void blockingRequestInterstitialForMatch(MatchConfig match)
    {
        if (!shouldShowInterstitial(true, match, true))
        {
            onInterstitialRequestCompleted.dispatch();
            return;
        }

        // Timeout in seconds, read from the configuration store before the request.
        var interstitialLoadTimeoutSecs = (float) storeManager.configStore.retrieve("forfeitWaitTimeForInterstitialsSecs");

        requestInterstitialForMatch(match);

        if (interstitialAdView && !interstitialAdView.ready() && !interstitialAdView.failed())
        {
            crInProgress = true;

            interstitialAdView.onInterstitialStatusCompleted.add(new MethodCallable(new Action(onInterstitialStatusCompleted)));
            _requestInterstitialCR = StartCoroutine(requestInterstitialCR(interstitialLoadTimeoutSecs));
        }
        else
        {
            onInterstitialRequestCompleted.dispatch();
        }
    }

    /// <summary>
    /// Ad status arrived. If the timeout is still running, it is stopped and completion is
    /// dispatched here, so the timeout path does not dispatch a second time.
    /// </summary>
    public virtual void onInterstitialStatusCompleted()
    {
        if (interstitialAdView)
            interstitialAdView.onInterstitialStatusCompleted.remove(new MethodCallable(new Action(onInterstitialStatusCompleted)));

        if (crInProgress)
        {
            stopRequestInterstitialCR();

            crInProgress = false;

            hideServerWaitIndicator();

            onInterstitialRequestCompleted.dispatch();
        }
    }

    /// <summary>
    /// Timeout path. The wait indicator stays up for the configured time; then the status listener
    /// is removed and completion is dispatched, whether or not the ad loaded.
    /// </summary>
    private IEnumerator requestInterstitialCR(float interstitialLoadTimeoutSecs)
    {
        showServerWaitIndicator();

        yield return new WaitForSeconds(interstitialLoadTimeoutSecs);

        if (interstitialAdView)
            interstitialAdView.onInterstitialStatusCompleted.remove(new MethodCallable(new Action(onInterstitialStatusCompleted)));

        crInProgress = false;

        hideServerWaitIndicator();

        onInterstitialRequestCompleted.dispatch();
    }

    /// <summary>
    /// Stops the stored timeout coroutine and clears its handle. Nothing happens when none is
    /// stored.
    /// </summary>
    public virtual void stopRequestInterstitialCR()
    {
        if (!RuntimeServices.EqualityOperator(_requestInterstitialCR, null))
        {
            StopCoroutine(_requestInterstitialCR);
            _requestInterstitialCR = null;
        }
    }

    /// <summary>
    /// Ends a match by popping its view. A rating prompt, queued for the next view start, takes
    /// priority over an interstitial. Forfeited matches never trigger the rating prompt. When an
    /// interstitial is shown, it is pushed on top of the view below the match.
    /// </summary>
    public virtual void endMatch(bool won, bool forfeited, MatchConfig match)
    {
        if (!forfeited && shouldShowRating(won, match))
        {
            showRatingPrompt = true;
        }
        else if (shouldShowInterstitial(false, match, forfeited) && interstitialAdView && interstitialAdView.ready())
        {
            popView();
            showInterstitial();
            return;
        }

        popView();
    }

    /// <summary>
    /// Only boss matches (non-advanced ones, or advanced ones when replayed) and the tour,
    /// exhibition and daily modes qualify. A finished, unforfeited match increments the stored
    /// count. Result requests only check it, with the next count as the number.
    /// </summary>
    bool shouldShowInterstitial(bool isRequest, MatchConfig match, bool forfeited)
    {
        if ((GameModes.isBoss(match.id) && (!GameModes.isAdvancedBoss(match.id) || match.isReplay))
            || match.gameMode == "tour" || match.gameMode == "exhibition" || match.gameMode == "daily")
        {
            var matchesPlayed = (int)storeManager.settingsStore.retrieve("matchesPlayed") + 1;

            // Only count the matches played if user actually played it and it wasn't forfeited
            if (!isRequest && !forfeited)
                storeManager.settingsStore.store("matchesPlayed", matchesPlayed);
            
            // For a request, with the count being the stored value plus 1, ads are allowed on the
            // even counts 2 to 10 and on any count above 11. For example, counts 4 and 12 allow an
            // ad, while 3 and 11 do not. A non-request call always returns true for a qualifying
            // match.
            if (!isRequest || (matchesPlayed > 1 && matchesPlayed < 11 && matchesPlayed % 2 == 0) || matchesPlayed > 11)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stops preparing and showing, disposes the ad view and drops the reference, so the next
    /// request creates a new one.
    /// </summary>
    public virtual void killInterstitialAd()
    {
        if (interstitialAdView)
        {
            interstitialAdView.stopPrepareAd();
            interstitialAdView.stop();
            interstitialAdView.dispose();

            interstitialAdView = null;
        }
    }

    public virtual void cancelMatch()
    {
        popView();
    }

    public virtual void shouldShowRatingPromptOnTourMenu(MatchConfig matchConfig)
    {
        // The prompt is evaluated as if the match was won, and displayRatingPromptOnTourMenu
        // consumes the result.
        showRatingPromptOnTourMenu = shouldShowRating(true, matchConfig);
    }

    public virtual void displayRatingPromptOnTourMenu()
    {
        if (showRatingPromptOnTourMenu && NetAvailabiltyService.isAvailable)
        {
            RatingMessagePopup.create(this);
        }

        showRatingPromptOnTourMenu = false;
    }

    /// <summary>
    /// Returns false when the current app version is excluded, when rating is already complete, or
    /// when three or more prompts were shown (that branch's test always yields false). For tour
    /// matches, true is returned at the final round or later. It is also true after winning round 2
    /// once the stored flag is set or the match id parses to 3 or more; the latter case sets the
    /// flag permanently. Other modes return false.
    /// </summary>
    bool shouldShowRating(bool won, MatchConfig matchConfig)
    {
        bool showPopup;
        //if rating is already complete, no need to show popup
        var ratingPromptShown = storeManager.settingsStore.retrieve("ratingComplete");
        var timesRatingShown = storeManager.settingsStore.retrieve("timesRatingShown");
        if (!storeManager.ratingStore.shouldShowRatingForCurrentAppVersion())
            showPopup = false; //popup is not to be displayed
        else if (ratingPromptShown == 1)
            showPopup = false; //already displayed
        else if (timesRatingShown >= 3)
            showPopup = timesRatingShown < 3;
        else if (matchConfig.gameMode == "tour")
        {
            if (matchConfig.gameLevel >= TourProgress.Round.F(matchConfig.totalRounds))
            {
                showPopup = true;
            }
            else if (won && (matchConfig.gameLevel == TourProgress.Round.R2(matchConfig.totalRounds)))
            {
                if (storeManager.settingsStore.retrieve("canShowRatingPromptAfterSecondRound") == 1)
                {
                    showPopup = true;
                }
                else if (int.Parse(matchConfig.id) >= 3)
                {
                    storeManager.settingsStore.store("canShowRatingPromptAfterSecondRound", 1);
                    showPopup = true;
                }
                else
                    showPopup = false;
            }
            else
                showPopup = false;
        }
        else
            showPopup = false;

        return showPopup;
    }

    public virtual void checkAndDisplayRatingPrompt()
    {
        if (canShowRatingMessagePrompt() && NetAvailabiltyService.isAvailable)
        {
            RatingMessagePopup.create(this);
        }
    }

    /// <summary>
    /// Same gates as shouldShowRating without the match rules. It returns true whenever the version
    /// is allowed, rating is incomplete and fewer than three prompts were shown.
    /// </summary>
    private bool canShowRatingMessagePrompt()
    {
        bool showPopup;
        //if rating is already complete, no need to show popup
        var ratingPromptShown = storeManager.settingsStore.retrieve("ratingComplete");
        var timesRatingShown = storeManager.settingsStore.retrieve("timesRatingShown");
        if (!storeManager.ratingStore.shouldShowRatingForCurrentAppVersion())
            showPopup = false; //popup is not to be displayed
        else if (ratingPromptShown == 1)
            showPopup = false; //already displayed
        else if (timesRatingShown >= 3)
            showPopup = timesRatingShown < 3;
        else
            showPopup = true;

        return showPopup;
    }

    /// <summary>
    /// Pops the ad view pushed by showInterstitial and drops the ad reference without disposing it.
    /// </summary>
    public virtual void endInterstitialAd()
    {
        popView();
        interstitialAdView = null;
    }

    /// <summary>
    /// Marks the tutorial as completed and returns to the previous view.
    /// </summary>
    public virtual void endTutorial()
    {
        if (storeManager.settingsStore.retrieve("tutorialCompleted") != 1)
        {
            storeManager.settingsStore.store("tutorialCompleted", 1);
        }

        popView();
    }

    public virtual void signInCompletedSuccessfully(STPlayer stPlayer)
    {
        signInCompletedSuccessfully(stPlayer, true);
    }

    /// <summary>
    /// Saves the player and, if unset, sets the server player id. When both names are present, the
    /// name-update step is marked done. Progress, friends, rankings, tours and daily matches are
    /// fetched unless a tour-switch sync is pending. The push token is registered and trophies
    /// fetched. Tokens are compensated and the server-sent versions stored. Finally it optionally
    /// redirects and always restores purchases.
    /// </summary>
    public virtual void signInCompletedSuccessfully(STPlayer stPlayer, bool redirectToMainMenu)
    {
        storeManager.accountStore.savePlayer(stPlayer);
        storeManager.accountStore.updateEnergyDrinkCount(stPlayer);

        if (string.IsNullOrEmpty(Server.playerId))
            Server.updatePlayerId(stPlayer.playerId);

        if (!string.IsNullOrEmpty(stPlayer.firstName) && !string.IsNullOrEmpty(stPlayer.lastName))
            storeManager.settingsStore.store("nameUpdationCompleted", 1);

        // Skipped while a tour-switch sync is pending for the saved player.
        if (!storeManager.accountStore.retrievePlayer().switchTourSyncRequired)
        {
            storeManager.trainingService.fetchProgress();
            storeManager.garteNoService.fetchFollowedFriends(true);
            storeManager.rankingService.resetRanking();
            storeManager.tourService.fetchTournamentResults();
            storeManager.dailyService.fetchDailyMatches(true);
        }

        if (!string.IsNullOrEmpty(storeManager.pushNotificationManager.token))
            PushNotificationService.registerUser(stPlayer.playerId, storeManager.pushNotificationManager.token, storeManager.stringsStore.getDeviceLanguage());

        storeManager.trophyService.fetchTrophies(true);

        checkAndCompensateTokensAndWildcards();

        if(!string.IsNullOrEmpty(stPlayer.buildVersion))
            storeManager.settingsStore.storeString("userBuildVersion", stPlayer.buildVersion);

        if(!string.IsNullOrEmpty(stPlayer.installedVersion))
            storeManager.settingsStore.storeString("installedVersion", stPlayer.installedVersion);

         // The redirect runs before the purchase restore is started, so the view is chosen from
         // the data saved above.
         if(redirectToMainMenu)
            signInCompletedSuccessfully();
        // The context string tells the restore whether it came from a relogin without redirect or
        // from a normal sign-in.
        storeManager.purchaseStore.restorePurchases(!redirectToMainMenu ? "relogin" : "mainMenu",true);
    }

    private void onPurchasesRestoredCallBack(bool success)
    {
        storeManager.purchaseStore.onPurchasesRestored.remove(new MethodCallable(new Action<bool>(onPurchasesRestoredCallBack)));
        if(redirectToMainMenu)
            signInCompletedSuccessfully();
    }

    /// <summary>
    /// Replaces the top of the stack with the post-splash view. The "data" entry is not passed, so
    /// a restorable match is opened without its restart data.
    /// </summary>
    public virtual void signInCompletedSuccessfully()
    {
        replaceView(getPostSplashView()["view"] as string);
    }

    public virtual void offlineSignIn()
    {
        offlineSignIn(true);
    }

    /// <summary>
    /// Marks the local player as an offline anonymous player and updates the build version. It then
    /// optionally switches to the post-splash view without touching the stack.
    /// </summary>
    public virtual void offlineSignIn(bool redirection)
    {
        storeManager.accountStore.markPlayerOfflineAnonymous(true,true);
        storeManager.buildVersionService.updateBuildVersion();

        if(redirection)
            showViewGeneric(getPostSplashView()["view"] as string);
    }

    /// <summary>
    /// The stored player makes flushPlayerData sign in as that player instead of routing to tour
    /// selection, once the current player's data has synced and been flushed.
    /// </summary>
    public virtual void signInAsAnotherPlayer(STPlayer siginInAsPlayer)
    {
        this.siginInAsPlayer = siginInAsPlayer;
        checkInternetAvailability(new MethodCallable(new Action<bool>(signOut2)));
        showServerWaitIndicator();
    }

    /// <summary>
    /// Anonymous players are sent to the AnonymousLogin view instead of signing out. Other players
    /// sign out only after a network check.
    /// </summary>
    public virtual void signOut()
    {
        if (storeManager.accountStore.retrievePlayer().isAnonymous)
        {
            pushView("AnonymousLogin");
        }
        else
        {
            showServerWaitIndicator();
            checkInternetAvailability(new MethodCallable(new Action<bool>(signOut2)));
        }
    }

    /// <summary>
    /// Offline sign-out fails at once with a popup and a false status. Online, all local data is
    /// synced first, and checkDataSynced decides.
    /// </summary>
    public virtual void signOut2(bool netAvailable)
    {
        if (!netAvailable)
        {
            messagePopup.show(StringsStore.Get("logoutError1"));
            hideServerWaitIndicator();
            onlogoutStatusUpdate.dispatch(false);
        }
        else
        {
            storeManager.offlineSyncService.allDataSynced.add(new MethodCallable(new Action<bool>(checkDataSynced)));
            storeManager.offlineSyncService.syncAllData();
        }
    }

    /// <summary>
    /// Player data is flushed only after a successful sync. A failed sync keeps the data and
    /// reports false with an error popup.
    /// </summary>
    private void checkDataSynced(bool check)
    {
        storeManager.offlineSyncService.allDataSynced.remove(new MethodCallable(new Action<bool>(checkDataSynced)));
        Debug.Log("checkDataSynced:" + check);
        if (check)
        {
            flushPlayerData();
            onlogoutStatusUpdate.dispatch(true);
        }
        else
        {
            onlogoutStatusUpdate.dispatch(false);
            messagePopup.show(StringsStore.Get("logoutError2"));
        }

        hideServerWaitIndicator();
    }

    /// <summary>
    /// Drops any pending sync listeners, such as a waiting checkDataSynced, before flushing, so a
    /// sync finishing later does not run its handler.
    /// </summary>
    public virtual void forceLogout()
    {
        storeManager.offlineSyncService.allDataSynced.removeAll();
        flushPlayerData();
    }

    /// <summary>
    /// Clears the analytics user id and unregisters the push token. It logs out of the social and
    /// platform services, disposes the game services, flushes or disposes the stores and stored
    /// matches, and clears the player id and server URLs. It ends by routing to TourSelectionMenu
    /// or by signing in as the player picked in signInAsAnotherPlayer.
    /// </summary>
    private void flushPlayerData()
    {
        FlurryManager.setUserID(string.Empty);

        if (!string.IsNullOrEmpty(storeManager.pushNotificationManager.token))
            PushNotificationService.registerUser(string.Empty, storeManager.pushNotificationManager.token, storeManager.stringsStore.getDeviceLanguage());

        if (storeManager.facebookService != null)
            storeManager.facebookService.logout();

        if (storeManager.gameCenterService != null)
            storeManager.gameCenterService.logout();

        if (storeManager.googlePlayService != null)
            storeManager.googlePlayService.logout();

        // Services are disposed before the stores they work with are flushed.
        storeManager.exhibitionService.dispose();
        storeManager.dailyService.dispose();
        storeManager.tourService.dispose();
        storeManager.trainingService.dispose();
        storeManager.rankingService.dispose();
        storeManager.offlineSyncService.dispose();

        storeManager.accountStore.flush();
        storeManager.progressStore.flush();
        storeManager.settingsStore.flushUserSettings();
        storeManager.eventsStore.flush();
        storeManager.tourStore.flush();
        storeManager.playerTourRankStore.flush();
        storeManager.playerLocalizedRankStore.flush();
        storeManager.accountStore.dispose();
        storeManager.playerLocalizedRankStore.dispose();
        storeManager.eventsStore.dispose();
        storeManager.purchaseStore.flush();
        storeManager.matchConfigurator.clearAll();

        // Clearing the player id runs after the encrypted purchase store is flushed.
        EncryptionHelper.CheckAndSetPlayerId(string.Empty);
        Server.clearUrls();

        if (RuntimeServices.EqualityOperator(siginInAsPlayer, null))   
        {
            // While still in the Splash scene, a fresh post-splash table is built and the top
            // entry is replaced. In any other scene, the stack is emptied to a single
            // TourSelectionMenu entry.
            if (Application.loadedLevelName == "Splash")
            {
                postSplashView = new Hashtable();
                postSplashView["view"] = "TourSelectionMenu";
                postSplashView["data"] = null;
                replaceView(postSplashView["view"] as string);    
            }
            else
            {
                popToRoot("TourSelectionMenu");
            }
        }
        else
        {
            signInCompletedSuccessfully(siginInAsPlayer);
            siginInAsPlayer = null;
        }

        // Removes the auto-login reachability listener, so a pending automatic login does not
        // continue after logout.
        NetAvailabiltyService.netAvailable.remove(new MethodCallable(new Action<bool>(checkIfOfflineAutoLoginRequired)));
    }

    /// <summary>
    /// Unlike flushPlayerData, the stores are reset and the account is kept. The player is routed
    /// to ChangeTourMenu, either as the only stack entry or, when the stack is empty, as a new
    /// push.
    /// </summary>
    public virtual void resetPlayerData()
    {
        storeManager.dailyService.dispose();
        storeManager.tourService.dispose();
        storeManager.trainingService.dispose();
        storeManager.rankingService.dispose();
        storeManager.offlineSyncService.dispose();

        storeManager.accountStore.reset();
        storeManager.progressStore.reset();
        storeManager.settingsStore.resetUserSettings();
        storeManager.tourStore.flush();
        storeManager.playerTourRankStore.flush();
        storeManager.playerLocalizedRankStore.flush();
        storeManager.matchConfigurator.clearAll();

        if (viewStack.stackCount != 0)
            popToRoot("ChangeTourMenu");
        else
            pushView("ChangeTourMenu");
    }

    /// <summary>
    /// Called when a notification arrives while running. It always queries the manager fresh and
    /// handles the first payload without permitting a view switch.
    /// </summary>
    public virtual void pushNotificationOnInvokeRecieved(string emptyMessage)
    {
        log("pushNotificationOnInvokeRecieved");
        pushNotificationData = storeManager.pushNotificationManager.getNotifications();

        if (pushNotificationData != null)
            isTherePushNotification = true;

        if (storeManager != null)
            handlePushNotification(pushNotificationData[0], false);
    }

    /// <summary>
    /// The new table has no "data" key. Hashtable returns null for a missing key, so
    /// loadLevelUnderSplash pushes the view without data.
    /// </summary>
    private void showTourMenuFromPushNotification()
    {
        postSplashView = new Hashtable();
        postSplashView["view"] = "TourMenu";
        loadLevelUnderSplash();
        splash.appReady();
    }

    private void showMainMenuFromPushNotification()
    {
        // Replaces any computed post-splash view, so MainMenu is loaded under the splash and
        // splash.appReady is signalled.
        postSplashView = new Hashtable();
        postSplashView["view"] = "MainMenu";
        loadLevelUnderSplash();
        splash.appReady();
    }

    public virtual void openAppStore()
    {
        // The market URI scheme opens the store listing on Android devices.
        var uri = "market://details?id=YOUR_APP_PACKAGE_ID";
        Application.OpenURL(uri);
    }

    [NonSerialized]
    private static App instance;

    /// <summary>
    /// Returns the cached instance. It otherwise finds an existing App in the scene, and only as a
    /// last resort creates a new object holding one.
    /// </summary>
    public static App Instance()
    {
        if (instance == null)
        {
            Debug.Log("App.Instance");

            instance = FindObjectOfType(typeof (App)) as App;

            if (instance == null)
            {
                var go = new GameObject("App");
                instance = go.AddComponent<App>();
            }
        }
        return instance;
    }

    /// <summary>
    /// Keeps the first App that wakes and makes it survive scene loads. Any later copy, for example
    /// one placed in another scene, destroys its own object. Children are reported because they
    /// would persist together with the App.
    /// </summary>
    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = this;

            if (instance.transform.childCount != 0)
                Debug.LogError("You should not attach anything to the App object. " +
                               "The App will not get destroyed between scene switches and any children will persist as well.");

            if (Application.isPlaying)
                DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Debug.Log("Discarding unnecessary App instance.");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Destroys the server wait indicator object. The next showServerWaitIndicator call creates a
    /// new one.
    /// </summary>
    public virtual void destroyActivityIndicator()
    {
        if (activityIndicator)
        {
            Destroy(activityIndicator.gameObject);
            activityIndicator = null;
        }
    }

    /// <summary>
    /// Drops references and unsubscribes from the static encryption events, so those events do not
    /// keep calling a destroyed component.
    /// </summary>
    public virtual void OnDestroy()
    {
        storeManager = null;
        _messagePopup = null;
        activityIndicator = null;
        asyncActivityIndicator = null;

        EncryptionHelper.DecryptionFailed -= onDecryptionFailed;
        EncryptionHelper.PlayerIdChanged -= updateDBWithPlayerId;
    }

    /// <summary>
    /// Creates a persistent full-screen log object on first use, or after it was destroyed, and
    /// appends the message.
    /// </summary>
    public virtual void log(string message)
    {
        if (!logger)
        {
            var go = new GameObject("logger");
            DontDestroyOnLoad(go);
            logger = go.AddComponent<FullScreenLog>();
        }

        logger.log(message);
    }

    /// <summary>
    /// Disposes the login-related services held by storeManager. Null services are skipped.
    /// </summary>
    public virtual void removeAllLoginHandlers()
    {
        if(storeManager!= null)
        {
            if (storeManager.garteNoService != null)
                storeManager.garteNoService.dispose();

            if (storeManager.facebookService != null)
                storeManager.facebookService.dispose();

            if (storeManager.googlePlayService != null)
                storeManager.googlePlayService.dispose();

            if (storeManager.gameCenterService != null)
                storeManager.gameCenterService.dispose();
        }
    }

    /// <summary>
    /// Returns oldView, the view shown before the current one.
    /// </summary>
    public virtual string getPreviousViewId()
    {
        return oldView;
    }

    /// <summary>
    /// Starts the automatic login chain. When a "gcLoginId" is stored, it shows the indicator and
    /// waits for a reachability result in checkIfOfflineAutoLoginRequired. Otherwise it moves
    /// straight on to the other platform's check. A pending login makes repeated calls return
    /// immediately.
    /// </summary>
    public virtual void checkGameCenterAutoLogin(ICallable callback)
    {
        if(gameCenterAutoLoginRequired)
            return;
        if(!RuntimeServices.EqualityOperator(storeManager, null))
        {
            gameCenterAutoLoginRequired = !string.IsNullOrEmpty(storeManager.settingsStore.retrieveString("gcLoginId"));
            autoLoginCallback = callback;
            if(gameCenterAutoLoginRequired){
                showAutoLoginWaitIndicator();
                if(netAvailabiltyService != null){
                     // The listener is added with add, not addOnce, so it stays attached across
                     // reachability results until flushPlayerData removes it.
                     NetAvailabiltyService.netAvailable.add(new MethodCallable(new Action<bool>(checkIfOfflineAutoLoginRequired)));
                     netAvailabiltyService.checkIsNetworkReachable();
                }
                return;
            }
        }
        checkGooglePlusAutoLogin(autoLoginCallback);
    }

    private void performGCLogin(){
        storeManager.gameCenterService.onLogin.add(new MethodCallable(new Action<int>(onGCLogin)));
        storeManager.gameCenterService.login();
    }

    /// <summary>
    /// Same check for a stored "gpgLoginId". Its reachability wait starts only when no
    /// gameCenterService login is pending; otherwise onGCLogin calls this again later. With nothing
    /// to do, the chain ends: the indicator is hidden and the callback called.
    /// </summary>
    private void checkGooglePlusAutoLogin(ICallable callback)
    {
        if(googlePlusAutoLoginRequired)
            return;
        if(!RuntimeServices.EqualityOperator(storeManager, null))
        {
            googlePlusAutoLoginRequired = !string.IsNullOrEmpty(storeManager.settingsStore.retrieveString("gpgLoginId"));
            autoLoginCallback = callback;
            if(googlePlusAutoLoginRequired){
                if((netAvailabiltyService != null) && (!gameCenterAutoLoginRequired)){
                    showAutoLoginWaitIndicator();
                    NetAvailabiltyService.netAvailable.add(new MethodCallable(new Action<bool>(checkIfOfflineAutoLoginRequired)));
                    netAvailabiltyService.checkIsNetworkReachable();
                }
                return;
            }
        }
        hideAutoLoginWaitIndicator();
        if (autoLoginCallback != null)
            autoLoginCallback.Call(new object[0]);
    }

    private void performGPGLogin(){
        storeManager.googlePlayService.onLogin.add(new MethodCallable(new Action<int>(onGPGLogin)));
        storeManager.googlePlayService.login();
    }

    /// <summary>
    /// A different signed-in id from the stored one opens the conflict popup, using the stored name
    /// and the current display name. A matching id clears the flag and continues with the next
    /// platform check.
    /// </summary>
    private void onGCLogin(int result)
    {
        storeManager.gameCenterService.onLogin.remove(new MethodCallable(new Action<int>(onGCLogin)));
        var loginId = storeManager.gameCenterService.playerId;
        if (storeManager.settingsStore.retrieveString("gcLoginId") != loginId)
            showAutoLoginConflictPopup(true, storeManager.settingsStore.retrieveString("gcLoginName"), storeManager.gameCenterService.userDisplayName);
        else
        {
            gameCenterAutoLoginRequired = false;
            checkGooglePlusAutoLogin(autoLoginCallback);
        }
    }

    /// <summary>
    /// Last step of the chain. A matching id clears the flag, hides the indicator and calls the
    /// callback; a mismatch opens the conflict popup instead.
    /// </summary>
    private void onGPGLogin(int result)
    {
        storeManager.googlePlayService.onLogin.remove(new MethodCallable(new Action<int>(onGPGLogin)));
        var loginId = storeManager.googlePlayService.playerId;
        if (storeManager.settingsStore.retrieveString("gpgLoginId") != loginId)
            showAutoLoginConflictPopup(false, storeManager.settingsStore.retrieveString("gpgLoginName"), storeManager.googlePlayService.userDisplayName);
        else
        {
            googlePlusAutoLoginRequired = false;
            hideAutoLoginWaitIndicator();
            if (autoLoginCallback != null)
                autoLoginCallback.Call(new object[0]);
        }
    }

    /// <summary>
    /// Only one conflict popup exists at a time; further calls while it is open do nothing. An
    /// empty conflicting name selects the "sign-in required" message with only the stored name.
    /// Otherwise the conflict message names both accounts. OK retries the login and cancel signs
    /// out.
    /// </summary>
    public virtual void showAutoLoginConflictPopup(bool isGameCenter, string existingId, string conflictId)
    {
        hideAutoLoginWaitIndicator();
        if(autoLoginConflictPopup == null)
        {
            autoLoginConflictPopup = OkContinue.create(true, true);
            var zVal = MenuDisplayDepths.autoLoginConflictPopup;
            autoLoginConflictPopup.gameObject.transform.position = new Vector3(autoLoginConflictPopup.gameObject.transform.position.x,
                                                                               autoLoginConflictPopup.gameObject.transform.position.y,
                                                                               zVal);
            autoLoginConflictPopup.ok.add(new MethodCallable(new Action(autoLoginRetry)));
            autoLoginConflictPopup.cancel.add(new MethodCallable(new Action(autoLoginLogout)));
            autoLoginConflictPopup.backgroundTouched.add(new MethodCallable(new Action(autoLoginBgTouched)));
            isGameCenterAutoLoginConflict = isGameCenter;
            var title = string.Format(StringsStore.Get("autoLoginConflictTitle"), isGameCenter ? "Game Center" : "Google Plus");
            var msg = string.Empty;
            if(isGameCenter)
                if(string.IsNullOrEmpty(conflictId))
                    msg = string.Format(StringsStore.Get("gcAutoLoginSignInRequiredMessage"), existingId);
                else
                    msg = string.Format(StringsStore.Get("gcAutoLoginConflictMessage"), existingId, conflictId);
            else
                if(string.IsNullOrEmpty(conflictId))
                    msg = string.Format(StringsStore.Get("gpgAutoLoginSignInRequiredMessage"), existingId);
                else
                    msg = string.Format(StringsStore.Get("gpgAutoLoginConflictMessage"), existingId, conflictId);
            var okTitle = StringsStore.Get("autoLoginRetryButtonTitle");
            var cancelTTitle = StringsStore.Get("logoutTitle");

            autoLoginConflictPopup.show(title, msg, okTitle, cancelTTitle);
        }
    }

    /// <summary>
    /// Removing the handlers also clears both pending flags, so the repeated check below is not
    /// blocked by its own guard.
    /// </summary>
    private void autoLoginRetry()
    {
        removeAutoLoginConflictHandlers();
        if(isGameCenterAutoLoginConflict)
            checkGameCenterAutoLogin(autoLoginCallback);
        else
            checkGooglePlusAutoLogin(autoLoginCallback);
    }

    private void autoLoginLogout()
    {
        removeAutoLoginConflictHandlers();
        signOut();
    }

    private void autoLoginBgTouched()
    {
    }

    /// <summary>
    /// Detaches the popup's handlers, forgets the popup so a new one can be created, and resets
    /// both pending login flags.
    /// </summary>
    private void removeAutoLoginConflictHandlers()
    {
        autoLoginConflictPopup.ok.remove(new MethodCallable(new Action(autoLoginRetry)));
        autoLoginConflictPopup.cancel.remove(new MethodCallable(new Action(autoLoginLogout)));
        autoLoginConflictPopup.backgroundTouched.remove(new MethodCallable(new Action(autoLoginBgTouched)));
        autoLoginConflictPopup = null;
        gameCenterAutoLoginRequired = false;
        googlePlusAutoLoginRequired = false;
    }

    /// <summary>
    /// Reachability result for the auto-login chain. When the network is up, the gameCenterService
    /// login is started after a 1-second Invoke, or else the googlePlayService login. When it is
    /// down, the chain ends at once, and the callback is called once and then cleared.
    /// </summary>
    public virtual void checkIfOfflineAutoLoginRequired(bool netAvailable)
    {
        var netIsAvailable = true;
        if(netAvailable == netIsAvailable)
            if(gameCenterAutoLoginRequired)
                Invoke("performGCLogin", 1);
            else if(googlePlusAutoLoginRequired)
                performGPGLogin();
        isOffline = !netAvailable;
        if (isOffline)
        {
            hideAutoLoginWaitIndicator();
            if (autoLoginCallback != null)
            {
                autoLoginCallback.Call(new object[0]);
                autoLoginCallback = null;
            }
        }
    }

    /// <summary>
    /// Returns the entry n places from the top of the view stack, as computed by
    /// ViewStack.getNthLastView.
    /// </summary>
    public virtual string getPreviousView(int n)
    {
        return viewStack.getNthLastView(n);
    }

    /// <summary>
    /// Schedules local notifications when the app pauses or is disabled. It returns early if a
    /// needed store is missing or notifications are off. Below full energy, it schedules a "full
    /// energy" notice with a repeat interval. A player with a non-zero training level also gets a
    /// tournaments reminder, chosen by how many tours were played.
    /// </summary>
    private void scheduleLocalNotifications()
    {
        if (RuntimeServices.EqualityOperator(storeManager, null)
            || RuntimeServices.EqualityOperator(storeManager.pushNotificationManager, null)
            || RuntimeServices.EqualityOperator(storeManager.energyManagerService, null)
            || RuntimeServices.EqualityOperator(storeManager.progressStore, null)
            || RuntimeServices.EqualityOperator(storeManager.settingsStore, null))
        {
            return;
        }

        if (!storeManager.pushNotificationManager.IsNotificationsEnabled())
            return;

        var currentEnergy = storeManager.energyManagerService.getCurrentUserEnergy();
        int fullEnergyinSeconds;
        // Example: energy 43 and a regeneration factor of 10 leave 100 − 53 = 47 points, which is
        // 4 steps with remainder 7, rounded up to 5 steps. The full-energy delay is then the time
        // to the next regeneration plus 5 regeneration periods.
        if (currentEnergy < 100)
        {
            var energyFactorinSeconds = (int)storeManager.energyManagerService.getEnergyRegenerateFactor();
            var remainingEnergyPoints = (int)(100 - (currentEnergy + energyFactorinSeconds));
            var remainingEnergyTimeInSeconds = 0;
            if (remainingEnergyPoints > 0)
            {
                int remainingEnergyIterations = remainingEnergyPoints / energyFactorinSeconds;
                if (remainingEnergyPoints % energyFactorinSeconds > 0)
                    remainingEnergyIterations++;
                remainingEnergyTimeInSeconds = (int)(remainingEnergyIterations * storeManager.energyManagerService.getEnergyRegenerationTime());
            }

            fullEnergyinSeconds = (int)((int)storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime() + (long)remainingEnergyTimeInSeconds);
            storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.FullEnergy, fullEnergyinSeconds, (int)STUtils.GetSeconds(storeManager.configStore.retrieve("energyFullNotificationRepeatWaitTimeDays")));
        }

        var trainingLevel = (int)storeManager.progressStore.getCurrentTrainingLevel();
        if (trainingLevel != 0)
        {
            var toursPlayedCount = (int)storeManager.settingsStore.retrieve("toursPlayedCountForPushNotifications");
            // Fewer than four tours played selects the three-tournaments reminder. Four or more
            // selects the four-tournaments one. Both use a wait time from configuration.
            if (toursPlayedCount < 4)
            {
                storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.GenericThreeTournaments, (int)STUtils.GetSeconds(storeManager.configStore.retrieve("threeTournamentsNotificationWaitTimeDays")), 0);
            }
            else
            {
                storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.GenericFourTournaments, (int)STUtils.GetSeconds(storeManager.configStore.retrieve("fourTournamentsNotificationWaitTimeDays")), 0);
            }
        }
    }

    public virtual void OnDisable()
    {
        scheduleLocalNotifications();
    }

    /// <summary>
    /// Pausing sends the app to background and schedules notifications. Resuming restores the view
    /// and cancels local notifications that are no longer valid.
    /// </summary>
    public virtual void OnApplicationPause(bool pause)
    {
        if (pause) enterBackground(); else returnFromBackground();
        if (pause)
        {
            scheduleLocalNotifications();
        }
        else if (!RuntimeServices.EqualityOperator(storeManager, null) && !RuntimeServices.EqualityOperator(storeManager.pushNotificationManager,null))
        {
            storeManager.pushNotificationManager.cancelInvalidLocalNotifications();
        }
    }

    public virtual void OnApplicationQuit()
    {
        // Records an analytics event when a prepared interstitial was never shown before the app
        // quit.
        if (interstitialAdView && !interstitialAdView.failed())
        {
            FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Request_NotUsedAppQuit", (!storeManager.purchaseStore.hasPurchasedAnything() ? "Free" : "Paid")));
        }
    }

    /// <summary>
    /// Picks the view after a name change: a restorable match if one exists, otherwise MainMenu.
    /// Stored restart data without a match is cleared.
    /// </summary>
    public virtual Hashtable getPostChangeNameView()
    {
        var viewDetails = new Hashtable();
        viewDetails["view"] = "MainMenu";
        viewDetails["data"] = null;

        if (storeManager.matchConfigurator.hasStoredMatch())
        {
            var matchToRestore = storeManager.matchConfigurator.getRestartMatchData();

            if (!RuntimeServices.EqualityOperator(matchToRestore, null))
            {
                if (RuntimeServices.EqualityOperator(matchToRestore.match, null))
                {
                    storeManager.matchConfigurator.clearAll();
                }
                else
                {
                    viewDetails["view"] = "RestartGameView";
                    viewDetails["data"] = matchToRestore;
                    isMatchResumed = true;
                }
            }

        }

        return viewDetails;
    }

    /// <summary>
    /// Example: with four available languages, a value with index 5 falls back to 0 (English). The
    /// result is stored and the strings are refreshed only when the stores exist.
    /// </summary>
    public virtual void updateAppLanguage(SupportedLanguage language)
    {
        _appLanguageIndex = (int)language;
        _appLanguageIndex = (_appLanguageIndex < AppConfig.availableLanguages.length) ? _appLanguageIndex : 0;

        if (storeManager != null && storeManager.settingsStore != null)
        {
            storeManager.settingsStore.store("appLanguageIndex", _appLanguageIndex);
            storeManager.stringsStore.checkLanguage();
        }
    }

    /// <summary>
    /// Wraps a delegate as an ICallable for the signal classes. Two wrappers around the same method
    /// on the same instance compare equal and hash alike, because delegate equality compares target
    /// and method. That is why a new wrapper can be passed to remove.
    /// </summary>
    private sealed class MethodCallable : ICallable
    {
        private readonly Delegate method;

        public MethodCallable(Delegate method)
        {
            this.method = method;
        }

        /// <summary>
        /// DynamicInvoke needs the argument count to match the delegate. No-argument callbacks are
        /// therefore called with an empty array.
        /// </summary>
        public object Call(object[] args)
        {
            return method.DynamicInvoke(args);
        }

        public override bool Equals(object obj)
        {
            var other = obj as MethodCallable;
            return other != null && Equals(method, other.method);
        }

        public override int GetHashCode()
        {
            return method.GetHashCode();
        }
    }
}
