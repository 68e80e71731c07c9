/*
 * Finishes a daily challenge. It builds a final LiveEventResult from the score, sets finish.won,
 * logs to Flurry and Google Analytics, submits the result and updates local counters. A forfeit
 * still submits its result, flagged isForfeited, and still runs the counts, achievements and
 * promotion check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PostDailyScoreHandler : PostMatchScoreHandlerBase
{
	private FinishDaily finish;
	private LiveEventResult previousDailyEventResult;

	public PostDailyScoreHandler(StoreManager storeManager, FinishDaily finish) : base(storeManager) {
		this.finish = finish;
	}
	
	public override void storeScore(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore, Score playerMatchScore, Score opponentMatchScore, TimeSpan playDuration) {
		
		//Arrays
		var playerScoreArr = new List<int>();
		var opponentScoreArr = new List<int>();
		scoreToArray(playerScore, opponentScore, playerScoreArr, opponentScoreArr);
		
		//Result
		var result = new LiveEventResult();
		result.matchId = match.id;
		// Each side's score carries its per-set list from scoreToArray plus its set, game and
		// point totals.
		result.playerScore = new LiveEventScore(playerScoreArr, playerMatchScore.sets, playerMatchScore.totalGames, playerMatchScore.totalPoints);
		result.opponentScore = new LiveEventScore(opponentScoreArr, opponentMatchScore.sets, opponentMatchScore.totalGames, opponentMatchScore.totalPoints);
		result.gender = storeManager.accountStore.playerAccount.playerGender;
		result.state = "final";
		result.isForfeited = finish.forfeit;
		
		//Evaluate score details
		var dailyMatch = storeManager.dailyStore.retrieveDailyEvent(match.id);
		// won needs both no forfeit and result.hasWon, so a forfeited match counts as lost
		// whatever the score says.
		finish.won = !finish.forfeit && result.hasWon;
		if (finish.forfeit) {
			
			//Flurry
			var flurryEvent = "Daily_forfeited";
			var flurryParams = new Hashtable();
			flurryParams.Add("Event", dailyMatch.getFlurryEventId());
			FlurryManager.logEvent(flurryEvent, flurryParams);
			
			//Google Analytics
			GAManager.logDailyProgress(match.id, match.gameType, "forfeit");
			
		} else {
			
			//Flurry
			var flurryEvent = finish.won ? "Daily_completed" : "Daily_failed";
			var flurryParams = new Hashtable();
			flurryParams.Add("Event", dailyMatch.getFlurryEventId());
			FlurryManager.logEvent(flurryEvent, flurryParams);
			
			//Google Analytics
			GAManager.logDailyProgress(match.id, match.gameType, finish.won ? "end" : "fail");
			
		}
		
		//Submit score
		storeManager.dailyService.submitResult(result);
		
		//Update client side played count filters
		if (!result.isForfeited) {
			// Counters grow only for played-out matches. challengePlayedCount, which exhibition
			// matches also raise, and dailyChallengeMatchCount each go up by one through a read,
			// add and store.
			storeManager.settingsStore.store("challengePlayedCount", storeManager.settingsStore.retrieve("challengePlayedCount") + 1);
			var nameDaily = "dailyChallengeMatchCount";
			storeManager.settingsStore.store(nameDaily, storeManager.settingsStore.retrieve(nameDaily) + 1);
		}
		
		//Update counts
		updateWinAndLoseCount(finish);
		
		//Check for achievements
		checkAchievements(match, playerScore, opponentScore);
		
		//Check for promotion ad
		checkForPromotionAd();
		
	}
	
	/// <summary>
	/// Only the shared global achievement check runs for daily matches.
	/// </summary>
	virtual protected void checkAchievements(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore) {
		
		checkGlobalAchievements(match, playerScore, opponentScore);
		
	}
}
