/*
 * Shared base for match views: it holds the TennisGame and its MatchConfig and reacts to the
 * game's messenger signals. addListeners wires eleven handlers, and stop and exit detach them
 * through removeListeners. saveMatch runs on each score change and when the match starts. On
 * finish, setPostGameView updates counters in the settings store and routes tour results, then
 * deleteSave stops saving and clears the stored match. The started and playing flags gate pausing
 * and saving.
 */
using System;
using UnityEngine;
[System.Serializable]

public class GameViewBase : ViewContainer
{
	protected TennisGame game;
	protected MatchConfig match;
	/// <summary>
	/// Set by matchStarted and cleared by deleteSave; while true, pauseGame saves before pausing.
	/// </summary>
	private bool playing = false;
	/// <summary>
	/// Set once the match starts and never cleared here; pause and resume do nothing before it.
	/// </summary>
	private bool started = false;
	/// <summary>
	/// Counts aces served by the user-controlled player during this view's life.
	/// </summary>
	internal int numberOfAces = 0;
	
	public GameViewBase() {}

    public override void prepare()
	{
		base.prepare();
		// Fades out any playing audio and hides the menu background; exit shows it again.
		AudioManager.Instance().stopWithFadeOut();
		hideBackground();
	}

	public virtual string matchId
	{
		get
		{
			if(match == null)
				return string.Empty; 
			else 
				return match.id;
		}
	}

	private void matchForfeit()
	{
		app.storeManager.matchConfigurator.clearAll();
	}

