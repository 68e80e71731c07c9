/*
 * Shows a tour's knockout draw and lets the player start their next match or forfeit the tour.
 * prepare takes the tour from the view data, uses the passed draw status or loads or creates one,
 * then builds the MatchConfig for the player's next match and the DrawPanel that opens PreMatch or
 * the forfeit prompt. Forfeiting records the player's loss, plays out the remaining matches,
 * removes the stored draw, updates and submits tournament points, logs analytics and achievements,
 * and returns to MainMenu.
 */
using UnityEngine;
using Hash = Boo.Lang.Hash;
//--- Unity Studio Stuff Added ---
using System.Collections;
//--------------------------------

[System.Serializable]
public class DrawViewController : ViewContainer {
	
	private DrawPanel drawPanel;
	private ForfeitDialogue forfeitDialogue;
	private Tour tour;
	private MatchConfig nextMatch;
	private TourDrawStatus drawStatus;
	
	public DrawViewController() {

	}

	public override void prepare() {
		base.prepare();
		
		if(app.storeManager == null) app.init();
		
		Hashtable args = (Hashtable) app.getCurrentViewData();
		tour = (Tour) args["tour"];
		drawStatus = (TourDrawStatus) args["drawStatus"];
		// When the view data has no draw status, it is read from the tour store or created there.
		if( ReferenceEquals(drawStatus,null) ) initDrawStatus();
		setBackgroundColour(tour.backgroundColour);
		SlamMatchResult playerMatchResult = null;
		playerMatchResult = drawStatus.getNextPlayerMatch();
		
		// With no next player match, nextMatch and drawPanel stay null, and start has no panel to
		// scroll.
		if(playerMatchResult != null)
		{
			nextMatch = createMatchConfig(playerMatchResult, drawStatus);
			createDrawPanel();
		}

		app.postSplashViewSetByPushNotificationHandler = null;
	}

	private void initDrawStatus(){

		System.Collections.Generic.List<SeedConfig> seedConfigs = app.storeManager.tourStore.retrieveTourSeeds(tour.matchId);
		SeedConfig personConfig = seedConfigs.Find(seedConfig => seedConfig.isYou);
		drawStatus = app.storeManager.tourStore.retrieveDrawStatus(tour, seedConfigs);
		if(drawStatus==null){
			// A new draw is built only when the store holds none for this tour, and it is saved at
			// once; the boolean argument is true for match ids up to 6 ("4" gives true, "7" gives
			// false).
			drawStatus = new TourDrawStatus(seedConfigs, personConfig, tour.numberOfSets, (int.Parse(tour.matchId) > 6 ? false : true), tour.totalRounds, app.storeManager.settingsStore);
			app.storeManager.tourStore.storeDrawStatus(tour.matchId, drawStatus);
		}	
	}
	
	public override void start() {
		base.start();
		if (drawPanel != null) StartCoroutine(drawPanel.scrollToPlayerPosition());
	}
	
	public override void stop() {
		base.stop();
	}
	
	public override void dispose() {
		base.dispose();
	}
	
	public override void handleBackButton(){
		app.replaceView("MainMenu");
	}
	
	private MatchConfig createMatchConfig (SlamMatchResult latestResult, TourDrawStatus tourDrawStatus) {
		
		MatchConfig matchConfig = new MatchConfig();
		matchConfig.id = tour.matchId;
		matchConfig.title = tour.title;
		matchConfig.gameMode = "tour";
		matchConfig.gameLevel = drawStatus.currentRound;
		matchConfig.player = latestResult.player1.player;
		matchConfig.opponent = latestResult.player2.player;
		matchConfig.venue = tour.venue.toVenueConfig();
		matchConfig.numberOfSets = tour.numberOfSets;
		matchConfig.totalRounds = tourDrawStatus.totalRounds;
		// The celebration level is 1 for rounds before the round returned by TourProgress.Round.F
		// for this tour's round count, and 2 from that round on.
		matchConfig.celebrationLevel = drawStatus.currentRound < TourProgress.Round.F(tour.totalRounds) ? 1 : 2;
		matchConfig.finishSystem = typeof(FinishTourSystem);
		matchConfig.finishComponent = new FinishTour();
		// The score handler gets the same FinishTour instance that is stored as finishComponent,
		// plus the shared draw status it will update.
		matchConfig.postMatchScoreHandler = new PostTourScoreHandler(app.storeManager, drawStatus, (FinishTour) matchConfig.finishComponent );
		matchConfig.seasonId = tour.seasonId;	
		
		return matchConfig;
	}

