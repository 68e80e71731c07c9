/*
 * Finishes an exhibition match in the same shape as the daily flow: build a final LiveEventResult,
 * set finish.won, log, submit through the exhibition service and update counters. The Flurry id
 * comes from the user's current exhibition match as returned by the service, not from a lookup by
 * match.id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PostExhibitionScoreHandler : PostMatchScoreHandlerBase
{
	private FinishExhibition finish;
	private LiveEventResult previousExhibitionEventResult;

	public PostExhibitionScoreHandler(StoreManager storeManager, FinishExhibition finish) : base(storeManager) {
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
		result.playerScore = new LiveEventScore(playerScoreArr, playerMatchScore.sets, playerMatchScore.totalGames, playerMatchScore.totalPoints);
		result.opponentScore = new LiveEventScore(opponentScoreArr, opponentMatchScore.sets, opponentMatchScore.totalGames, opponentMatchScore.totalPoints);
		// No gender is set on exhibition results. Forfeits are still submitted, marked by
		// isForfeited.
		result.state = "final";
		result.isForfeited = finish.forfeit;
		
		//Evaluate score details
		var exhibitionMatch = storeManager.exhibitionService.retrieveUserExhibitionMatch();
		// A forfeit always counts as a loss, whatever hasWon says.
		finish.won = !finish.forfeit && result.hasWon;
		if (finish.forfeit) {
			
			//Flurry
			var flurryEvent = "Exhibition_forfeited";
			// Both Flurry branches tag the event with the exhibition match's id. Google Analytics
			// is reported through logDailyProgress with the labels forfeit, end or fail.
			var flurryParams = new Hashtable();
			flurryParams.Add("Event", exhibitionMatch.getFlurryEventId());
			FlurryManager.logEvent(flurryEvent, flurryParams);
			
			//Google Analytics
			GAManager.logDailyProgress(match.id, match.gameType, "forfeit");
			
		} else {
			
			//Flurry
			var flurryEvent = finish.won ? "Exhibition_completed" : "Exhibition_failed";
			var flurryParams = new Hashtable();
			flurryParams.Add("Event", exhibitionMatch.getFlurryEventId());
			FlurryManager.logEvent(flurryEvent, flurryParams);
			
			//Google Analytics
			GAManager.logDailyProgress(match.id, match.gameType, finish.won ? "end" : "fail");
			
		}
		
		//Submit score
		storeManager.exhibitionService.submitResult(result);
		
		//Update client side played count filters
		if (!result.isForfeited) {
			// Only non-forfeited matches raise the shared challengePlayedCount and
			// exhibitionMatchCount, each by one.
			storeManager.settingsStore.store("challengePlayedCount", storeManager.settingsStore.retrieve("challengePlayedCount") + 1);
			var nameDaily = "exhibitionMatchCount";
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
	/// Only the shared global achievement check runs, so exhibitions add no achievements of their
	/// own.
	/// </summary>
	virtual protected void checkAchievements(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore) {
		
		checkGlobalAchievements(match, playerScore, opponentScore);
		
	}
}