    protected virtual void setPostGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
		// Counters are updated for every mode except practice.
		if(!match.gameMode.Equals("practice"))
		{
			// A loss or a forfeit counts down both upsell counters; a clean win counts down the
			// login-message counter.
			if(!won || forfeit)
			{
				var upsellCounter = Convert.ToInt32(app.storeManager.settingsStore.retrieve("lostMatchesCounterForRacquetUpsellMessage"));
				var upsellBuyShoesCounter = Convert.ToInt32(app.storeManager.settingsStore.retrieve("lostMatchesCounterForShoesUpsellMessage"));
				
				upsellCounter--;
				upsellBuyShoesCounter--;
				
				// Racquet counter: a stored 1 becomes 0, so it is reset to 5 and the racquet
				// upsell coach message is queued; a stored 3 is saved back as 2.
				if(upsellCounter <= 0)
				{
					app.storeManager.settingsStore.store(
						"lostMatchesCounterForRacquetUpsellMessage", 5d);
					app.storeManager.coachMessageService.updateCoachMessageId(
						Convert.ToDouble(CoachMessages.RacquetRacquetUpsell));
				}
				else
					app.storeManager.settingsStore.store(
						"lostMatchesCounterForRacquetUpsellMessage", upsellCounter);
				
				// The shoes counter resets to 7 and queues the shoes upsell message only when the
				// decremented value is exactly 0.
				if(upsellBuyShoesCounter == 0)
				{
					app.storeManager.settingsStore.store(
						"lostMatchesCounterForShoesUpsellMessage", 7d);
					app.storeManager.coachMessageService.updateCoachMessageId(
						Convert.ToDouble(CoachMessages.RacquetShoesUpsell));
				}
				else
					app.storeManager.settingsStore.store(
						"lostMatchesCounterForShoesUpsellMessage", upsellBuyShoesCounter); 	
			}
			else if(won && !forfeit)
			{
				var newCounter = (int)app.storeManager.settingsStore.retrieve("wonMatchesCounterForLoginMessage");
				
				--newCounter;
				
				// A stored 1 becomes 0, so -1 is stored and the login message is queued. A stored
				// -1 becomes -2 and matches neither branch, so nothing is stored and the counter
				// stays at -1.
				if(newCounter == 0)
				{
					app.storeManager.settingsStore.store("wonMatchesCounterForLoginMessage", -1d);
					app.storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(CoachMessages.UserLogin));
				}
				else if(newCounter > 0)
					app.storeManager.settingsStore.store("wonMatchesCounterForLoginMessage", newCounter);
			}
		}
		
		// Only tour matches have a follow-up route here; practice and other modes return without
		// changing view.
		switch(match.gameMode)
		{
		case "tour":
			setPostTourGameView(won, forfeit, matchConfig);
			break;
			
		case "practice":
			break;
		}
	}

    protected virtual void setPostTourGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
        // A loss, a forfeit, or a win whose gameLevel equals TourProgress.Round.F for totalRounds
        // ends the tournament and opens TournamentEndView with the stored tour and the result.
        if (!won || forfeit || (won && matchConfig.gameLevel == TourProgress.Round.F(matchConfig.totalRounds)))
        {
            app.setOldView("TournamentEndView", new Boo.Lang.Hash
            {
                { "tour", app.storeManager.tourStore.retrieveTour(matchConfig.seasonId, matchConfig.id) },
                { "won", won }, { "forfeit", forfeit }, { "totalRounds", matchConfig.totalRounds } 
            });
		}
        else
        {
            // After a non-final win the energy stats are refreshed first so the read below is
            // current; below 10 the player is sent to MainMenu, otherwise no view is set here.
            app.storeManager.energyManagerService.updateUserEnergyStats();
            double currentEnergy = app.storeManager.energyManagerService.getCurrentUserEnergy();

            if (currentEnergy < 10)
            {
                app.setOldView("MainMenu", null);
            }
		}
	}

	private void matchForfeitDialogue(bool forfeited)
    {
   	}
	
	private void matchFinished(bool won, bool forfeited)
	{
		var view = this;
		
		// Post-game routing runs first, then deleteSave stops per-score saving and clears the
		// stored match.
		view.setPostGameView(won, forfeited, match);
		view.deleteSave();
	}
	
	private void exit(bool won, bool forfeited)
	{
        removeListeners();
        showBackground();
		app.endMatch(won, forfeited, match);

        AudioManager.Instance().playSound("menu-sound");
    }

	public override void stop()
	{
        // Both steps need a game; stop can run when none exists or after dispose cleared it.
        if (game != null)
            removeListeners();

		if (game != null)
		    game.prepareToHide();

		base.stop();
	}

	/// <summary>
	/// Must stay paired one-to-one with removeListeners; replay and deleteSave also toggle the
	/// scoreChanged handler.
	/// </summary>
	protected virtual void addListeners()
	{
		game.getMessenger().matchStarted.add(matchStarted);
		game.getMessenger().exitMatch.add(exit);
		game.getMessenger().matchForfeit.add(matchForfeit);
		game.getMessenger().matchForfeitDialogue.add(matchForfeitDialogue);
		game.getMessenger().changedVolume.add(changedVolume);
		game.getMessenger().aceHit.add(aceHit);
		game.getMessenger().winnerHit.add(winnerHit);
		game.getMessenger().scoreChanged.add(saveMatch);
		game.getMessenger().matchFinished.add(matchFinished);
		game.getMessenger().courtLoaded.add(courtMayBeLoaded);
		game.getMessenger().replay.add(replay);
	}

	protected virtual void removeListeners()
	{		
		game.getMessenger().matchStarted.remove(matchStarted);
		game.getMessenger().exitMatch.remove(exit);
		game.getMessenger().matchForfeit.remove(matchForfeit);
		game.getMessenger().matchForfeitDialogue.remove(matchForfeitDialogue);
		game.getMessenger().changedVolume.remove(changedVolume);
		game.getMessenger().aceHit.remove(aceHit);
		game.getMessenger().winnerHit.remove(winnerHit);
		game.getMessenger().scoreChanged.remove(saveMatch);
		game.getMessenger().matchFinished.remove(matchFinished);
		game.getMessenger().courtLoaded.remove(courtMayBeLoaded);
		game.getMessenger().replay.remove(replay);
	}
	
	private void replay()
	{
		// deleteSave removed the scoreChanged handler at match end; a replay re-adds it so the new
		// match is saved again.
		game.getMessenger().scoreChanged.add(saveMatch);
	}
	
	private void changedVolume(double volume)
	{
		app.storeManager.settingsStore.store("soundVolume", volume);
	}
		
	private void aceHit(PlayerConfig server, PlayerConfig receiver)
	{
		// Only the user's aces unlock the achievement and count; both players' aces are logged as
		// analytics events.
		if(server.userControlled)
		{
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.ace");
			++numberOfAces;
		}
		
		FlurryManager.logEvent("Ace scored", new Boo.Lang.Hash {{"player", server.id}});
		FlurryManager.logEvent("Ace conceeded", new Boo.Lang.Hash {{"player", receiver.id}});
	}
	
	private void winnerHit(PlayerConfig winner, PlayerConfig loser)
	{
		if(winner.userControlled)
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.winner");
	}

	protected virtual void saveMatch()
	{
		Debug.Log("saveMatch");
		app.storeManager.matchConfigurator.storeMatch(match, game);
	}
	
	private void courtMayBeLoaded(CourtBackgroundCreator bgCreator)
	{
		// A null creator cancels the match; otherwise the subclass hook courtLoaded continues
		// setup.
		if(bgCreator == null)
			backToMenu();
		else
			courtLoaded(bgCreator);
	}
	
	protected virtual void courtLoaded(CourtBackgroundCreator bgCreator) {}

	private void backToMenu()
	{
		app.cancelMatch();
	}
	
	private void matchStarted()
	{
		// Saves immediately so a match exists in storage before the first score change.
		playing = true;
		started = true;
		saveMatch();
	}
	
	private void deleteSave()
	{
		playing = false;
		
		game.getMessenger().scoreChanged.remove(saveMatch);
		app.storeManager.matchConfigurator.clearMatch();
	}
	
	public override void dispose()
	{
		if (game != null)
        {
		    // Disposes the game and drops the reference so stop and the guarded methods see no
		    // game.
		    game.dispose();
		    game = null;
        }
	}
	
	public override void handleBackButton()
	{
		game.handleBackButton();
	}
	
	public virtual void pauseGame()
	{
		// Does nothing before the match starts or after dispose; a running match is saved before
		// the game pauses.
		if(started && game != null)
		{
			if(playing)
				saveMatch();
				
			game.pause();
		}
	}
	
	public virtual void resumeGame()
	{
		if(started && game != null)
		{
			game.resume();
		}
	}
	
	protected virtual void logStartMatch()
	{
        switch (match.gameMode)
        {
            case "practice":
            {
                // Each first-play flag is stored as 1 after its first match, so First_mode_played
                // is logged once per mode.
                if (app.storeManager.settingsStore.retrieve("hasPlayedTraining") == 0)
                {
                    app.storeManager.settingsStore.store("hasPlayedTraining", 1d);
                    // Training first played
                    FlurryManager.logEvent("First_mode_played", new Boo.Lang.Hash { { "Game Mode", "training" } });
                }

                FlurryManager.logEvent(string.Format("Training_Level_{0}_Play", GameModes.getFlurryLevelFor(match.id)), new Boo.Lang.Hash { { "Action", match.isReplay ? "restarted" : "started" } });
                GAManager.logTrainingProgress(match.id, "start");

                break;
            }
            case "tour":
            {
                if (app.storeManager.settingsStore.retrieve("hasPlayedTour") == 0)
                {
                    app.storeManager.settingsStore.store("hasPlayedTour", 1d);
                    FlurryManager.logEvent("First_mode_played", new Boo.Lang.Hash { { "Game Mode", "tour" } });
                }

                GAManager.logTourProgress(match.id, match.gameLevel, "start", match.totalRounds);
                break;
            }
            case "exhibition":
            {
                if (app.storeManager.settingsStore.retrieve("hasPlayedExhibition") == 0)
                {
                    app.storeManager.settingsStore.store("hasPlayedExhibition", 1d);
                    // First mode played
                    FlurryManager.logEvent("First_mode_played", new Boo.Lang.Hash { { "Game Mode", "hasPlayedExhibition" } });
                }

                FlurryManager.logEvent("Exhibition_started", new Boo.Lang.Hash { { "Event", match.title + "-" + match.id } });

                GAManager.logExhibitionProgress(match.id, match.gameType, "start");
                break;
            }
            case "daily":
            {
				if(app.storeManager.settingsStore.retrieve("hasPlayedDaily") == 0){                    
                    app.storeManager.settingsStore.store("hasPlayedDaily", 1d);
                    // First mode played
                    FlurryManager.logEvent("First_mode_played", new Boo.Lang.Hash { { "Game Mode", "hasPlayedDaily" } });
                }
				
				GAManager.logDailyProgress(match.id, match.gameType, "start");
                break;
			}
		}
	}

	private void showScorecardAdvert()
	{
		if(app.storeManager.purchaseStore.hasPurchasedAnything())
		{
		}
	}
	
	private void hideScorecardAdvert()
	{
	}
	
	public virtual string getGameMode() {
	    return match.gameMode;
	}

	protected virtual TennisGame createTennisGame(MatchConfig match)
	{
		TennisGame game = null;
		
		// Non-boss practice: service matches, or timing matches at level 2, use Practice; other
		// practice matches use BallMachineGame. Boss and all non-practice matches use Tennis.
		if(match.gameMode == "practice" && !GameModes.isBoss(match.id))
		{
			if(GameModes.isService(match.id) || (GameModes.isTiming(match.id) && GameModes.isLevel2(match.id)))
				game = new Practice();
			else
				game = new BallMachineGame();
		}
		else
			game = new Tennis();
		
		return game;
	}
}
