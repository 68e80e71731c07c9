/*
 * Records the outcome of a practice level. It decides whether the result beats the stored best,
 * saves a new best, fills the finish screen data, submits a win and logs analytics events. A
 * forfeit only logs and returns, marking the level lost without touching stored progress.
 */
#pragma warning disable 649
using System;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;
using Boo.Lang.Runtime;

[Serializable]
public class PostPracticeScoreHandler : PostMatchScoreHandlerBase
{
	private FinishTraining finish;

	public PostPracticeScoreHandler(StoreManager storeManager, FinishTraining finish) : base(storeManager)
	{
		this.finish = finish;
	}

	public override void storeScore(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore, Score playerMatchScore, Score opponentMatchScore, TimeSpan playDuration)
	{
		if (finish.forfeit)
		{
			finish.won = false;
			string key = string.Format("Training_Level_{0}_End", GameModes.getFlurryLevelFor(match.id));
			Hash hash = new Hash();
			hash.Add("Result", "forfeited");
			hash.Add("Level duration", playDuration.TotalMinutes);
			FlurryManager.logEvent(key, hash);
			GAManager.logTrainingProgress(match.id, "forfeit");
			return;
		}

		BestResultPractice bestResultPractice = storeManager.progressStore.retrievePractice(match.id);
		bool flag = RuntimeServices.EqualityOperator(bestResultPractice, null);
		PracticeComponent practiceComponent = match.practiceComponent;
		BestResultPractice bestResultPractice2 = null;
		bool flag2 = practiceComponent.currentScore >= practiceComponent.requiredScore;
		// Attempts used so far; for example, maxAttempts 5 with 2 remaining gives 3.
		int num = practiceComponent.maxAttempts - practiceComponent.remainingAttempts;
		// Timing level 2 levels rank results by score instead of by attempts.
		bool flag3 = GameModes.isTiming(match.id) && GameModes.isLevel2(match.id);

		// Replaces the stored best in four cases. These are: no record exists, a non-timed level
		// used fewer attempts, this is the first completion, or a timed level beat the stored
		// score or has no score stored.
		if (flag || (!flag3 && !RuntimeServices.EqualityOperator(bestResultPractice, null) && bestResultPractice.attempts > num) || (!bestResultPractice.complete && flag2) || (flag3 && ((!RuntimeServices.EqualityOperator(bestResultPractice, null) && !RuntimeServices.EqualityOperator(bestResultPractice.playerScore, null) && bestResultPractice.playerScore.Count > 0 && bestResultPractice.playerScore[0] < practiceComponent.currentScore) || (!RuntimeServices.EqualityOperator(bestResultPractice, null) && RuntimeServices.EqualityOperator(bestResultPractice.playerScore, null)))))
		{
			bestResultPractice2 = new BestResultPractice();
			bestResultPractice2.matchId = match.id;
			bestResultPractice2.attempts = num;
			bestResultPractice2.complete = flag2;
			// Only timed results store a score list, so other new records keep playerScore null.
			if (flag3)
			{
				List<int> list = new List<int>();
				list.Add(practiceComponent.currentScore);
				bestResultPractice2.playerScore = list;
			}
			storeManager.progressStore.storePractice(bestResultPractice2);
		}

		// The finish screen gets the attempts remaining, not the attempts used.
		finish.attempts = practiceComponent.remainingAttempts;
		finish.maxAttempts = practiceComponent.maxAttempts;
		finish.won = flag2;
		string firstStarts = "failed";
		if (finish.won)
		{
			// bestResultPractice2 is null here when the stored best was kept.
			storeManager.trainingService.submitResult(match, bestResultPractice2, playerScore, opponentScore);
			// Reports "completed first time" when there was no record or the record was not yet
			// complete.
			firstStarts = (flag || !bestResultPractice.complete) ? "completed first time" : "completed";
		}
		if (finish.won)
		{
			GAManager.logTrainingProgress(match.id, "end", (float)num);
		}
		else
		{
			GAManager.logTrainingProgress(match.id, "fail");
		}
		string key2 = $"Training_Level_{GameModes.getFlurryLevelFor(match.id)}_End";
		Hash hash2 = new Hash();
		hash2.Add("Result", firstStarts);
		hash2.Add("Level duration", playDuration.TotalMinutes);
		FlurryManager.logEvent(key2, hash2);
	}

	protected virtual void checkAchievements(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore)
	{
	}
}
