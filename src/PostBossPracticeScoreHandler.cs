/*
 * Handles the end of a training match. It sets finish.won, may save a new best result, submits
 * wins, logs the outcome to Flurry and Google Analytics, and runs the count, achievement and
 * promotion checks. A forfeit takes a short path: it sets won to false and logs, but stores
 * nothing and skips the counts, achievements and promotion ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PostBossPracticeScoreHandler : PostMatchScoreHandlerBase
{
	private FinishTraining finish;
	
	public PostBossPracticeScoreHandler(StoreManager storeManager, FinishTraining finish) : base(storeManager) {
		this.finish = finish;
	}
	
	public override void storeScore(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore, Score playerMatchScore, Score opponentMatchScore, TimeSpan playDuration) {
		if (finish.forfeit) {
			finish.won = false;
			
			//Flurry
			var flurryEvent = string.Format("Training_Level_{0}_End", GameModes.getFlurryLevelFor(match.id));
			var flurryParams = new Hashtable();
			flurryParams.Add("Result", "forfeited");
			flurryParams.Add("Level duration", playDuration.TotalMinutes);
			FlurryManager.logEvent(flurryEvent, flurryParams);
			
			//Google Analytics
			GAManager.logTrainingProgress(match.id, "forfeit");
			
		} else {
			
			//Evaluate match
			var bestPracticeResult = storeManager.progressStore.retrievePractice(match.id);
			
			//Calculate stars
			var stars = 0;
			// Stars are 0 when the player has fewer sets, 3 when the opponent won no games, 2 when
			// the opponent won no sets, and 1 otherwise. Example: a 2-1 set win gives 1 star, and
			// a 2-0 win where the opponent took 4 games gives 2.
			if (playerMatchScore.sets < opponentMatchScore.sets) stars = 0;
			else if (opponentMatchScore.totalGames == 0) stars = 3;
			else if (opponentMatchScore.sets == 0) stars = 2;
			else stars = 1;
			
			//Result
			var playerScoreArr = new List<int>();
			var opponentScoreArr = new List<int>();
			scoreToArray(playerScore, opponentScore, playerScoreArr, opponentScoreArr);
			
			//Store result
			BestResultPractice result = null;
			// The stored best is replaced when none exists, when this run has more stars, or when
			// the old one was incomplete and this run earned a star. Otherwise result stays null.
			if (bestPracticeResult == null || bestPracticeResult.stars < stars || (!bestPracticeResult.complete && stars > 0)) {
				
				result = new BestResultPractice();
				result.matchId = match.id;
				result.complete = stars > 0;
				result.stars = stars;
				result.playerScore = playerScoreArr;
				result.opponentScore = opponentScoreArr;
				storeManager.progressStore.storePractice(result);
				
			}
			finish.won = stars > 0;

			//Submit score
			var playType = "failed";
			if (finish.won) {
				
				// result is null here when the stored best was kept. Every win is logged as
				// "completed first time".
				storeManager.trainingService.submitResult(match, result, playerScore, opponentScore);
				playType = "completed first time";
				
			}
			
			//Google Analytics
			if (finish.won) GAManager.logTrainingProgress(match.id, "end");
			else GAManager.logTrainingProgress(match.id, "fail");
			
			//Flurry
			var flurryEvent = string.Format("Training_Level_{0}_End", GameModes.getFlurryLevelFor(match.id));
			var flurryParams = new Hashtable();
			flurryParams.Add("Result", playType);
			flurryParams.Add("Level duration", playDuration.TotalMinutes);
			FlurryManager.logEvent(flurryEvent, flurryParams);
			
			//Update counts
			updateWinAndLoseCount(finish);
			
			//Check for achievements
			checkAchievements(match, playerScore, opponentScore);
			
			//Check for promotion ad
			checkForPromotionAd();
			
		}
	}
	
	virtual protected void checkAchievements(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore) {

		// Global achievements are checked on every non-forfeit finish. The two achievements below
		// also need a won first play, not a replay, of a novice or final-boss match.
		checkGlobalAchievements(match, playerScore, opponentScore);
		
		//Check for replay achievements
		if (!match.isReplay) {
			
			if (finish.won) {
				
				if (GameModes.isNovice(match.id)) storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.semiPro");
				else if (GameModes.isFinalBoss(match.id)) storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.legend");
				
			}
			
		}
		
	}
}
