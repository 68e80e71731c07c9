/*
 * Runs the main menu screen. prepare reads the training level, energy, tour progress, exhibition
 * and daily data from app.storeManager, loads the player's character asynchronously and fills a
 * centered tile list; start then wires each tile renderer's events, and stop removes them. A
 * training level of 0 puts the screen into a first-run mode: the energy UI is hidden, the tour is
 * locked and a practice intro panel is shown. Selecting a tile dispatches on the tile id, builds
 * or adjusts a MatchConfig and pushes the matching view. dispose removes the service, store and
 * timer listeners that were added along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Hash = Boo.Lang.Hash;

using LibUniSWF;

using DayDreamFlash;

/// <summary>
/// Public fields are serialized Unity references. They must be assigned before prepare runs,
/// because prepare and setEnergyInfo use them without null checks.
/// </summary>
[Serializable]
public class MainMenu : ViewContainer
{
	public CCText playerName;
	/// <summary>
	/// prepare overwrites this with app.storeManager.trainingService, so any value set in the
	/// inspector is replaced. dispose removes the progress listener and then nulls the field.
	/// </summary>
	public TrainingService trainingService;

		public tk2dTextMesh energyInfoText;
		
		/// <summary>
		/// Counts down to the next energy unit. It is hooked only when the training level is
		/// non-zero. On completion it calls energyRegenerateTimeup, which runs setEnergyInfo again
		/// to start the next cycle.
		/// </summary>
		public Counter energyTimer;
		public RadialEnergyBar radialEnergyBar;
		public HeartEnergyBar heartEnergyBar;
		
		/// <summary>
		/// Fixed length given to the centered list for every tile in setMenuData.
		/// </summary>
		const float SCROLLER_ITEM_LENGTH = 9.24f;
		/// <summary>
		/// Rank assumed when no tour result exists; getCurrentTourDetails also resets
		/// currentUserRank to this value before reading results.
		/// </summary>
		const int USER_DEFAULT_RANK = 64;

		/// <summary>
		/// Scene object holding the EnergyWarningPopup component. The component is fetched on the
		/// first low-energy tour request, so its click handlers are attached only once; later
		/// requests only call setDataAndShow.
		/// </summary>
		public GameObject energyWarningPopupGO;
		EnergyWarningPopup energyWarningPopup;
	
	/// <summary>
	/// Created in prepare from the scene object named "Scroller". start and stop iterate its
	/// itemRenderers.
	/// </summary>
	CenteredList menu;
	/// <summary>
	/// Backing list for menuItems, built on first read. Later changes to the tour fields do not
	/// rebuild it; only refreshList replaces its tile 0.
	/// </summary>
	List<MainMenuTileData> _menuItems;
	CharacterModel character;
	OkContinue quitgamePopup;
	Promo promo;
	RedirectUrlFetcher urlFetcher;
	/// <summary>
	/// Zero means training is not finished and selects every first-run branch. It is re-read
	/// whenever the training service reports progress.
	/// </summary>
	int currentTrainingLevel;
	PromotionBundleBase promotionalPack = null;
	SocialController socialController;
	/// <summary>
	/// Set by setUserTrainingData in first-run mode, or by getNextAttributeEnhancingTrainingLevel
	/// while the menu tiles are built. Used by the practice tile and by the play methods.
	/// </summary>
	MatchConfig currentTrainingMatchConfig;
	
	public DynamicBackground background;
	
	PracticeIntroduction introPanel;
	
	public CCText dailyChallengeTimer;
	public Counter counter;
	// TOUR DATA
	SeedConfig tourOpponentConfig;
	/// <summary>
	/// The tour fields are filled by getCurrentTourDetails, or by start when AI matches were
	/// deferred. menuItems copies them into the tour tile.
	/// </summary>
	string tourTitle;
	string tourRound;
	Color tourTileBgnColour;
	Color tourCourtColour;
	string tileImage;
	
	ExhibitionMatch exhibitionMatch;
	/// <summary>
	/// Assigned only inside the menuItems getter. It stays null until the tile list has been built,
	/// and playCurrentDailyChallengeMatch does nothing while it is null.
	/// </summary>
	DailyMatchChallenge activeDailyChallenge;
	
	Tour tour;
	TourDrawStatus tourDrawStatus;

	/// <summary>
	/// Set by getCurrentTourDetails when the player has no draw and their rank exceeds the tour's
	/// minimum. It postpones setMenuData from prepare to start.
	/// </summary>
	bool performAiMatches = false;
	bool isMenuSideBarListenerAdded = false;
	int currentTourId = 0;
	int currentSeasonId = 0;
	int currentUserRank = USER_DEFAULT_RANK;
	/// <summary>
	/// Created together with performAiMatches = true. start hides it and clears it.
	/// </summary>
	UpdatingTour createTour;
	
	/// <summary>
	/// Order matters here. Training level and tour details must be read before setMenuData, because
	/// the menuItems getter reads the tour fields. The scroller list must exist before setMenuData
	/// or start use it.
	/// </summary>
	public override void prepare()
	{
		base.prepare();
		
		// Every later step dereferences app.storeManager, so the app is initialized first if that
		// is still missing.
		if (app.storeManager == null) app.init();
		app.resetViewStackOnMainMenu();

		app.storeManager.rewardVideoService.initializeRewardVideoSDK();

		menuSideBar.viewData = new Hash()
		{
				{"Game Mode", "main menu"},
			{"gaMode" , "MainMenu"}
		};

		string characterType = null;
		// Casts the stored level to int. A result of 0 takes the first-run branches at both checks
		// below.
		currentTrainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel();
		trainingService = app.storeManager.trainingService;

		// Keeps currentTrainingLevel current while the menu is open; dispose removes this
		// listener.
		trainingService.progressFetch.add(onTrainingProgressUpdate);
		
		setPlayerName();
		
		// After training, the energy timer and energy listener are wired and model3 is used. In
		// first-run mode the energy text and timer are hidden and model7 is used.
		if (currentTrainingLevel != 0) 
		{
			energyTimer.onCountComplete.add (energyRegenerateTimeup);
			characterType = CharacterModel.model3;
			app.storeManager.energyManagerService.userEnergyRegenerated.add (setEnergyInfo);
			setEnergyInfo();
		}
		else
		{
			energyInfoText.gameObject.SetActive (false);
			energyTimer.gameObject.SetActive (false);
			characterType = CharacterModel.model7;
		}

		// The model arrives later through modelCreated. characterLoaded places it and unsubscribes
		// itself.
		CharacterModel.modelCreated.add(characterLoaded);
		CharacterModel.createAsync(app.storeManager.accountStore.retrievePlayer().avatar, characterType);
		
		// Sets up tour data (from the cached file or a download) before getCurrentTourDetails
		// reads tours.
		updateToursData ();
		
		app.storeManager.dailyService.fetchDailyMatches(false);

		menu = new CenteredList(GameObject.Find("Scroller"), 1);

		if (currentTrainingLevel != 0) 
		{
			dailyChallengeTimer.Text = StringsStore.Get("DailyChallengeTimerLabel");
			setBackgroundColour(ColourConfig.presetToColour(ColourConfig.Presets.Blue));
			exhibitionMatch = app.storeManager.exhibitionService.retrieveUserExhibitionMatch();
			
			// Fills the tour fields that the menuItems getter reads. If it sets performAiMatches,
			// the tiles are built in start instead of here.
			getCurrentTourDetails();
			
			if(!performAiMatches)
				setMenuData();

			app.storeManager.coachMessageService.checkForTrainingCompleteMessage();			
		}
		else
		{
			// First run: green background and a practice intro panel. setMenuData is not called on
			// this path.
			setBackgroundColour(ColourConfig.presetToColour(ColourConfig.Presets.Green1));
				setUserTrainingData ();
		}
		
		// The promotion runs only while the setting equals 1. Closing it stores 0, so it stops
		// appearing until the setting changes again.
		double value = app.storeManager.settingsStore.retrieve("showPromotionAd");
		if(value == 1)
		{
			// The integer overload of Random.Range excludes its maximum, so val is 0 to 3 before
			// it is cast to PromotionName.
			int val = UnityEngine.Random.Range(0,4);
			promotionalPack = PromotionBundleBase.create ((PromotionBundleBase.PromotionName)val,"main menu");
			if(promotionalPack!=null)
				promotionalPack.promotionClosed.add (() => {
				app.storeManager.settingsStore.store("showPromotionAd", 0);
			});
		}

		app.storeManager.coachMessageService.checkForWelcomeMessage();
		app.storeManager.coachMessageService.checkForPromotionalVideoMessage();
		app.storeManager.coachMessageService.checkForSeasonCompleteMessage();
		app.storeManager.coachMessageService.checkForRankChangeMessage();
		app.storeManager.coachMessageService.checkForLowEnergyMessage();
		app.storeManager.coachMessageService.checkForDailyChallengeMessage();

		// Runs last and may navigate away at once if a push notification chose a target view.
		checkForPushNotificationSceneSwitch();
	}
	
	/// <summary>
	/// Reuses the cached tour file when it exists and has not expired; otherwise it subscribes
	/// three outcome handlers and requests a download. Whichever outcome handler fires removes all
	/// three through removeListeners and then shows the rating prompt. On the cached path the
	/// prompt is shown immediately.
	/// </summary>
	public void updateToursData ()
	{
		TourStore tourStore = app.storeManager.tourStore;
		
		app.storeManager.tourService.onTournamentResultsFetched.add (onTournamentResultsFetched);

		bool isFetchTourListRequired = false;

		if (!tourStore.isTournamentDownloadExpires() && tourStore.jsonFileExists())
		{
			isFetchTourListRequired = false;
			// On the cached path the result-conflict listener is added here; on the download path
			// toursDownloadCompleted adds it instead.
			app.storeManager.tourService.onResultSubmitConflict.add (updateTourStats);
		}
		else
		{
			isFetchTourListRequired = true;
		}

		if (isFetchTourListRequired)
		{
			tourStore.toursDownloadCompleted.add (toursDownloadCompleted);
			tourStore.toursNotChanged.add  (toursNotUpdated);
			tourStore.toursDownloadFailed.add (toursDownloadFailed);

			tourStore.downloadToursIfDue ();
		}
		else
		{
			app.displayRatingPromptOnTourMenu ();
		}

		updateTourStats (null);
	}

	
	void updateTourStats (TournamentResult tourResult)
	{
	}
	
	/// <summary>
	/// The downloaded list is not read here; the tours are fetched later from tourStore by id.
	/// </summary>
	void toursDownloadCompleted (List<Tour> tourList)
	{
		this.removeListeners ();
		app.storeManager.tourService.onResultSubmitConflict.add (updateTourStats);
		app.displayRatingPromptOnTourMenu ();
	}

	void toursNotUpdated ()
	{
		this.removeListeners ();
		app.displayRatingPromptOnTourMenu ();
	}
	
	void toursDownloadFailed ()
	{
		this.removeListeners ();
		app.displayRatingPromptOnTourMenu ();
	}	
	
	/// <summary>
	/// Called by each download outcome handler and by dispose, so all three subscriptions are
	/// released together.
	/// </summary>
	void removeListeners ()
	{
		TourStore tourStore = app.storeManager.tourStore;

		tourStore.toursDownloadCompleted.remove (toursDownloadCompleted);
		tourStore.toursNotChanged.remove  (toursNotUpdated);
		tourStore.toursDownloadFailed.remove (toursDownloadFailed);
	}

	void onTournamentResultsFetched ()
	{
		updateTourStats (null);
	}

	/// <summary>
	/// Refreshes the energy stats, then shows the heart and radial bars with the current value and
	/// hides the text. At 100 or more the timer is paused and hidden. Below that it restarts from
	/// the remaining time, with the full regeneration time as the cycle. Example: remaining 45 and
	/// regeneration 300 restart a countdown at 45 inside a 300 cycle.
	/// </summary>
	void setEnergyInfo()
	{
		app.storeManager.energyManagerService.updateUserEnergyStats();
		double energyValue = app.storeManager.energyManagerService.getCurrentUserEnergy();
		energyInfoText.gameObject.SetActive (false);
		heartEnergyBar.gameObject.SetActive (true);
		heartEnergyBar.setEnergyValue (energyValue);
		radialEnergyBar.app = app;
		radialEnergyBar.gameObject.SetActive (true);
		radialEnergyBar.setEnergyValue(energyValue);

		if(energyValue >= 100)
		{
			energyTimer.pause ();
			energyTimer.gameObject.SetActive (false);
		}
		else
		{
			energyTimer.gameObject.SetActive (true);
			uint currentRemainingTime = app.storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime();
			uint regenerationTime = (uint)app.storeManager.energyManagerService.getEnergyRegenerationTime();
			energyTimer.resetWithTotalCycleTime ((long)currentRemainingTime, 0L, 1, (float)regenerationTime);
			energyTimer.resume ();
		}
	}
	
	/// <summary>
	/// Pauses the timer, then setEnergyInfo either hides it at full energy or restarts it for the
	/// next unit.
	/// </summary>
	void energyRegenerateTimeup()
	{
		energyTimer.pause ();
		setEnergyInfo();
	}
	
	/// <summary>
	/// Uses both names in upper case when both are non-empty, so "first" and "last" become "FIRST
	/// LAST". Otherwise it uses the display name in upper case.
	/// </summary>
	void setPlayerName()
	{
		PlayerAccount player = app.storeManager.accountStore.retrievePlayer();

		if(!string.IsNullOrEmpty(player.firstName) && !string.IsNullOrEmpty(player.lastName))
			playerName.Text = player.firstName.ToUpper() + " " + player.lastName.ToUpper();
		else
			playerName.Text = player.displayName.ToUpper();
	}
	
	/// <summary>
	/// Works out the next tour from the first stored result. Example: season 3 with tournamentId 28
	/// gives season 4, tour 1; season 3 with tournamentId 5 gives season 3, tour 6. With no results
	/// it uses the current season and tour 1. It then loads that tour's venue data and, if a draw
	/// exists, finds the player's opponent.
	/// </summary>
	void getCurrentTourDetails()
	{
		List<TournamentResult> tournamentResultList =  app.storeManager.progressStore.getPlayerCurrentTourStats();
		currentTourId = 0;
		currentSeasonId = 0;
		currentUserRank = USER_DEFAULT_RANK;
		if (tournamentResultList != null)
		{
			currentUserRank = tournamentResultList[0].rank;
			if (tournamentResultList [0].tournamentId == 28)
			{
				currentSeasonId = tournamentResultList[0].seasonId+1;
				currentTourId = 1;
			}
			else
			{
				currentSeasonId = tournamentResultList[0].seasonId;
				currentTourId = tournamentResultList[0].tournamentId+1;
			}
		}
		else
		{
			currentSeasonId = app.storeManager.tourService.getCurrentSeasonId();
			currentTourId = 1;
		}

		tour = app.storeManager.tourStore.retrieveTour(currentSeasonId,currentTourId.ToString());
		// currentTourId is replaced by the numeric matchId of the retrieved tour. int.Parse throws
		// if matchId is not an integer string.
		currentTourId = int.Parse(tour.matchId);
		tourTitle = tour.title;
		
		tourTileBgnColour = tour.venueConfig.tileBgnColour;
		tourCourtColour = tour.venueConfig.tileCourtColour;
		tileImage = tour.venueConfig.tileImage;
		
		tourDrawStatus = app.storeManager.tourStore.retrieveDrawStatus(tour);
		// With a draw in progress the practice flag is reset to 0, so the menuItems getter skips
		// the practice tile and considers the promo tile instead.
		if(tourDrawStatus != null)
		{
			if(app.storeManager.settingsStore.retrieve("showAttributeEnhancingTrainingLevel")== 1){
				app.storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel", 0);		
			}
			
			tourRound = TourProgress.roundTitle(tourDrawStatus.currentRound, tourDrawStatus.totalRounds);
			// Draw nodes for the current round, indexed by round number.
			List<DrawNode> drawNodes = tourDrawStatus.rounds[tourDrawStatus.currentRound];
			// get the opponent in the upper half for the first round
			int startIndex = 0;
			// From R1 to QF the player's half is scanned in blocks of four, where nodes i and i+1
			// form one pair and i+2 and i+3 the other. Example: upper half of 16 nodes, player at
			// index 6: block i=4, i+2 matches, so the opponent is node 7.
			if(tourDrawStatus.currentRound >= TourProgress.Round.R1(tourDrawStatus.totalRounds) && tourDrawStatus.currentRound <= TourProgress.Round.QF(tourDrawStatus.totalRounds))
			{
				
				int sliceStartRange = 0;
				int sliceLastRange = 0;
				// Example with 32 nodes: the upper half scans 0 to 16, the lower half 16 to 32.
				if(tourDrawStatus.isPlayerInUpperHalf)
				{
					sliceStartRange = 0;
					sliceLastRange = drawNodes.Count /2;
				}
				else
				{
					sliceStartRange = drawNodes.Count /2;
					sliceLastRange = drawNodes.Count;
				}
				
				
				for(int i = sliceStartRange; i < sliceLastRange; i+= 4)
				{
					if(drawNodes[i].player.isYou)
					{
						tourOpponentConfig = (drawNodes[i+1].player);
						break;
					}
					else if(drawNodes[i+1].player.isYou)
					{
						tourOpponentConfig = (drawNodes[i].player);
						break;
					}
					else if(drawNodes[i+2].player.isYou)
					{
						tourOpponentConfig = (drawNodes[i+3].player);
						break;
					}
					else if(drawNodes[i+3].player.isYou)
					{
						tourOpponentConfig = (drawNodes[i+2].player);
						break;
					}
				}
			}
			else
			{
				// Later rounds scan the whole list pairwise. A player at index 5 finds the
				// opponent at index 4.
				for(startIndex = 0; startIndex < drawNodes.Count; startIndex += 2)
				{
					if(drawNodes[startIndex].player.isYou)
					{
						tourOpponentConfig = (drawNodes[startIndex + 1].player);
						break;
					}
					else if(drawNodes[startIndex + 1].player.isYou)
					{
						tourOpponentConfig = (drawNodes[startIndex].player);
						break;
					}
				}
			}
		}
		else
		{
			// With no draw, a rank number above the tour minimum (for example the default 64
			// against a minimum of 50) defers the AI matches to start. The title is prefixed with
			// the localized next-event text and a line break.
			if(currentUserRank > tour.minRankRequired)
			{
				performAiMatches = true;
				createTour =UpdatingTour.create();
			}
			tourTitle = string.Format ("{0}{1}{2}",StringsStore.Get("nextTourEvent") ,Environment.NewLine, tourTitle);
		}
	}
	
	/// <summary>
	/// Besides building the config, this writes the current season into tour.seasonId. Rounds come
	/// from the draw when present, otherwise from the tour.
	/// </summary>
	MatchConfig createMatchConfig(Tour tour , TourDrawStatus tourDrawStatus)
	{
		MatchConfig matchConfig = new MatchConfig();

		matchConfig.id = tour.matchId;
		matchConfig.gameMode = "tour";
		matchConfig.seasonId = app.storeManager.tourService.getCurrentSeasonId();
		tour.seasonId = app.storeManager.tourService.getCurrentSeasonId();
		matchConfig.totalRounds = (tourDrawStatus != null) ? tourDrawStatus.totalRounds : tour.totalRounds;
		return matchConfig;
	}

	/// <summary>
	/// If the stored tour record matches this tour's matchId and the current season, DrawView
	/// replaces the current view and no start event is logged. Any other case pushes DrawView and
	/// logs a tournament start.
	/// </summary>
	void showAppropriateTourView ()
	{
		if(tour != null)
		{
			app.storeManager.tourStore.updateOpponentCharacteristicsBySeed ();
			if(tourDrawStatus!=null)
			{
				PurchaseStoreEncryptedDb purchaseStore = (PurchaseStoreEncryptedDb)app.storeManager.purchaseStore.getPurchaseStore ();
				TourRecord record = purchaseStore.retrieveTourRecord ();

				// This local string hides the int field of the same name. record.seasonId must
				// equal this string form for the record to count as a match.
				string currentSeasonId = app.storeManager.tourService.getCurrentSeasonId ().ToString();
				if (record != null && record.tournamentId.Equals(tour.matchId) && record.seasonId.Equals(currentSeasonId))
				{
 						app.replaceView ("DrawView", new Hash {{"tour", tour}, {"drawStatus", tourDrawStatus}});
				}
				else
				{
						app.pushView ("DrawView", new Hash {{"tour", tour}, {"drawStatus", tourDrawStatus}});
					FlurryManager.logEvent("Tournament_started", new Hashtable { {"Tournament" , tour.matchId } });
				}
			}
			else
			{
					app.pushView("DrawView", new Hash() {{"tour", tour}, {"drawStatus", tourDrawStatus}});
				FlurryManager.logEvent("Tournament_started", new Hashtable { {"Tournament" , tour.matchId } });
			}
		}
	}
	
	/// <summary>
	/// After training the character is shown at full scale, anchored at (0.5, 0); in first-run mode
	/// at 0.7 scale, anchored at (0.65, -0.04). It is parented under the scene object
	/// "CharacterTransform" and needs an AnchorPoint component.
	/// </summary>
	void characterLoaded (CharacterModel character)
	{
		CharacterModel.modelCreated.remove(characterLoaded);
		this.character = character;
		bool isTrainingComplete = currentTrainingLevel == 0 ? false : true;

		float characterScale = isTrainingComplete ? 1 : .7f;

		Vector2 anchorForCharacter = Vector2.zero;

		if(isTrainingComplete)
			anchorForCharacter = new Vector2(.5f,0);
		else
			anchorForCharacter = new Vector2(.65f,-.04f);


		GameObject characterTransform = GameObject.Find("CharacterTransform");
		STUtils.AddChild(characterTransform, this.character);
		this.character.transform.localPosition = Vector3.zero;
		this.character.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
		this.character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector3(anchorForCharacter.x,anchorForCharacter.y, 0);
	}
	
	/// <summary>
	/// start is also called again from refreshList, the promo, redirect and post-login paths, and
	/// each call adds listeners to every renderer. In the deferred case it swaps in the next tour
	/// the user qualifies for, builds the tiles, then hides the popup.
	/// </summary>
	public override void start()
	{
		base.start();
		if(performAiMatches)
		{
			tour = app.storeManager.tourStore.retrieveNextUserTour(app.storeManager.tourService.getCurrentSeasonId(),currentTourId, currentUserRank);
			currentTourId = int.Parse(tour.matchId);
			currentSeasonId = tour.seasonId;
			tourTitle = tour.title;
			tourTileBgnColour = tour.venueConfig.tileBgnColour;
			tourCourtColour = tour.venueConfig.tileCourtColour;
			tileImage = tour.venueConfig.tileImage;
			tourTitle = string.Format ("{0}{1}{2}",StringsStore.Get("nextTourEvent") ,Environment.NewLine, tourTitle);
			setMenuData();
			performAiMatches = false;
			// createTour is non-null here because it is created at the same point performAiMatches
			// becomes true.
			createTour.hidePopup();
			createTour = null;
		}
		for(int i = 0; i < menu.itemRenderers.Count; i++)
			addListener((MainMenuItemRenderer)menu.itemRenderers[i]);
	}
	
	/// <summary>
	/// Reading menuItems builds the tile list if it does not exist yet. Index 1 is the tour tile,
	/// since tile 0 is always the exhibition or daily tile.
	/// </summary>
	void setMenuData()
	{
		menu.setDataWithFixedItemLength(menuItems.ToArray(), SCROLLER_ITEM_LENGTH);
		menu.scrollToIndexInstantly(1);
	}
	
	/// <summary>
	/// Listeners are removed before base.stop while the renderers are still in the list.
	/// </summary>
	public override void stop()
	{
		for(int i = 0; i < menu.itemRenderers.Count; i++)
			removeListener((MainMenuItemRenderer)menu.itemRenderers[i]);
		
		base.stop();
	}
	
	/// <summary>
	/// Releases the intro panel, tile data and list, then detaches the training, energy, social,
	/// timer and tour listeners before base.dispose.
	/// </summary>
	public override void dispose()
	{
		character = null;
		
		// Unity's bool conversion is false for both null and destroyed objects.
		if(introPanel)
		{
			Destroy(introPanel.gameObject);
			introPanel = null;
		}
		
		if(_menuItems != null)
		{
			_menuItems.Clear();
			_menuItems = null;
		}
		
		if(menu != null)
		{
			menu.dispose();
			menu = null;
		}
		

		if(trainingService != null)
		{
			trainingService.progressFetch.remove(onTrainingProgressUpdate);
			trainingService = null;
		}
	
		app.storeManager.energyManagerService.userEnergyRegenerated.remove (setEnergyInfo);
		
		removeSocialControllerHandler ();

		if (introPanel)
		{
			introPanel.continued.remove (playPracticeMatchClicked);
			introPanel = null;
		}

		if (counter) 
			counter.onCountComplete.remove (timeup);

		if (energyTimer)
			energyTimer.onCountComplete.remove (energyRegenerateTimeup);

		app.storeManager.tourService.onResultSubmitConflict.remove (updateTourStats);
		this.removeListeners ();
		app.storeManager.tourService.onTournamentResultsFetched.remove (onTournamentResultsFetched);

		if (energyWarningPopup != null) 
		{
			GameObject.Destroy (energyWarningPopup);
			energyWarningPopup = null;
		}

		base.dispose();
	}
	
	/// <summary>
	/// Each Escape press toggles the quit popup through showQuitGamePopup.
	/// </summary>
	public override void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			showQuitGamePopup();
	}
	
	/// <summary>
	/// The back button does nothing here except release the social controller.
	/// </summary>
	public override void handleBackButton()
	{
		removeSocialControllerHandler ();
	}

	public void addListener(MainMenuItemRenderer item)
	{
		item.selected.add(itemSelected);
		item.refresh.add(refreshList);
	}
	
	public void removeListener(MainMenuItemRenderer item)
	{
		if(item)
		{
			item.selected.remove(itemSelected);
			item.refresh.remove(refreshList);
		}
	}
	
	/// <summary>
	/// stop and start bracket the change so listeners are re-attached to the current renderers.
	/// Tile 0 becomes an exhibition tile built from a freshly retrieved match.
	/// </summary>
	void refreshList(MainMenuItemRenderer item)
	{
		stop();
		exhibitionMatch = app.storeManager.exhibitionService.retrieveUserExhibitionMatch();
		menu.replaceItemAt(0, new MainMenuTileData("menuExhibition", exhibitionMatch));
		start();
	}
	/// <summary>
	/// One-shot: it unsubscribes itself, clears the stored next start time and hides the timer
	/// label when tiles exist. Then it fetches the daily matches again with the true argument.
	/// </summary>
	public void timeup()
	{
		counter.onCountComplete.remove (this.timeup);
		
		app.storeManager.settingsStore.store("nextDailyStartTime", 0);
		
		if( _menuItems != null && _menuItems.Count > 0)
		{
			dailyChallengeTimer.gameObject.SetActive(false);
		}
		
		app.storeManager.dailyService.fetchDailyMatches(true);
	}
	
	/// <summary>
	/// Built once. Tile 0 is the daily challenge if one is active, otherwise the exhibition. Tile 1
	/// is the tour. An optional third tile is practice when the flag equals 1 and an unfinished
	/// match is found; failing that, the current promo if one exists. Example: flag 1 with every
	/// attribute match complete gives a promo tile instead.
	/// </summary>
	public List<MainMenuTileData> menuItems
	{
		get
		{
			if(_menuItems == null)
			{
				_menuItems = new List<MainMenuTileData>();
				
				activeDailyChallenge = app.storeManager.dailyService.getActiveDailyEvent();
				
				if(activeDailyChallenge == null)
					_menuItems.Add(new MainMenuTileData("menuExhibition", exhibitionMatch));
				else
					_menuItems.Add(new MainMenuTileData("menuDailyChallenge", activeDailyChallenge));

				// The opponent is passed only when getCurrentTourDetails found one in the draw.
				_menuItems.Add(new MainMenuTileData("menuTour", tourTitle,tourRound, (tourOpponentConfig != null)? tourOpponentConfig.player : null, tourTileBgnColour, tourCourtColour, tileImage));
				
				bool isPromotionCampaignTileVisible = true;
				if(app.storeManager.settingsStore.retrieve("showAttributeEnhancingTrainingLevel") == 1)
				{
					getNextAttributeEnhancingTrainingLevel();
					if(currentTrainingMatchConfig != null  )
					{
						isPromotionCampaignTileVisible = false;
						_menuItems.Add(new MainMenuTileData("menuPractice", currentTrainingMatchConfig));
					}
				}
				
				if(isPromotionCampaignTileVisible)
				{
					promo = app.storeManager.promoStore.retrieveCurrent();
					if(promo != null)
					{
						promo.selectImageUrl(app.storeManager.stringsStore);
						_menuItems.Add(new MainMenuTileData("menuPromo", promo));
					}
				}
			}
			
			return _menuItems;
		}
	}
	
	/// <summary>
	/// Stores the tile's index, found by reference equality, as the saved menu position, then
	/// dispatches on the tile id.
	/// </summary>
	public void itemSelected(MainMenuTileData tileData)
	{
		for(int i = 0; i < menuItems.Count; i++)
		{
			if(menuItems[i] == tileData)
			{
				app.storeManager.settingsStore.store("mainMenuPosition", i);
				break;
			}
		}
		
		switch(tileData.id)
		{
		case "menuPractice":
			if(tileData.match != null)
			{
				// The same FinishTraining instance is used both as finishComponent and inside the
				// score handler. Boss match ids get the boss finish system and handler.
				tileData.match.celebrationLevel = CelebrationLevel.Minimal;
				FinishBase finish = new FinishTraining();
				if (GameModes.isBoss(tileData.match.id))
				{
					tileData.match.finishSystem = typeof(FinishBossTrainingSystem);
					tileData.match.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				else
				{
					tileData.match.finishSystem = typeof(FinishTrainingSystem);
					tileData.match.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				tileData.match.finishComponent = finish;
				
				tileData.match.pracometer = true;
				app.pushView("PracticeIntroduction",tileData.match);
			}
			break;
		case "menuTour":
			// Below the configured minimum, the warning popup is shown: its play button proceeds
			// anyway, and its buy button spends or buys an energy drink.
			double energy = app.storeManager.energyManagerService.getCurrentUserEnergy();
			double minRecommendedEnergyToPlayTour  = App.Instance().storeManager.configStore.retrieve("minRecommendedEnergyToPlayTour");
			if(energy >= minRecommendedEnergyToPlayTour)
			{
				tourTileClicked();
			}
			else
			{
				if(this.energyWarningPopup == null)
				{
					energyWarningPopup = energyWarningPopupGO.GetComponent<EnergyWarningPopup>();
					energyWarningPopup.gameObject.SetActive(true);
					energyWarningPopup.initialize(currentTourId.ToString());
					energyWarningPopup.playButton.OnClick += tourTileClicked;
					energyWarningPopup.energyBuyButton.OnClick += consumeEnergyBottleAndProceedToTour;
				}
				else
				{
					energyWarningPopup.setDataAndShow();
				}
			}
			break;
		case "menuPromo":
			// Redirecting promos resolve their link through RedirectUrlFetcher first; other promos
			// open the link directly.
			FlurryManager.logEvent("Cross_promo_tile_tapped",new Hashtable { { "Campaign", promo.campaign } });
			if(promo.redirects)
				redirectUrl(promo.link);
			else
			{
				start(); // this is required to set the color for main menu -
				FlurryManager.logEvent("Cross_promo_tile_shown",new Hashtable { { "Campaign", promo.campaign } });
				Application.OpenURL(promo.link);
			}
			break;
		case "menuExhibition":
			// Uses the exhibitionMatch field rather than the tile's own data.
			MatchConfig matchConfigExhibition = createExhibitionMatchConfig(exhibitionMatch);
			app.pushView("PreMatch", new Hash {{"matchConfig", matchConfigExhibition}, {"bgColour", exhibitionMatch.backgroundColour}});
			break;
		case "menuDailyChallenge":
			MatchConfig matchConfigDaily = createDailyChallengeMatchConfig(tileData.dailyMatch);
			setBackgroundColour(tileData.dailyMatch.backgroundColour);
			app.pushView("DailyIntroductionView", new Hash {{"dailyChallenge", tileData.dailyMatch}, {"matchConfig", matchConfigDaily}});
			FlurryManager.logEvent("Daily_started", new Hashtable { { "Event", tileData.dailyMatch.getFlurryEventId() } });
			break;
		}
	}

	/// <summary>
	/// With at least one drink it consumes one and opens the tour. Otherwise it logs the buy click
	/// and opens the energy drink menu on the scene's "MenuSideBar" object.
	/// </summary>
	void consumeEnergyBottleAndProceedToTour()
	{
		int energyDrinkCountVal  = App.Instance().storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
		if(energyDrinkCountVal > 0)
		{
			App.Instance().storeManager.energyManagerService.ConsumeEnergyDrink();
			this.tourTileClicked();
		}
		else
		{
			GAManager.logEnergyDrinkBuyClickEvent(currentTourId.ToString());
			GameObject.Find("MenuSideBar").GetComponent<MenuSideBar>().openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.EnergyDrink);
		}
	}

	/// <summary>
	/// Level 1 or above opens the tour. Otherwise a locked overlay offers the practice menu, which
	/// is only replaced in when practice mode is enabled and otherwise routed through UpdateGame.
	/// </summary>
	void tourTileClicked()
	{
		if(currentTrainingLevel >= 1)
		{
			showAppropriateTourView();
		}
		else
		{
			TourLockedOverlay popup = TourLockedOverlay.create();
			popup.onShowTrainingMenu.addOnce(() => 
			                                 {
				showView("PracticeMenu", app.storeManager.minVersionStore.isPracticeModeEnabled);
			});
			popup.popUp.show();
		}
	}
	
	/// <summary>
	/// The game type fills the match rules before the finish settings are set. The FinishDaily
	/// instance is shared between finishComponent and the score handler.
	/// </summary>
	MatchConfig createDailyChallengeMatchConfig(DailyMatchChallenge dailyMatch)
	{
		MatchConfig matchConfig = new MatchConfig();
		
		matchConfig.id = dailyMatch.matchId;
		matchConfig.gameMode = "daily";
		matchConfig.title = dailyMatch.title;
		matchConfig.player = app.storeManager.accountStore.isLoggedIn().toPlayerConfig();
		matchConfig.opponent = dailyMatch.opponent;
		matchConfig.isDaily = true;
		matchConfig.isToken = true;
		
		matchConfig.venue = dailyMatch.venueConfig;
		
		dailyMatch.gameType.assign(matchConfig);
		
		matchConfig.celebrationLevel = CelebrationLevel.Minimal;
		matchConfig.finishSystem = typeof(FinishDailySystem);
		matchConfig.finishComponent = new FinishDaily();
		matchConfig.postMatchScoreHandler = new PostDailyScoreHandler(app.storeManager, (FinishDaily)matchConfig.finishComponent);
		
		return matchConfig;
	}
	
	/// <summary>
	/// Same shape as the daily config, but in exhibition mode with isDaily and isToken false and
	/// the exhibition finish types.
	/// </summary>
	MatchConfig createExhibitionMatchConfig(ExhibitionMatch evt)
	{
		MatchConfig matchConfig = new MatchConfig();
		
		matchConfig.id = evt.matchId;
		matchConfig.gameMode = "exhibition";
		matchConfig.title = evt.title;
		matchConfig.player = app.storeManager.accountStore.isLoggedIn().toPlayerConfig();
		matchConfig.opponent = evt.opponent;
		matchConfig.isDaily = false;
		matchConfig.isToken = false;
		
		matchConfig.venue = evt.venueConfig;
		
		evt.gameType.assign(matchConfig);
		
		matchConfig.celebrationLevel = CelebrationLevel.Minimal;
		matchConfig.finishSystem = typeof(FinishExhibitionSystem);
		matchConfig.finishComponent = new FinishExhibition();
		matchConfig.postMatchScoreHandler = new PostExhibitionScoreHandler(app.storeManager, (FinishExhibition)matchConfig.finishComponent);
		
		return matchConfig;
	}
	
	/// <summary>
	/// The popup is kept in the field after it is created. Later presses call hidePopup on it
	/// instead of building a new one.
	/// </summary>
	void showQuitGamePopup()
	{
		if(quitgamePopup == null)
		{
			quitgamePopup = OkContinue.create(true);
			quitgamePopup.ok.addOnce(() => Application.Quit());
			string quitString = StringsStore.Get("quitGame");
			string message = StringsStore.Get("quitMessage");
			string yesString = StringsStore.Get("ok");
			string noString = StringsStore.Get("cancel");
			quitgamePopup.show(quitString, message, yesString, noString);
		}
		else
		{
			quitgamePopup.hidePopup();
		}
	}

	/// <summary>
	/// The success flag is ignored; the level is re-read either way.
	/// </summary>
	void onTrainingProgressUpdate(bool success)
	{
		currentTrainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel(); 
	}
	
	/// <summary>
	/// When the view is enabled it replaces the current one; otherwise UpdateGame is pushed with
	/// the target id as its data.
	/// </summary>
	void showView (string viewId, bool isEnabled)
	{
		if(isEnabled)
			app.replaceView(viewId);
		else
			app.pushView("UpdateGame", viewId);
	}
	
	void redirectUrl (string url)
	{
		redirectUrl (url, null);
	}
	
	/// <summary>
	/// While a fetch is pending, further calls return early. The wait indicator stays up until
	/// redirectComplete.
	/// </summary>
	void redirectUrl (string url, string defaultUrl)
	{
		if (urlFetcher != null)
			return;
		
		app.showServerWaitIndicator();
		
		urlFetcher = new RedirectUrlFetcher();
		urlFetcher.complete.add(redirectComplete);
		urlFetcher.fetch(url, defaultUrl);
	}
	
	/// <summary>
	/// An empty result opens nothing, but the fetcher is still released so a later redirect can
	/// run.
	/// </summary>
	void redirectComplete (string url)
	{
		app.hideServerWaitIndicator();
		start(); // this is required to set the color for main menu -
		
		urlFetcher.complete.remove(redirectComplete);
		
		if (!string.IsNullOrEmpty(url))
		{
			FlurryManager.logEvent("Cross_promo_tile_shown",new Hashtable { { "Campaign", promo.campaign } });
			Application.OpenURL(url);
		}
		
		urlFetcher = null;
	}

	/// <summary>
	/// Detaches the three social handlers without disposing the controller, then shows achievements
	/// and restarts the menu.
	/// </summary>
	public void postLoginhandler(SocialService selectedService, object obj)
	{
		if (socialController != null)
		{
			socialController.onPostLogin.remove (postLoginhandler);
			socialController.onStart.remove (start);
			socialController.onStop.remove (stop);
		}

		App.Instance().storeManager.googlePlayService.showAchievments();
		App.Instance().hideServerWaitIndicator();
		start (); // this is required to set the color for main menu -
	}

	/// <summary>
	/// Detaches and disposes the controller. The null check makes repeated calls harmless.
	/// </summary>
	void removeSocialControllerHandler ()
	{
		if (socialController != null)
		{
			socialController.onPostLogin.remove (postLoginhandler);
			socialController.onStart.remove (start);
			socialController.onStop.remove (stop);
			socialController.dispose();
			socialController = null;
		}
	}
	
	/// <summary>
	/// Picks the first practice match in the gender-specific list that has no result or is not
	/// complete, and configures its finish system like the practice tile does. It then opens the
	/// intro panel whose continue event starts that match. If every match is complete, nothing is
	/// set.
	/// </summary>
	void setUserTrainingData()
	{
		bool isFemale = app.storeManager.accountStore.retrievePlayer().avatar.female;
		List<MatchConfig> trainingMatchList = app.storeManager.playersStore.retrieveModePlayer("practice", isFemale ? "youFemale" : "youMale");
		BestResultPractice bestResultPractice = null;
		for(int j = 0; j < trainingMatchList.Count; j++)
		{
			bestResultPractice = app.storeManager.progressStore.retrievePractice(trainingMatchList[j].id);
			
			if(bestResultPractice == null || bestResultPractice != null && !bestResultPractice.complete)
			{
				currentTrainingMatchConfig = trainingMatchList[j];
				
				FinishBase finish = null;
				currentTrainingMatchConfig.celebrationLevel = CelebrationLevel.Minimal;
				finish = new FinishTraining();
				if (GameModes.isBoss(currentTrainingMatchConfig.id))
				{
					currentTrainingMatchConfig.finishSystem = typeof(FinishBossTrainingSystem);
					currentTrainingMatchConfig.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				else
				{
					currentTrainingMatchConfig.finishSystem = typeof(FinishTrainingSystem);
					currentTrainingMatchConfig.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				currentTrainingMatchConfig.finishComponent = finish;

				currentTrainingMatchConfig.pracometer = true;
				
				introPanel = PracticeIntroduction.createForMainMenu(trainingMatchList[j]);
				introPanel.continued.add(playPracticeMatchClicked);
				break;
			}
		}
	}

	/// <summary>
	/// Walks the attribute-enhancing order and loads the first match with no result or an
	/// incomplete one. When all are complete, currentTrainingMatchConfig keeps its previous value.
	/// </summary>
	void getNextAttributeEnhancingTrainingLevel()
	{
		bool isFemale = app.storeManager.accountStore.retrievePlayer().avatar.female;
		List<string> attributeEnhancinMatchOrder = app.storeManager.playersStore.retrieveAttributeEnhacingMatcheslist("practice", isFemale ? "youFemale" : "youMale");

		int localAttributeEnhancingMatchId = 1;
		BestResultPractice bestResultPractice = null;
		for(int j = 0; j < attributeEnhancinMatchOrder.Count; j++)
		{
			if (GameModes.isIntermediate(attributeEnhancinMatchOrder[j]) && GameModes.isTiming (attributeEnhancinMatchOrder[j]))
				localAttributeEnhancingMatchId = 7;

			bestResultPractice = app.storeManager.progressStore.retrievePractice(attributeEnhancinMatchOrder[j]);
			if(bestResultPractice == null || bestResultPractice != null && !bestResultPractice.complete)
			{
				currentTrainingMatchConfig = app.storeManager.playersStore.retrieveMatch(attributeEnhancinMatchOrder[j]);

				break;
			}
			localAttributeEnhancingMatchId++;
		}
	}
	
	/// <summary>
	/// Handles three recognised targets and leaves the field as it is for them. Any other value
	/// clears the field.
	/// </summary>
	void checkForPushNotificationSceneSwitch()
	{
		string postSplashViewSetByPushNotificationHandler = app.postSplashViewSetByPushNotificationHandler;
		if(postSplashViewSetByPushNotificationHandler == "dailyChallengeInfo")
		{
			playCurrentDailyChallengeMatch();
		}
		else if(postSplashViewSetByPushNotificationHandler == "drawScreen")
		{
			playCurrentTourMatch();
		}
		else if(postSplashViewSetByPushNotificationHandler == "friendRank")
		{
			app.pushView("FriendsScene", new Hash());
		}
		else
		{
			app.postSplashViewSetByPushNotificationHandler = null;
		}
	}
		
	/// <summary>
	/// Applies the same training finish setup as the practice tile before pushing the intro view.
	/// It does nothing when no match was chosen.
	/// </summary>
	public void playCurrentTrainingMatch()
	{
		if(currentTrainingMatchConfig != null)
		{
			currentTrainingMatchConfig.celebrationLevel = CelebrationLevel.Minimal;
			FinishBase finish = new FinishTraining();
			if (GameModes.isBoss(currentTrainingMatchConfig.id))
			{
				currentTrainingMatchConfig.finishSystem = typeof(FinishBossTrainingSystem);
				currentTrainingMatchConfig.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
			}
			else
			{
				currentTrainingMatchConfig.finishSystem = typeof(FinishTrainingSystem);
				currentTrainingMatchConfig.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
			}
			currentTrainingMatchConfig.finishComponent = finish;

			currentTrainingMatchConfig.pracometer = true;
			app.pushView("PracticeIntroduction",currentTrainingMatchConfig);
		}
	}

	/// <summary>
	/// Mirrors the tour tile's energy check, but returns early in first-run mode.
	/// </summary>
	public void playCurrentTourMatch()
	{
		if(currentTrainingLevel == 0)
			return;

		double energy = app.storeManager.energyManagerService.getCurrentUserEnergy();
		double minRecommendedEnergyToPlayTour  = App.Instance().storeManager.configStore.retrieve("minRecommendedEnergyToPlayTour");
		if(energy >= minRecommendedEnergyToPlayTour)
		{
			tourTileClicked();
		}
		else
		{
			if(this.energyWarningPopup == null)
			{
				energyWarningPopup = energyWarningPopupGO.GetComponent<EnergyWarningPopup>();
				energyWarningPopup.gameObject.SetActive(true);
				energyWarningPopup.initialize(currentTourId.ToString());
				energyWarningPopup.playButton.OnClick += tourTileClicked;
				energyWarningPopup.energyBuyButton.OnClick += consumeEnergyBottleAndProceedToTour;
			}
			else
			{
				energyWarningPopup.setDataAndShow();
			}
		}
	}
	
	public void playCurrentDailyChallengeMatch()
	{
		if(activeDailyChallenge != null && currentTrainingLevel!=0)
		{
			MatchConfig matchConfigDaily = createDailyChallengeMatchConfig(activeDailyChallenge);
			setBackgroundColour(activeDailyChallenge.backgroundColour);
			app.pushView("DailyIntroductionView", new Hash {{"dailyChallenge", activeDailyChallenge}, {"matchConfig", matchConfigDaily}});
			FlurryManager.logEvent("Daily_started", new Hashtable { { "Event", activeDailyChallenge.getFlurryEventId() } });
		}
	}
	
	/// <summary>
	/// One-shot: it unsubscribes itself, sets the player from the account and pushes the game view
	/// chosen for the match.
	/// </summary>
	void playPracticeMatchClicked()
	{
		introPanel.continued.remove (playPracticeMatchClicked);
		
		currentTrainingMatchConfig.player = app.storeManager.accountStore.playerAccount.toPlayerConfig();
		
		app.pushView(GameViewFactory.GameView(currentTrainingMatchConfig), currentTrainingMatchConfig);
		
		introPanel = null;
	}
}