	private void createDrawPanel(){
		drawPanel = DrawPanel.create(drawStatus, tour);
		drawPanel.startMatch += showPreMatch;
		drawPanel.forfeitTour += promptForfeit;
	}

	private void showPreMatch(){
        app.pushView("PreMatch", new Hash {{ "matchConfig", nextMatch }, { "bgColour", tour.backgroundColour }});
	}

	private void promptForfeit(){
		// The dialogue is created, scaled, placed at the popup depth and given its message only
		// once, then reused for later prompts.
		if(!forfeitDialogue){
			forfeitDialogue = ForfeitDialogue.create();
			forfeitDialogue.transform.localScale = Vector3.one;
			forfeitDialogue.transform.localPosition = new Vector3(0, 0, MenuDisplayDepths.messagePopup);
			forfeitDialogue.message.Text = StringsStore.Get("tourForfeitMessage");
			STUtils.AddComponentIfNotAdded(forfeitDialogue.gameObject, typeof(PopUp));
		}
		PopUp pu = forfeitDialogue.gameObject.GetComponent<PopUp>();
		pu.intensity = 3;
		// Handlers are added on every call; a signal keeps one copy of each.
		forfeitDialogue.no += pu.hide;
		forfeitDialogue.yes += forfeitTour;
		pu.show();
	}

	private void forfeitTour(){
		
		// Points are calculated for the current round before the draw changes; the player's match
		// is then stored with empty score lists before playAllNextMatches plays out the rest.
		TournamentResult tournamentResult = TourPointsCalculator.calculate(tour.seasonId, int.Parse(tour.matchId), nextMatch.gameLevel, true, false, app.storeManager, tour.totalRounds);
		drawStatus.updatePlayerMatchResult(nextMatch, new System.Collections.Generic.List<int>(), new System.Collections.Generic.List<int>(), app.storeManager);
		drawStatus.playAllNextMatches(nextMatch, app.storeManager);
		// The stored draw for this tour is removed before the cumulative points for all rounds are
		// updated and submitted.
		app.storeManager.tourStore.deleteDrawStatus(tour.matchId);
		TournamentResults tournamentResults = app.storeManager.progressStore.updateCumalativeTournamentPoints(nextMatch.seasonId, int.Parse(tour.matchId), TourPointsCalculator.getPointsForAllRounds(nextMatch.seasonId, int.Parse(tour.matchId), app.storeManager, nextMatch.totalRounds), tour.players, tournamentResult);
		app.storeManager.tourService.submitResult(tournamentResults); 

		//tournament forfeited flurry event
		string str = "Tournament_forfeited";
		Hash map = new Hash();
		map.Add("Tournament", tour.matchId);
		map.Add("Tokens", app.storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
		FlurryManager.logEvent(str, map);
		GAManager.logTourProgress(tour.matchId, nextMatch.gameLevel, "forfeit", (float) app.storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"),tour.totalRounds);
		
		// The switch to MainMenu happens here, but the season event, the achievements and the
		// setting below still run afterwards.
		handleBackButton();
		
		//end season flurry event: actually when the user forfeited the 'Finally'
		if(tour.matchId == "28") {
			string str2 = "Season_end";
			Hash map2 = new Hash();
			map2.Add("Season", tour.seasonId);
			map2.Add("Tokens", app.storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
			FlurryManager.logEvent(str2, map2);
			GAManager.logSeasonProgress(tour.seasonId, "end", (float) app.storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
		}
		// Rank 1 completes one achievement and ranks 2 to 10 complete another, so rank 7 gives the
		// second; a rank of 0 or less completes none.
		if(tournamentResult.rank == 1){
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.worldNo1");
		}else if(tournamentResult.rank > 0 && tournamentResult.rank <= 10){
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.top10");
		}
		// Forfeiting in a round before the one returned by TourProgress.Round.SF stores
		// showAttributeEnhancingTrainingLevel as 1.
		if(nextMatch.gameLevel < TourProgress.Round.SF(nextMatch.totalRounds)){
			app.storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel", 1);
		}
	}
		
}
