/*
 * Settles a tour match by working out whether the player won and computing tour points, then
 * either closes the tour or advances its draw. Closing deletes the saved draw status, awards
 * tokens, handles trophies on the final and submits cumulative points. Advancing plays the
 * remaining matches of the round and saves the draw. After either path it logs analytics, updates
 * counters and energy, runs the base class bookkeeping and schedules a reminder notification.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;

[Serializable]
public class PostTourScoreHandler : PostMatchScoreHandlerBase
{
	private FinishTour finish;

	private TourDrawStatus status;

	public PostTourScoreHandler(StoreManager storeManager, TourDrawStatus status, FinishTour finish) : base(storeManager)
	{
		this.status = status;
		this.finish = finish;
	}

	public override void storeScore(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore, Score playerMatchScore, Score opponentMatchScore, TimeSpan playDuration)
	{
		string text = match.id;
		List<int> playerScore2 = null;
		List<int> opponentScore2 = null;
		// An empty match id leaves both lists null, and a forfeit leaves them empty so no set
		// scores are recorded.
		if (!string.IsNullOrEmpty(text))
		{
			playerScore2 = new List<int>();
			opponentScore2 = new List<int>();
			if (!finish.forfeit)
			{
				scoreToArray(playerScore, opponentScore, playerScore2, opponentScore2);
			}
		}

		// A forfeit is never a win, and a tie in sets counts as a loss.
		finish.won = !finish.forfeit && playerMatchScore.sets > opponentMatchScore.sets;
		// match.id also serves as the tournament id, so it must parse as an integer or this call
		// throws.
		TournamentResult tournamentResult = TourPointsCalculator.calculate(match.seasonId, int.Parse(text), match.gameLevel, finish.forfeit, finish.won, storeManager, match.totalRounds);
		finish.tourResult = tournamentResult;
		Tour tour = storeManager.tourStore.retrieveTour(match.seasonId, text);

		// The tour ends on a loss, on a forfeit, or on a win at the final level or beyond. A win
		// in an earlier round keeps the tour going.
		if (!finish.won || finish.forfeit || (finish.won && match.gameLevel >= TourProgress.Round.F(match.totalRounds)))
		{
			status.updatePlayerMatchResult(match, playerScore2, opponentScore2, storeManager);
			storeManager.tourStore.deleteDrawStatus(text);
			tournamentResult.tokensAcheived = TourConfig.getTokensAchieved(tournamentResult.result, finish.forfeit, match.totalRounds);
			
			// Reaching the final earns a trophy either way, as winner or runner-up, while a loss
			// in an earlier round still plays out the remaining draw.
			if (match.gameLevel >= TourProgress.Round.F(match.totalRounds))
			{
				finish.trophy = (!finish.won) ? tour.trophies.runnerUp : tour.trophies.winner;
				storeManager.accountStore.updateTrophyCount();
				storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.many");

				// The grand slam achievement applies only to tour id 22 and also requires the
				// previous four grand slam matches to have been won.
				if (finish.won && int.Parse(text) == 22 && storeManager.progressStore.hasWonPrevious4GrandSlamMatches(match.seasonId))
				{
					storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.grandSlam");
				}
				GAManager.logTourProgress(match.id, match.gameLevel, "end", (float)storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"), match.totalRounds);
			}
			else
			{
				status.playAllNextMatches(match, storeManager);
			}
			
			if (finish.won)
			{
				string key = "Tournament_completed";
				Hash hash = new Hash();
				hash.Add("Tournament", tour.matchId);
				hash.Add("Duration", playDuration.TotalHours);
				hash.Add("Tokens", storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
				FlurryManager.logEvent(key, hash);
			}
			
			// Cumulative points are updated with the full per-round table and this result before
			// being submitted.
			TournamentResults results = storeManager.progressStore.updateCumalativeTournamentPoints(match.seasonId, int.Parse(text), TourPointsCalculator.getPointsForAllRounds(match.seasonId, int.Parse(text), storeManager, match.totalRounds), tour.players, tournamentResult);
			storeManager.tourService.submitResult(results);
			// For tour id 28, a season-end event is logged and the stored
			// opponentsUsedIn5RoundedTours value is cleared.
			if (tour.matchId == "28")
			{
				string key2 = "Season_end";
				Hash hash2 = new Hash();
				hash2.Add("Season", tour.seasonId);
				hash2.Add("Tokens", storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
				FlurryManager.logEvent(key2, hash2);
				GAManager.logSeasonProgress(match.seasonId, "end", (float)storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
				storeManager.settingsStore.storeString("opponentsUsedIn5RoundedTours", string.Empty);
			}
		}
		else
		{
			// The draw is advanced and this result recorded before the status is saved under the
			// match id for the next round.
			status.playAllNextMatches(match, storeManager);
			status.updatePlayerMatchResult(match, playerScore2, opponentScore2, storeManager);
			storeManager.tourStore.storeDrawStatus(text, status);
			if (finish.won)
			{
				// Preloads hand images for both trophies ahead of the later rounds.
				tour.trophies.winner.downloadHandsIfNotExists();
				tour.trophies.runnerUp.downloadHandsIfNotExists();
			}
		}
		
		if (!finish.won && !finish.forfeit && match.gameLevel == TourProgress.Round.F(match.totalRounds))
		{
			storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.serious");
		}
		
		if (finish.forfeit)
		{
			string key3 = "Tournament_forfeited";
			Hash hash3 = new Hash();
			hash3.Add("Tournament", tour.matchId);
			hash3.Add("Tokens", storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
			FlurryManager.logEvent(key3, hash3);
			GAManager.logTourProgress(match.id, match.gameLevel, "forfeit", (float)storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"), match.totalRounds);
		}
		else if (!finish.won)
		{
			string key4 = "Tournament_failed";
			Hash hash4 = new Hash();
			hash4.Add("Tournament", tour.matchId);
			hash4.Add("Tokens", storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
			FlurryManager.logEvent(key4, hash4);
			GAManager.logTourProgress(match.id, match.gameLevel, "fail", (float)storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"), match.totalRounds);
		}
		else if (match.gameLevel < TourProgress.Round.F(match.totalRounds))
		{
			GAManager.logTourProgress(match.id, match.gameLevel, "end", match.totalRounds);
		}
		
		// Counts a tournament as played only when its final is reached without forfeiting.
		if (!finish.forfeit && match.gameLevel == TourProgress.Round.F(match.totalRounds))
		{
			storeManager.settingsStore.store("tournamentPlayedCount", storeManager.settingsStore.retrieve("tournamentPlayedCount") + 1.0);
		}
		
		// A loss before the semi-final flags the training level and queues a coach message.
		if (!finish.won && match.gameLevel < TourProgress.Round.SF(match.totalRounds))
		{
			storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel", 1.0);
			storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(CoachMessages.TrainingLevelAvailable));
		}
		// These calls run after every tour match, whichever branch was taken above.
		App.Instance().storeManager.energyManagerService.updateUserEnergyTimestampAfterTourMatch();
		App.Instance().storeManager.energyManagerService.DepleteTourEnergy();
		updateWinAndLoseCount(finish);
		checkAchievements(match, playerScore, opponentScore);
		checkForPromotionAd();
		schedulePostTourNotifications();
	}

	protected virtual void checkAchievements(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore)
	{
		checkGlobalAchievements(match, playerScore, opponentScore);
	}
	
	protected virtual void schedulePostTourNotifications()
	{
		#pragma warning disable 618
		// The delay comes from the config value activeTournamentNotificationWaitTimeDays, passed
		// through STUtils.GetSeconds.
		App.Instance().storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.ActiveTournament, (int)STUtils.GetSeconds(storeManager.configStore.retrieve("activeTournamentNotificationWaitTimeDays")), 0);
		UnityEngine.Debug.Log("UTN :: ActiveTournament notification scheduled!");
	}
	
}
