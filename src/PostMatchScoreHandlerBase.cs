/*
 * Shared post-match bookkeeping for score handlers: it updates counters kept in the settings
 * store, turns per-set scores into text or parallel lists, and reports achievements. Subclasses
 * override storeScore and pick which helpers to call, while the base storeScore only counts the
 * win or loss and checks the global achievements. Each counter is read as a double, incremented
 * and written back, so each call changes it by exactly one.
 */
#pragma warning disable 649
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using LitJson;

[Serializable]
public class PostMatchScoreHandlerBase : PostMatchScoreHandler
{
	private Signal1 successHanlder;

	private Signal1 failure;

	private Signal1 stFailure;

	protected StoreManager storeManager;

	/// <summary>
	/// The three signals are created with their payload types, bool, string and JsonData, and
	/// nothing in this class raises them.
	/// </summary>
	public PostMatchScoreHandlerBase(StoreManager storeManager)
	{
		this.successHanlder = new Signal1(typeof(bool));
		this.failure = new Signal1(typeof(string));
		this.stFailure = new Signal1(typeof(JsonData));
		this.storeManager = storeManager;
	}

	public virtual void storeScore(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore, Score playerMatchScore, Score opponentMatchScore, TimeSpan playDurationInMinutes)
	{
		this.countWinsAndLoses(playerMatchScore, opponentMatchScore);
		this.checkGlobalAchievements(match, playerScore, opponentScore);
	}

	/// <summary>
	/// Forfeited matches change neither counter. Otherwise a win bumps matchWinCount and a loss
	/// bumps matchLoseCount, and checkForPromotionAd later reads both.
	/// </summary>
	protected virtual void updateWinAndLoseCount(FinishBase finish)
	{
		if (!finish.forfeit)
		{
			string text = ((!finish.won) ? "matchLoseCount" : "matchWinCount");
			double num = this.storeManager.settingsStore.retrieve(text);
			this.storeManager.settingsStore.store(text, num + 1.0);
		}
	}

	/// <summary>
	/// Builds a score line with one "player-opponent" pair per set and skips sets where both sides
	/// have zero. For example, sets 6-3 and 4-6 give "6-3 4-6".
	/// </summary>
	protected virtual string formatScore(ScoreConfig player, ScoreConfig opponent)
	{
		string text = string.Empty;
		if (player.set1 > 0 || opponent.set1 > 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(player.set1, "-"), opponent.set1));
		}
		if (player.set2 > 0 || opponent.set2 > 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", player.set2), "-"), opponent.set2));
		}
		if (player.set3 > 0 || opponent.set3 > 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", player.set3), "-"), opponent.set3));
		}
		if (player.set4 > 0 || opponent.set4 > 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", player.set4), "-"), opponent.set4));
		}
		if (player.set5 > 0 || opponent.set5 > 0)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", player.set5), "-"), opponent.set5));
		}
		return text;
	}

	/// <summary>
	/// Appends to the caller's lists in step, so both gain the same number of entries in set order,
	/// using the same zero-skip rule as formatScore.
	/// </summary>
	protected virtual void scoreToArray(ScoreConfig player, ScoreConfig opponent, List<int> playerScore, List<int> opponentScore)
	{
		if (player.set1 > 0 || opponent.set1 > 0)
		{
			playerScore.Add(player.set1);
			opponentScore.Add(opponent.set1);
		}
		if (player.set2 > 0 || opponent.set2 > 0)
		{
			playerScore.Add(player.set2);
			opponentScore.Add(opponent.set2);
		}
		if (player.set3 > 0 || opponent.set3 > 0)
		{
			playerScore.Add(player.set3);
			opponentScore.Add(opponent.set3);
		}
		if (player.set4 > 0 || opponent.set4 > 0)
		{
			playerScore.Add(player.set4);
			opponentScore.Add(opponent.set4);
		}
		if (player.set5 > 0 || opponent.set5 > 0)
		{
			playerScore.Add(player.set5);
			opponentScore.Add(opponent.set5);
		}
	}

	/// <summary>
	/// Compares sets won, and a tie in sets counts as a loss. It uses the keys matchesWon and
	/// matchesLost, which differ from the ones in updateWinAndLoseCount.
	/// </summary>
	protected virtual void countWinsAndLoses(Score playerMatchScore, Score opponentMatchScore)
	{
		if (playerMatchScore.sets > opponentMatchScore.sets)
		{
			int num = (int)(this.storeManager.settingsStore.retrieve("matchesWon") + 1.0);
			this.storeManager.settingsStore.store("matchesWon", (double)num);
		}
		else
		{
			int num2 = (int)(this.storeManager.settingsStore.retrieve("matchesLost") + 1.0);
			this.storeManager.settingsStore.store("matchesLost", (double)num2);
		}
	}

	/// <summary>
	/// The set-based achievements depend on the format: a 6-0 or 6-1 single set, the first two sets
	/// at 6-0 in a three-set match, or the first three sets at 6-0 in a five-set match.
	/// </summary>
	protected virtual void checkGlobalAchievements(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore)
	{
		if (match.gameType.scoreType == "sets")
		{
			if (match.numberOfSets == 1)
			{
				if (playerScore.set1 == 6 && opponentScore.set1 == 0)
				{
					this.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.bagel");
				}
				else if (playerScore.set1 == 6 && opponentScore.set1 == 1)
				{
					this.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.breadStick");
				}
			}
			else if (match.numberOfSets == 3)
			{
				if (playerScore.set1 == 6 && playerScore.set2 == 6 && opponentScore.set1 == 0 && opponentScore.set2 == 0)
				{
					this.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.dbbagel");
				}
			}
			else if (match.numberOfSets == 5 && playerScore.set1 == 6 && playerScore.set2 == 6 && playerScore.set3 == 6 && opponentScore.set1 == 0 && opponentScore.set2 == 0 && opponentScore.set3 == 0)
			{
				this.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.trbagel");
			}
		}
		// This check runs for every score type, and it also fires when both serve counts are zero.
		if (playerScore.serve1In == playerScore.serve1Total)
		{
			this.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.firstServe");
		}
	}

	/// <summary>
	/// Runs only when the four promotion settings hold exactly 1, 2, 3 and 3.
	/// </summary>
	protected virtual void checkForPromotionAd()
	{
		double num = this.storeManager.settingsStore.retrieve("propackPromotion");
		double num2 = this.storeManager.settingsStore.retrieve("elitePackPromotion");
		double num3 = this.storeManager.settingsStore.retrieve("dominatorPackPromotion");
		double num4 = this.storeManager.settingsStore.retrieve("beacherPackPromotion");

		if (!(num == 1.0 && num2 == 2.0 && num3 == 3.0 && num4 == 3.0))
		{
			return;
		}

		double num5 = App.Instance().storeManager.settingsStore.retrieve("matchWinCount");
		double num6 = App.Instance().storeManager.settingsStore.retrieve("matchLoseCount");

		// Both counters must be non-zero and at least one must be a multiple of four. For example,
		// 8 wins and 3 losses set showPromotionAd, but 8 wins and 0 losses do not.
		if (num5 != 0.0 && num6 != 0.0 && (num5 % 4.0 == 0.0 || num6 % 4.0 == 0.0))
		{
			App.Instance().storeManager.settingsStore.store("showPromotionAd", 1.0);
		}
	}
}
