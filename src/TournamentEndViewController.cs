/*
 * Shows the end-of-tournament screen. prepare reads the finished tour and the won, forfeit and
 * totalRounds values from the current view data, loads the stored result, fills the text fields,
 * requests three character models and sets up the venue background. Each continue press steps
 * through up to three panels (tour end, then number one and/or season end) before popping to the
 * main menu; isTournamentEndResultShown, isNumberOne and isSeasonCompleted drive this. The
 * Facebook and Twitter buttons detach every button handler while a screenshot is shared. start or
 * showNormalView reattaches them when posting ends, and a successful share logs an analytics
 * event.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class TournamentEndViewController : ViewContainer {

	public CCText  seasonId;
	public CCText  tourName;
	public CCText  progress;
	public CCText  points;
	public tk2dUIItem continueButton;
	public TileBackground background;
	public tk2dSprite flash;
	public Transform tourEndCharacter;
	public GameObject tourEndPanel;
	public CCText seasonTitle;
	public CCText seasonPoints;
	public CCText seasonRank;
	public CCText seasonTrophies;
	public CCText trophiesTitle;
	public Transform seasonEndCharacter;
	public GameObject seasonEndPanel;
	public tk2dUIItem numberOneContinueButton;
	public tk2dUIItem facebookButton;
	public tk2dUIItem twitterButton;
	public GameObject numberOneButtonsPanel;
	public Transform numberOneCharacter;
	public GameObject numberOnePanel;
	public GameObject mainTile;

	private Tour tour;
	private TournamentResult tourResult;
	private TourService tourService;
	/// <summary>
	/// Set in prepare from the stored result. continueToTourMenu and handleNumberOneContinueAction
	/// read them to choose which panel follows the tour end panel; both stay false when no result
	/// is stored.
	/// </summary>
	private bool isNumberOne;
	private bool isSeasonCompleted;
	/// <summary>
	/// False until the first continue press from the tour panel; once true, the next
	/// continueToTourMenu call leaves for the main menu.
	/// </summary>
	private bool isTournamentEndResultShown;
	private string garteNoURL = "http://www.game-studio.example/";
	private PlayerAccount playerAccount;
	private STPlayerTourRank tourRank;
	private SocialController socialController;
	private FacebookService facebookService;
	private TwitterService twitterService;
	/// <summary>
	/// Copied from the Hashtable passed with the view. won and totalRounds decide the progress
	/// text, the trophy, the flash and which model the first character uses.
	/// </summary>
	private bool won;
	private bool forfeit;
	private int totalRounds;

	public override void prepare() {
		base.prepare();
		playerAccount = app.storeManager.accountStore.retrievePlayer();
		tourRank = App.Instance().storeManager.playerTourRankStore.loadPlayerRankFromDB(playerAccount);
		// The Hashtable indexer returns null for a missing key, and Convert.ToBoolean and
		// Convert.ToInt32 map null to false and 0.
		Hashtable data = app.getCurrentViewData() as Hashtable;
		tour = data["tour"] as Tour;
		won = System.Convert.ToBoolean(data["won"]);
		forfeit = System.Convert.ToBoolean(data["forfeit"]);
		totalRounds = System.Convert.ToInt32(data["totalRounds"]);
		// tour.matchId is a string parsed with int.Parse, so it must hold an integer or this
		// throws a FormatException.
		tourResult = app.storeManager.progressStore.retrieveTourResult(tour.seasonId, int.Parse(tour.matchId));
		tourService = app.storeManager.tourService;
		// With no stored result, every label shows the same error text and both panel flags stay
		// false, so the first continue press goes straight to the main menu.
		if(tourResult == null) {
			displayResult(StringsStore.Get("resultNotAvailableError"));
		} else {
			displayResult(tour, tourResult);
			// The season counts as completed only when the result's tournament id equals 28.
			isSeasonCompleted = tourResult.tournamentId == 28;
			isNumberOne = tourResult.rank == 1;
			if(isSeasonCompleted) {
				app.storeManager.settingsStore.store("shouldShowSeasonCompleteMessage", 1);
			}
		}
		facebookService = App.Instance().storeManager.facebookService;
		twitterService = App.Instance().storeManager.twitterService;
		// The handler is subscribed before the models are requested, and characterLoaded removes
		// it on its first call.
		CharacterModel.modelCreatedMultiple.add(characterLoaded);
		// Three models are requested in panel order: tour end, number one, season end. The first
		// uses the celebration model when the player won or reached the final round; with no
		// stored result only a win counts.
		CharacterModel.createAsync(new STAvatar[] { playerAccount.avatar, playerAccount.avatar, playerAccount.avatar }, new string[] { ( won || (tourResult != null && tourResult.result >= TourProgress.Round.F(totalRounds)) ) ? CharacterModel.model6 : CharacterModel.model5, CharacterModel.model4, CharacterModel.model7 });
		// A venue with no tile image is drawn from its two colours; otherwise the background loads
		// from the image URL.
		if(string.IsNullOrEmpty(tour.venueConfig.tileImage)) {
			background.mainColour = tour.venueConfig.tileBgnColour;
			background.courtColour = tour.venueConfig.tileCourtColour;
		} else {
			background.backgroundUrl = tour.venueConfig.tileImage;
		}
		// Uses the same won-or-Round.F test as the first character model, so the flash and the
		// celebration model appear together.
		flash.gameObject.SetActive(won || (tourResult != null && tourResult.result >= TourProgress.Round.F(totalRounds)));
		app.storeManager.coachService.decrementTourWaitForNextAvailableCoach();
		app.storeManager.settingsStore.store("shouldCheckRankChangeMessage", 1);
		// The tours-played counter goes up but stops at 4: a stored 3 becomes 4, and 4 stays 4.
		int pushnotificationCount = (int)app.storeManager.settingsStore.retrieve("toursPlayedCountForPushNotifications");
		if(pushnotificationCount < 4) {
			app.storeManager.settingsStore.store("toursPlayedCountForPushNotifications", ++pushnotificationCount);
		}
		// The app flag is set only for players who have bought nothing and whose stored
		// rewardVideoCoachInteractionShown is 0.
		if(!app.storeManager.purchaseStore.hasPurchasedAnything() && app.storeManager.settingsStore.retrieve("rewardVideoCoachInteractionShown") == 0) {
			app.processRewardVideoCoachInteraction = true;
		}
	}

	/// <summary>
	/// Each submit callback removes all three tourService handlers, so only the first of success,
	/// conflict or timeout is handled. A null result here leaves the labels as they are.
	/// </summary>
	private void onResultSubmit(TournamentResult result) {
		tourService.onResultSubmit.remove(onResultSubmit);
		tourService.onResultSubmitConflict.remove(onResultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(onResultSubmitTimeout);
		if(result != null) {
			displayResult(tour, result);
		}
	}

	/// <summary>
	/// Conflict and timeout pass a null result, so displayResult skips the rank achievements and
	/// the points and season labels.
	/// </summary>
	private void onResultSubmitConflict(TournamentResult originalResult) {
		tourService.onResultSubmit.remove(onResultSubmit);
		tourService.onResultSubmitConflict.remove(onResultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(onResultSubmitTimeout);
		displayResult(tour, null);
	}

	private void onResultSubmitTimeout(TourResult timedOutResult) {
		tourService.onResultSubmit.remove(onResultSubmit);
		tourService.onResultSubmitConflict.remove(onResultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(onResultSubmitTimeout);
		displayResult(tour, null);
	}
	
	/// <summary>
	/// Error overload: hides the activity indicator and writes the one message into all eight text
	/// fields; trophiesTitle keeps its text.
	/// </summary>
	private void displayResult(string message) {
		app.hideAsyncActivityIndicator();
		seasonId.Text = message;
		tourName.Text = message;
		progress.Text = message;
		points.Text = message;
		seasonTitle.Text = message;
		seasonPoints.Text = message;
		seasonRank.Text = message;
		seasonTrophies.Text = message;
	}

	/// <summary>
	/// Progress text has three cases. A win shows endTourWon1. A result at or past
	/// TourProgress.Round.F for totalRounds shows endTourRunnerUp1. Anything else shows the round
	/// title for the result.
	/// </summary>
	private void displayResult(Tour tour, TournamentResult tourResult) {
		app.hideAsyncActivityIndicator();
		seasonId.Text = tour.seasonId.ToString();
		tourName.Text = tour.title;
		if (won) {
			progress.Text = StringsStore.Get("endTourWon1");
		} else if( tourResult != null && tourResult.result >= TourProgress.Round.F(totalRounds) ) {
			progress.Text = StringsStore.Get("endTourRunnerUp1");
		} else {
			progress.Text = TourProgress.roundTitle(tourResult.result, totalRounds);
		}
		if(tourResult != null) {
			// Rank 1 completes the rank-1 achievement, and ranks 2 to 10 complete the top-10 one.
			// Rank 0 or below, or above 10, completes neither.
			if(tourResult.rank == 1) {
				app.storeManager.achievementService.achievementComplete( "com.garteno.sticktennistour.worldNo1" );
			} else if(tourResult.rank > 0 && tourResult.rank <= 10)  {
				app.storeManager.achievementService.achievementComplete( "com.garteno.sticktennistour.top10" );
			}
			points.Text = tourResult.points.ToString() + " " + StringsStore.Get("POINTS");
			seasonTitle.Text = string.Format("{0} {1}",StringsStore.Get("season"), tourResult.seasonId.ToString());
			seasonPoints.Text = tourResult.cumlativePoints.ToString();
			seasonRank.Text = tourResult.rank.ToString();
			// The trophy count comes from settings, not from the tournament result.
			seasonTrophies.Text = app.storeManager.settingsStore.retrieve("tourTrophiesCount").ToString();
			trophiesTitle.Text = string.Format("{0}:", trophiesTitle.Text);
		}
	}
	
	/// <summary>
	/// Handlers attach here and detach in stop. Two starts without a stop between them would
	/// register each click handler twice with +=.
	/// </summary>
	public override void start() {
		base.start();
		setButtonClicks(true);
	}
	
	/// <summary>
	/// tourService is set only in prepare, so the null check covers a stop that runs before
	/// prepare.
	/// </summary>
	public override void stop() {
		if(tourService != null) {
			tourService.onResultSubmit.remove(onResultSubmit);
			tourService.onResultSubmitConflict.remove(onResultSubmitConflict);
			tourService.onResultSubmitTimeout.remove(onResultSubmitTimeout);
		}
		setButtonClicks(false);
		base.stop();
	}
	
	/// <summary>
	/// Adds or removes the same four click handlers as a set; the social flows turn them off while
	/// sharing and back on afterwards.
	/// </summary>
	private void setButtonClicks(bool enable) {
		if (enable) {
			continueButton.OnClick += this.handleBackButton;
			numberOneContinueButton.OnClick += handleNumberOneContinueAction;
			facebookButton.OnClick += facebookButtonClick;
			twitterButton.OnClick += twitterButtonClick;
		}
		else {
			continueButton.OnClick -= this.handleBackButton;
			numberOneContinueButton.OnClick -= handleNumberOneContinueAction;
			facebookButton.OnClick -= facebookButtonClick;
			twitterButton.OnClick -= twitterButtonClick;
		}
	}
	
	/// <summary>
	/// The hardware back button and the continue button share one path through the panels.
	/// </summary>
	public override void handleBackButton() {
		continueToTourMenu();
	}
	
	/// <summary>
	/// The first call hides the flash and tour panel. It opens the number one panel (hiding
	/// mainTile) for rank 1, else the season end panel if the season is completed, else it leaves.
	/// Later calls leave. Example: rank 1 in a completed season shows number one;
	/// handleNumberOneContinueAction then shows season end, and the next call here pops to the main
	/// menu.
	/// </summary>
	private void continueToTourMenu() {
		if(isTournamentEndResultShown) {
			app.popToView("MainMenu");
		} else {
			isTournamentEndResultShown = true;
			flash.gameObject.SetActive(false);
			tourEndPanel.SetActive(false);
			if(isNumberOne) {
				mainTile.SetActive(false);
				numberOnePanel.SetActive(true);
			} else if(isSeasonCompleted) {
				seasonEndPanel.SetActive(true);
			} else {
				app.popToView("MainMenu");
			}
		}
	}

	/// <summary>
	/// If the season is also completed, mainTile comes back together with the season end panel;
	/// otherwise the number one panel leads straight to the main menu.
	/// </summary>
	private void handleNumberOneContinueAction() {
		if (isSeasonCompleted) {
			numberOnePanel.SetActive(false);
			seasonEndPanel.SetActive(true);
			mainTile.SetActive(true);
		} else {
			app.popToView("MainMenu");
		}
	}

	/// <summary>
	/// The social controller exists only after a Facebook share started, so it is detached and
	/// disposed only then. The screenshot handler removal covers a post still pending at dispose.
	/// </summary>
	public override void dispose() {
		base.dispose();
		if(socialController != null) {
			socialController.onPostLogin.remove(postLoginhandler);
			socialController.onStart.remove(start);
			socialController.onStop.remove(stop);
			socialController.dispose();
			socialController = null;
		}
		if(facebookService != null) facebookService.onScreenshotPosted.remove(fbscreenshotPosted);
	}

	/// <summary>
	/// Models arrive in the order prepare requested: 0 tour end, 1 number one, 2 season end. Only
	/// the first gets a trophy, winner on a win or runnerUp at the Round.F threshold. All three get
	/// the same offset, chosen by the female flag, and unit scale.
	/// </summary>
	private void characterLoaded(CharacterModel[] character) {
		CharacterModel.modelCreatedMultiple.remove(characterLoaded);
		STUtils.AddChild(tourEndCharacter, character[0]);
		STUtils.AddChild(numberOneCharacter, character[1]);
		STUtils.AddChild(seasonEndCharacter, character[2]);
		if (won) {
			character[0].trophy = tour.trophies.winner;
		} else if( tourResult != null && tourResult.result >= TourProgress.Round.F(totalRounds) ) {
			character[0].trophy = tour.trophies.runnerUp;
		}
		if(playerAccount.female) {
			character[0].transform.localPosition = new Vector3(-9.5f, -2, 0);
			character[1].transform.localPosition = new Vector3(-9.5f, -2, 0);
			character[2].transform.localPosition = new Vector3(-9.5f, -2, 0);
		} else {
			character[0].transform.localPosition = new Vector3(-11, -3, 0);
			character[1].transform.localPosition = new Vector3(-11, -3, 0);
			character[2].transform.localPosition = new Vector3(-11, -3, 0);
		}
		character[0].transform.localScale = Vector3.one;
		character[1].transform.localScale = Vector3.one;
		character[2].transform.localScale = Vector3.one;
	}

	/// <summary>
	/// With no Facebook service, a popup appears and the buttons stay active. Otherwise the buttons
	/// are disabled and a new SocialController runs the login. Its onStart and onStop call this
	/// view's start and stop, and postLoginhandler continues the share.
	/// </summary>
	private void facebookButtonClick() {
		if(facebookService == null) {
			App.Instance().messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
			return;
		}
		setButtonClicks(false);
		socialController = new SocialController();
		socialController.onPostLogin.add(postLoginhandler);
		socialController.onStart.add(start);
		socialController.onStop.add(stop);
		socialController.socialServiceButtonClick(facebookService, app);
	}

	/// <summary>
	/// A returned STPlayer with a different id completes sign-in, with a reward when it has no
	/// avatar, and in that reward case the share is skipped. The same player only updates the
	/// stored display name. Any other obj type goes on to the share.
	/// </summary>
	private void postLoginhandler(SocialService selectedService, object obj) {
		if(socialController != null) {
			socialController.onPostLogin.remove(postLoginhandler);
			socialController.onStart.remove(start);
			socialController.onStop.remove(stop);
		}
		app.hideServerWaitIndicator();
		bool awardReward = false;
		if(obj.GetType() == typeof(STPlayer)) {
			STPlayer player = obj as STPlayer;
			if(player.playerId != app.storeManager.accountStore.retrievePlayer().playerId) {
				awardReward = player.avatar == null;
				app.signInCompletedSuccessfully(player, awardReward);
			} else {
				app.storeManager.accountStore.updatePlayerDisplayName(player.displayName);
			}
		}
		if(!awardReward) StartCoroutine(CaptureAndShareScreenOnFacebook());
	}
	
	/// <summary>
	/// If posting is not possible, start re-enables the buttons and the coroutine ends. Otherwise
	/// the button panel is hidden, and the coroutine waits for the end of the frame so the panel is
	/// gone when the screenshot is taken before posting.
	/// </summary>
	private IEnumerator CaptureAndShareScreenOnFacebook() {
		app.destroyActivityIndicator();
		if (!app.storeManager.facebookService.canPostScreenshotToFB()) {
			start();
			yield break;
		}
		showScreenShotView();
		yield return new WaitForEndOfFrame();
		facebookService.onScreenshotPosted.add(fbscreenshotPosted);
		// name is the Unity object name of this component, passed with the callback method name
		// screenshotPostedToFB.
		facebookService.postScreenshotToFB(StringsStore.Get("bragMessageEndTourFacebook"), garteNoURL, name, "screenshotPostedToFB");
	}

	/// <summary>
	/// start re-enables the buttons and the panel returns whatever the outcome. The share event is
	/// logged only with no error and no cancel.
	/// </summary>
	private void fbscreenshotPosted(string error, bool cancelled) {
		start();
		facebookService.onScreenshotPosted.remove(fbscreenshotPosted);
		if(string.IsNullOrEmpty(error) && !cancelled) {
			string evt = "FB_share_match";
			Hash posteventParameters = new Hash();
			posteventParameters.Add("Result", (!won) ? "lose" : "win");
			posteventParameters.Add("Game Mode", "tour");
			FlurryManager.logEvent(evt, posteventParameters);
		}
		numberOneButtonsPanel.SetActive(true);
	}

	/// <summary>
	/// Same guard as Facebook but with no login step. StartCoroutine takes a string here, so it
	/// must match the coroutine's method name exactly.
	/// </summary>
	private void twitterButtonClick() {
		if(twitterService == null) {
			App.Instance().messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
			return;
		}
		setButtonClicks(false);
		StartCoroutine("CaptureAndShareScreenOnTwitter");
	}

	/// <summary>
	/// After the end-of-frame wait, a possible post names screenshotPostedToTwitter as its
	/// callback; otherwise a popup appears and showNormalView restores the buttons.
	/// </summary>
	private IEnumerator CaptureAndShareScreenOnTwitter() {
		showScreenShotView();
		yield return new WaitForEndOfFrame();
		if (twitterService.canPostScreenshotToTwitter()) {
			twitterService.postScreenshotToTwitter(StringsStore.Get("bragMessageEndTourTwitter"), garteNoURL, name, "screenshotPostedToTwitter");
		} else {
			App.Instance().messagePopup.show(StringsStore.Get("cannotPostScreenshot"));
			showNormalView();
		}
	}

	private void showScreenShotView() {
		numberOneButtonsPanel.SetActive(false);
	}

	/// <summary>
	/// Restores the button panel and the click handlers after a share attempt.
	/// </summary>
	private void showNormalView() {
		numberOneButtonsPanel.SetActive(true);
		setButtonClicks(true);
	}

	/// <summary>
	/// Public callbacks named in the post calls. Each restores the view and logs a share event with
	/// Result set to win or lose from won, and Game Mode set to tour.
	/// </summary>
	public void screenshotPostedToFB() {
		showNormalView();
		string evt = "FB_share_match";
		Hashtable posteventParameters = new Hash();
		posteventParameters.Add("Result", (!won) ? "lose" : "win");
		posteventParameters.Add("Game Mode", "tour");
		FlurryManager.logEvent(evt, posteventParameters);
	}

	public void screenshotPostedToTwitter() {
		showNormalView();
		string evt = "Twitter_share_match";
		Hashtable posteventParameters = new Hash();
		posteventParameters.Add("Result", (!won) ? "lose" : "win");
		posteventParameters.Add("Game Mode", "tour");
		FlurryManager.logEvent(evt, posteventParameters);
	}
}
