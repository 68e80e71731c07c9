/*
 * Lets the player pick the men's or women's tour, showing two neutral character models as the
 * choices. The same menu is used to change tour when the loaded scene is ChangeTourMenu. Picking a
 * gender runs a chain of one-shot signal handlers: offline data is synced, the tour is selected on
 * the server, the avatar is fetched when needed, store services are reset or refetched, and the
 * view is replaced by the main menu or the name screen. Each handler removes itself when it fires,
 * so a repeated signal does not rerun the chain. On a first launch from the splash view with no
 * player id, start can also begin a Google Play sign-in through a SocialController whose start and
 * stop signals drive this menu.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class TourSelectionMenu : ViewContainer
{
    private tk2dUIItem menTourBtn;
    private tk2dUIItem womenTourBtn;
    private tk2dUIItem existingPlayerBtn;
    private bool selectedFemale;
    public Transform maleTransform;
    public Transform femaleTransform;
    private PlayerAccount playerAccount;
    private Signal1 successHandler;
    private Signal1 failure;
    private Signal1 stfailure;
    private SocialController socialController;
    /// <summary>
    /// Set on the first existing-user tap so that later taps return early.
    /// </summary>
    private bool clicked;
    private bool btnClicked;
    /// <summary>
    /// Records whether the account had an avatar when the menu was prepared; it decides the
    /// follow-up view and which settings flags are written.
    /// </summary>
    private bool hadAvatar;
    private TourSelectionPopup tourSelectionPopup;

    public TourSelectionMenu() {}

    public override void prepare()
    {
        base.prepare();
        // The account store is read below, so the app is initialised first when its stores are
        // missing.
        if (RuntimeServices.EqualityOperator(app.storeManager, null))
        {
            app.init();
        }
        this.menTourBtn = GameObject.Find("MenTour").GetComponent<tk2dUIItem>();
        this.womenTourBtn = GameObject.Find("WomenTour").GetComponent<tk2dUIItem>();
        this.existingPlayerBtn = (tk2dUIItem) STUtils.FindComponentIfObjectNotNull(
            "ExistingUserButton", typeof(tk2dUIItem));
        this.playerAccount = app.storeManager.accountStore.retrievePlayer();
        if (!RuntimeServices.EqualityOperator(playerAccount, null))
        {
            hadAvatar = RuntimeServices.EqualityOperator(((STPlayer)playerAccount).avatar, null) ? false : true;
        }
        if ((bool)((UnityEngine.Object)this.existingPlayerBtn))
        {
            // The existing-user button shows only for anonymous accounts.
            this.existingPlayerBtn.gameObject.SetActive(this.playerAccount.isAnonymous);
        }
        if ((bool)((UnityEngine.Object)this.backButton))
        {
            this.backButton.gameObject.SetActive(false);
        }
        // The callback is registered before createAsync starts so the loaded models are not
        // missed. The male config and model come first and the female second, matching the indexes
        // characterLoaded reads.
        CharacterModel.modelCreatedMultiple.add(characterLoaded);
        CharacterModel.createAsync(new STAvatar[]{ getNeutralMaleConfig(),getNeutralFemaleConfig()}, new string[]{CharacterModel.model3,CharacterModel.model7});
    }

    private void postLoginhandler(SocialService selectedService, object obj)
    {
        // Detaches from the controller first, so a repeated login callback cannot run this handler
        // or restart the menu again.
        if (socialController != null)
        {
            socialController.onPostLogin.remove(postLoginhandler);
            socialController.onStart.remove(this.start);
            socialController.onStop.remove(this.stop);
        }

        app.hideServerWaitIndicator();

        // Only services other than GarteNoService finish sign-in here. An STPlayer result is
        // passed on, and any other result signs in without one.
        if (!RuntimeServices.EqualityOperator(selectedService.GetType(), typeof(GarteNoService)))
        {
            if (RuntimeServices.EqualityOperator(obj.GetType(), typeof(STPlayer)))
            {
                object coerced = obj;
                if (!(obj is STPlayer)) coerced = RuntimeServices.Coerce(coerced, typeof(STPlayer));
                STPlayer onlinePlayer = (STPlayer)coerced;
                app.signInCompletedSuccessfully(onlinePlayer);
            }
            else
            {
                app.signInCompletedSuccessfully();
            }
        }
    }

    private void characterLoaded(CharacterModel[] character)
    {
        // Detaches at once, since the signal is static and would otherwise call this menu on later
        // model loads.
        CharacterModel.modelCreatedMultiple.remove(characterLoaded);
        STUtils.AddChild(maleTransform, character[0]);
        // Zero offset and unit scale make each model take the placement of its slot transform.
        character[0].transform.localPosition = new Vector3(0, 0, 0);
        character[0].transform.localScale = new Vector3(1, 1, 1);

        STUtils.AddChild(femaleTransform, character[1]);
        character[1].transform.localPosition = new Vector3(0, 0, 0);
        character[1].transform.localScale = new Vector3(1, 1, 1);
    }

    private bool isSwitchTour
    {
        // The same menu serves both the first tour choice and tour switching, and the scene name
        // tells them apart.
        get { return Application.loadedLevelName == "ChangeTourMenu"; }
    }

    public STAvatar getNeutralFemaleConfig()
    {
        STAvatar config = new STAvatar();
        config.clothes = "M_F_standard";
        config.racquet = "standard";
        config.hairStyle = CharacterConfig.femalePlait;
        config.headGear = CharacterConfig.cap;
        config.skinColour = STCommon.HexToRGB("FAB47D");
        config.hairColour = STCommon.HexToRGB("BF1300");
        config.hatColour = Color.white;
        config.female = true;
        config.leftHanded = false;
        config.twoHandedBackhand = false;
        return config;
    }

    public STAvatar getNeutralMaleConfig()
    {
        STAvatar config = new STAvatar();
        config.clothes = "M_F_standard";
        config.racquet = "standard";
        config.hairStyle = CharacterConfig.maleShort;
        config.headGear = CharacterConfig.none;
        config.skinColour = STCommon.HexToRGB(CharacterConfig.skinColor3);
        config.hairColour = STCommon.HexToRGB(CharacterConfig.hairColor5);
        config.hatColour = Color.white;
        config.female = false;
        config.leftHanded = false;
        config.twoHandedBackhand = false;
        return config;
    }

    //this check is to enable google plus login if the player has turned on the connectivity
    private void attemptGooglePlusLogin()
    {
        // Runs only when the network is available, the view is prepared, no login is underway,
        // this is not a tour switch, the account has no player id and the previous view was the
        // splash screen.
        if (NetAvailabiltyService.isAvailable && prepared
            && RuntimeServices.EqualityOperator(socialController, null) && !this.isSwitchTour)
            if (RuntimeServices.EqualityOperator(playerAccount, null) || string.IsNullOrEmpty(playerAccount.playerId))
                if (app.getPreviousViewId() != null && app.getPreviousViewId() == "Splash")
                {
                    if (RuntimeServices.EqualityOperator(this.socialController, null))
                    {
                        this.socialController = new SocialController();
                    }
                    // Lets the controller call start and stop, which attach and detach this menu's
                    // button handlers around the login flow.
                    this.socialController.onStart.add(this.start);
                    this.socialController.onStop.add(this.stop);
                    this.socialController.onPostLogin.add(this.postLoginhandler);
                    this.socialController.socialServiceButtonClick(app.storeManager.googlePlayService, app);
                }
    }

    public override void start()
    {
        base.start();
           
        this.menTourBtn.OnClick += this.OnMenButtonClick;
        this.womenTourBtn.OnClick += this.OnWomenBtnClick;
        if((bool)((UnityEngine.Object) this.existingPlayerBtn))
             this.existingPlayerBtn.OnClick += this.OnExistingUserBtnClick;      

        // Sign-in is tried only for a first choice with no player id and no anonymous offline
        // login; attemptGooglePlusLogin then applies its own checks.
        if (!this.isSwitchTour && string.IsNullOrEmpty(playerAccount.playerId) && !app.storeManager.accountStore.isAnonymousOfflineLogin())
            this.attemptGooglePlusLogin();
    }

    public override void stop()
    {
        base.stop();
        this.menTourBtn.OnClick -= this.OnMenButtonClick;
        this.womenTourBtn.OnClick -= this.OnWomenBtnClick;
        if ((bool)((UnityEngine.Object)this.existingPlayerBtn))
            this.existingPlayerBtn.OnClick -= this.OnExistingUserBtnClick;
    }

    public override void dispose()
    {
        base.dispose();
        // Removes the sync listener in case the view goes away while a sync started by
        // SelectionPopupOkButtonPressed is still pending.
        app.storeManager.offlineSyncService.allDataSynced.remove(checkDataSynced);
        if (socialController != null)
        {
            socialController.onPostLogin.remove(postLoginhandler);
            socialController.onStart.remove(this.start);
            socialController.onStop.remove(this.stop);
            socialController.dispose();
            socialController = null;
            // Login handlers on the app are cleared only when this menu created a social
            // controller.
            this.app.removeAllLoginHandlers();
        }
    }

    public override void handleBackButton()
    {
        this.app.popView();
    }

    public void OnMenButtonClick()
    {
        btnClicked = true;
        this.selectedFemale = false;
        OnGenderSelected();
    }

    public void OnWomenBtnClick()
    {
        btnClicked = true;
        this.selectedFemale = true;
        this.OnGenderSelected();
    }

    public void OnGenderSelected()
    {
        TourSelectionMenu self = this;
        // Choosing the gender the player's avatar already has changes nothing, so the menu just
        // pops; every other case starts the switch.
        if (((STPlayer)playerAccount).avatar != null && ((STPlayer)playerAccount).avatar.female == this.selectedFemale)
            this.handleBackButton();
        else if (!(bool)((UnityEngine.Object) this.existingPlayerBtn))
            self.SelectionPopupOkButtonPressed();
        else
            self.SelectionPopupOkButtonPressed();
    }

    private void SelectionPopupOkButtonPressed()
    {
        UnityEngine.Object.Destroy(this.tourSelectionPopup);
        this.tourSelectionPopup = null;
        // The wait indicator stays up through the whole chain and is hidden either in
        // tourUpdatedOnServer on error or in saveAvatarAndContinue.
        this.app.showServerWaitIndicator();
        this.app.storeManager.tourStore.clearCache();
        this.app.storeManager.accountStore.insertDefaultPlayerIfEmpty();
        // The listener is added before syncAllData so that a completion signalled during the call
        // is still caught; checkDataSynced then goes on to updateTourOnServer.
        this.app.storeManager.offlineSyncService.allDataSynced.add(checkDataSynced);
        this.app.storeManager.offlineSyncService.syncAllData();
    }

    public void GenerateAnonymousButtonAccount()
    {
        // Three signals receive the device login's success, error and failure outcomes. Each
        // handler hides the indicator, calls start again and detaches all three through
        // removeListeners.
        this.successHandler = new Signal1(typeof(PlayerConfig));
        this.successHandler.add(this.onCreateAccountSuccess);
        this.failure = new Signal1(typeof(string));
        this.failure.add(this.onCreateAccountError);            
        stfailure = new Signal1(typeof(string));
        stfailure.add(onCreateAccountFailed);
        Server.sendDeviceLogin(SystemInfo.deviceUniqueIdentifier, successHandler, failure, stfailure);
    }

    public void onCreateAccountSuccess(object obj)
    {
        TourSelectionMenu self = this;
        this.app.hideServerWaitIndicator();
        this.start();
        // Takes the app reference again from App.Instance after a successful device login.
        this.app = App.Instance();
        self.removeListeners();
    }

    public void onCreateAccountError(object error)
    {
        TourSelectionMenu self = this;
        this.app.hideServerWaitIndicator();
        this.start();
        app.messagePopup.show(error.ToString());
        self.removeListeners();
    }

    public void onCreateAccountFailed(STPlayer player)
    {
        TourSelectionMenu self = this;
        this.app.hideServerWaitIndicator();
        this.start();
        self.removeListeners();
    }

    private void removeListeners()
    {
        // The signals exist only after GenerateAnonymousButtonAccount has run, hence the null
        // checks.
        if (this.successHandler != null)
            this.successHandler.remove(onCreateAccountSuccess);
        if (this.failure != null)
            this.failure.remove(onCreateAccountError);
        if (stfailure != null)
            stfailure.remove(onCreateAccountFailed);
    }

    public void updateTourOnServer()
    {
        // Subscribed before selectTour so that the server's answer reaches tourUpdatedOnServer.
        this.app.storeManager.tourService.onTourSelected.add(tourUpdatedOnServer);
        this.app.storeManager.tourService.selectTour(selectedFemale);
    }

    public void tourUpdatedOnServer(bool updated)
    {
        TourSelectionMenu self = this;
        this.app.storeManager.tourService.onTourSelected.remove(this.tourUpdatedOnServer);
        bool isAnon = app.storeManager.accountStore.isAnonymousOfflineLogin();
        // An existing player whose switch the server did not confirm gets an error and stays on
        // this menu. A player with no avatar goes on even when updated is false.
        if (!RuntimeServices.EqualityOperator(((STPlayer)playerAccount).avatar, null) && !updated)
        {
            this.app.hideServerWaitIndicator();
            this.app.messagePopup.show(StringsStore.Get("switchTourError"));
        }
        else
        {
            // A failed update is recorded as needing a later sync instead of blocking a new
            // player: updated false sets switchTourSyncRequired to true.
            this.playerAccount.switchTourSyncRequired = !updated;
            this.app.storeManager.accountStore.markPlayerTourSelection(!updated);
            // Only a confirmed first choice fetches the server avatar; a switch or an unconfirmed
            // update goes on with a null avatar.
            if (updated && !self.isSwitchTour)
            {
                this.app.storeManager.avatarService.onAvatarFetched.add(saveAvatarAndContinue);
                this.app.storeManager.avatarService.fetchAvatar();
            }
            else
            {
                this.saveAvatarAndContinue((STAvatar) null);
            }
            if (self.isSwitchTour)
                App.Instance().storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.change");
        }
    }

    public void saveAvatarAndContinue(STAvatar stAvatar)
    {
        TourSelectionMenu self = this;
        this.app.storeManager.avatarService.onAvatarFetched.remove(this.saveAvatarAndContinue);
        // Without a fetched avatar, the local account switches to the selected gender.
        if (RuntimeServices.EqualityOperator(stAvatar, null))
        {
            this.app.storeManager.accountStore.switchAvatar(this.selectedFemale);
        }
        // A fetched avatar or a tour switch resets avatar-bound data: settings and tour data are
        // flushed, rankings disposed and daily matches refetched. Training progress, tournament
        // results and trophies are refetched only for a first choice.
        if (!RuntimeServices.EqualityOperator(stAvatar, null) || self.isSwitchTour)
        {
            this.app.storeManager.settingsStore.flushAvatarSettings();
            if (stAvatar != null)
                this.app.storeManager.accountStore.switchAvatar(stAvatar);
            if (!self.isSwitchTour) this.app.storeManager.trainingService.fetchProgress();
            this.app.storeManager.rankingService.dispose();
            this.app.storeManager.tourService.flushAvatarData();
            if (!self.isSwitchTour)
            {
                this.app.storeManager.tourService.fetchTournamentResults();
                this.app.storeManager.trophyService.fetchTrophies(true);
            }
            this.app.storeManager.dailyService.fetchDailyMatches(true);
        }
        // The event name separates a change from a first choice, and the event carries Mens or
        // Womens from selectedFemale.
        string flurry_event = "Tour_changed";
        if (!self.isSwitchTour)
            flurry_event = "Tour_chosen";
        FlurryManager.logEvent(flurry_event, new Hashtable {
            {"Tour","" +(!selectedFemale ? "Mens" : "Womens")}
        });
        this.app.hideServerWaitIndicator();
        // On a first choice with installedVersion 2.0.1, or on any anonymous offline login, the
        // flag is reset to 0. The unlock below then runs only when the flag was stored as 1 and
        // not reset here.
        if ((!self.isSwitchTour && app.storeManager.settingsStore.retrieveString("installedVersion") == "2.0.1") || app.storeManager.accountStore.isAnonymousOfflineLogin()) {
            app.storeManager.settingsStore.store("unlockInitial7TrainingLevel", 0);
        }
        // A player who had no avatar goes through customisation again. One who had an avatar and
        // has both names set is marked as having completed the name update.
        if (!hadAvatar) {
            app.storeManager.settingsStore.store("customizationCompleted", 0);
        } else {
            if (!string.IsNullOrEmpty(playerAccount.firstName) && !string.IsNullOrEmpty(playerAccount.lastName))
                app.storeManager.settingsStore.store("nameUpdationCompleted", 1);
        }
        if (app.storeManager.settingsStore.retrieve("unlockInitial7TrainingLevel") == 1) {
            app.storeManager.trainingService.unlockInitialSevenTrainingLevels();
        }
        // getPostSwitchTourView also clears resetInProgress when switching, before the view is
        // replaced.
        this.app.replaceView(self.getPostSwitchTourView());
        // Avatar items are unlocked after the view change, and only for a fetched avatar.
        if(stAvatar != null)
            app.storeManager.purchaseStore.unlockAvatarItems(stAvatar);
    }

    private void checkDataSynced(bool check)
    {
        // The sync outcome is ignored, so the tour update runs whether or not all data synced.
        app.storeManager.offlineSyncService.allDataSynced.remove(checkDataSynced);
        updateTourOnServer();
    }

    public void OnExistingUserBtnClick()
    {
        btnClicked = true;
        // btnClicked is set on every tap, but clicked lets only the first tap through. stop
        // detaches the buttons before the anonymous login view is pushed.
        if (clicked) return;
        clicked = true;
        this.stop();
        this.app.pushView("AnonymousLogin");
    }

    private string getPostSwitchTourView()
    {
        TourSelectionMenu self = this;
        if (self.isSwitchTour)
            this.app.storeManager.settingsStore.store("resetInProgress", 0);
        // Goes to MainMenu when the player already had an avatar, and to ChangeNameScreen
        // otherwise.
        return this.hadAvatar ? "MainMenu" : "ChangeNameScreen";
    }
}
