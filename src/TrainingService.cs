/*
 * Keeps local training progress in step with the server and turns won practice matches into player
 * attribute bonuses. fetchProgress asks the server for saved results through three handler signals
 * and lets only one fetch run at a time. Its success handler stores each result, sets settings
 * flags for boss wins, recomputes the logged-in user's attributes and dispatches
 * progressFetch(true); the two failure handlers dispatch false. submitResult and
 * postUnSyncedTrainingResults each hand one result to a new SyncTrainingService, which reports on
 * resultSubmission. dispose clears every listener, including those added by other code.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TrainingService
{
	private ProgressStore progressStore;
	
	private AccountStore accountStore;
	
	private PlayersStore playersStore;
	
	internal Signal1 _progressFetch = new Signal1(typeof(bool));
	
	/// <summary>
	/// Passed to every SyncTrainingService made here, which dispatches (success, matchId) on it.
	/// </summary>
	internal Signal2 _resultSubmission = new Signal2(typeof(bool), typeof(string));
	
	/// <summary>
	/// Set when a fetch starts and cleared first thing in each of its three handlers.
	/// </summary>
	private bool fetchProgressInProgress;
	
	private bool submitScoreInProgress;
	
	private Signal1 tsProgressSuccessHandler = new Signal1(typeof(UnityScript.Lang.Array));
	
	private Signal1 tsProgressFailureHandler = new Signal1(typeof(string));
	
	private Signal1 tsProgressStFailureHandler = new Signal1(typeof(string));
	
	public TrainingService(ProgressStore progressStore, AccountStore accountStore, PlayersStore playersStore)
	{
		this.progressStore = progressStore;
		this.accountStore = accountStore;
		this.playersStore = playersStore;
	}
	
	public virtual Signal1 progressFetch
	{
		get
		{
			return _progressFetch;
		}
	}
	
	public virtual Signal2 resultSubmission
	{
		get
		{
			return _resultSubmission;
		}
	}
	
	public virtual void returnFromBackground()
	{
		this.fetchProgress();
	}
	
	public virtual void fetchProgress()
	{
		// A call while a fetch is pending is dropped, not queued; its caller hears the outcome
		// through progressFetch of the pending fetch.
		if (this.fetchProgressInProgress)
		{
			return;
		}
		else
		{
			this.fetchProgressInProgress = true;
			// Listeners are added for each fetch and removed by whichever handler fires, so they
			// live for one request.
			this.tsProgressSuccessHandler.add(new SignalCallable<UnityScript.Lang.Array>(this.fetchProgessSuccess));
			this.tsProgressFailureHandler.add(new SignalCallable<string>(this.fetchProgressFail));
			this.tsProgressStFailureHandler.add(new SignalCallable<string>(this.fetchProgressError));
			Server.fetchTrainingResults(this.tsProgressSuccessHandler, this.tsProgressFailureHandler, this.tsProgressStFailureHandler);
			return;
		}
	}
	
	private void fetchProgessSuccess(UnityScript.Lang.Array list)
	{
		this.fetchProgressInProgress = false;
		// Fresh wrappers compare equal to the ones added in fetchProgress because they wrap the
		// same method on this instance.
		this.tsProgressSuccessHandler.remove(new SignalCallable<UnityScript.Lang.Array>(this.fetchProgessSuccess));
		this.tsProgressFailureHandler.remove(new SignalCallable<string>(this.fetchProgressFail));
		this.tsProgressStFailureHandler.remove(new SignalCallable<string>(this.fetchProgressError));
		// Without a logged-in account nothing is stored and progressFetch is not dispatched at
		// all.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(App.Instance().storeManager.accountStore.isLoggedIn(), null))
		{
			return;
		}
		else
		{
			// An exception anywhere below is only logged: results stored before it stay stored and
			// progressFetch(true) is skipped.
			try
			{
				bool female = App.Instance().storeManager.accountStore.isLoggedIn().female;
				// A fresh object is stored for every result, so a null score leaves its stars unset.
				foreach (TrainingResult trainingResult in list)
				{
					BestResultPractice bestResultPractice = new BestResultPractice();
					bestResultPractice.matchId = trainingResult.matchId;
					// Every server result is taken as complete and already synced.
					bestResultPractice.complete = true;
					if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(trainingResult.playerScore, null) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(trainingResult.opponentScore, null))
					{
						bestResultPractice.stars = Score.getStars(trainingResult.playerScore, trainingResult.opponentScore);
					}
					bestResultPractice.playerScore = trainingResult.playerScore;
					bestResultPractice.opponentScore = trainingResult.opponentScore;
					bestResultPractice.syncRequired = false;
					this.progressStore.storePractice(bestResultPractice);
					// complete was just set to true, so any boss match from the server qualifies.
					if (GameModes.isBoss(bestResultPractice.matchId) && bestResultPractice.complete)
					{
						// The flags are cumulative for bosses of the account's gender: novice sets
						// flag 1, intermediate sets 1 and 2, advance sets 1 to 3.
						if (GameModes.isNovice(bestResultPractice.matchId) && GameModes.isFemale(bestResultPractice.matchId) == female)
						{
							App.Instance().storeManager.settingsStore.store("trainingProgress1Shown", 1f);
						}
						if (GameModes.isIntermediate(bestResultPractice.matchId) && GameModes.isFemale(bestResultPractice.matchId) == female)
						{
							App.Instance().storeManager.settingsStore.store("trainingProgress1Shown", 1f);
							App.Instance().storeManager.settingsStore.store("trainingProgress2Shown", 1f);
						}
						if (GameModes.isAdvance(bestResultPractice.matchId) && GameModes.isFemale(bestResultPractice.matchId) == female)
						{
							App.Instance().storeManager.settingsStore.store("trainingProgress1Shown", 1f);
							App.Instance().storeManager.settingsStore.store("trainingProgress2Shown", 1f);
							App.Instance().storeManager.settingsStore.store("trainingProgress3Shown", 1f);
						}
						// The promotion flags ignore gender, and since the final-boss test sits in
						// the else branch, a match passing both tests sets only the dominator
						// flag.
						if (GameModes.isAdvancedBoss(bestResultPractice.matchId))
						{
							App.Instance().storeManager.settingsStore.store("dominatorPackPromotion", 3f);
						}
						else
						{
							if (GameModes.isFinalBoss(bestResultPractice.matchId))
							{
								App.Instance().storeManager.settingsStore.store("beacherPackPromotion", 3f);
							}
						}
					}
				}
				// Attributes are recomputed once, after every result is in the store, then
				// listeners are told of success.
				this.enhancePlayerAttributes();
				this.progressFetch.dispatch(true);
			}
			catch (Exception exception)
			{
				Debug.Log(exception);
			}
			return;
		}
	}
	
	private void fetchProgressFail(string error)
	{
		this.fetchProgressInProgress = false;
		this.tsProgressSuccessHandler.remove(new SignalCallable<UnityScript.Lang.Array>(this.fetchProgessSuccess));
		this.tsProgressFailureHandler.remove(new SignalCallable<string>(this.fetchProgressFail));
		this.tsProgressStFailureHandler.remove(new SignalCallable<string>(this.fetchProgressError));
		this.progressFetch.dispatch(false);
	}
	
	private void fetchProgressError(string error)
	{
		this.fetchProgressInProgress = false;
		this.tsProgressSuccessHandler.remove(new SignalCallable<UnityScript.Lang.Array>(this.fetchProgessSuccess));
		this.tsProgressFailureHandler.remove(new SignalCallable<string>(this.fetchProgressFail));
		this.tsProgressStFailureHandler.remove(new SignalCallable<string>(this.fetchProgressError));
		this.progressFetch.dispatch(false);
	}
	
	public virtual void submitResult(MatchConfig match, BestResultPractice newBest, ScoreConfig playerScore, ScoreConfig opponentScore)
	{
		// A non-null newBest is used as is; otherwise the stored record for match.id is read.
		// Nothing is sent and no signal fires unless the record is complete.
		BestResultPractice bestResultPractice = !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(newBest, null) ? newBest : this.progressStore.retrievePractice(match.id);
		if (bestResultPractice.complete)
		{
			TrainingResult result = new TrainingResult();
			result.matchId = match.id;
			// Needs match.player set; unlockInitialSevenTrainingLevels sets it before calling.
			result.playerId = match.player.id;
			result.result = "complete";
			result.playerScore = bestResultPractice.playerScore;
			result.opponentScore = bestResultPractice.opponentScore;
			SyncTrainingService syncTrainingService = new SyncTrainingService(result, this.resultSubmission, this.progressStore);
			syncTrainingService.submitResult();
			// Attributes are recomputed right away from the local store, without waiting for the
			// server's reply.
			this.enhancePlayerAttributes();
			App.Instance().storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel", 0f);
		}
	}
	
	public virtual void postUnSyncedTrainingResults(TrainingResult result)
	{
		// Sends the result unchanged, with no completeness check and no attribute update.
		SyncTrainingService syncTrainingService = new SyncTrainingService(result, this.resultSubmission, this.progressStore);
		syncTrainingService.submitResult();
	}
	
	public virtual void dispose()
	{
		this.removeListeners();
	}
	
	private void removeListeners()
	{
		this.tsProgressSuccessHandler.removeAll();
		this.tsProgressFailureHandler.removeAll();
		this.tsProgressStFailureHandler.removeAll();
		// removeAll also drops listeners added by other code, and SyncTrainingService instances
		// still waiting share resultSubmission, so their replies reach nobody after this.
		this.progressFetch.removeAll();
		this.resultSubmission.removeAll();
	}
	
	public virtual void unlockInitialSevenTrainingLevels()
	{
		// Needs a logged-in account and at least seven practice matches for its gender; with
		// fewer, matchConfigList[i] throws partway, leaving earlier levels stored and sent.
		bool female = this.accountStore.isLoggedIn().female;
		System.Collections.Generic.List<MatchConfig> matchConfigList = this.playersStore.retrievePartialMatch("practice", (!female ? "youMale" : "youFemale"));
		for (int i = 0; i < 7; i++)
		{
			BestResultPractice bestResultPractice = new BestResultPractice();
			bestResultPractice.matchId = matchConfigList[i].id;
			bestResultPractice.attempts = 1;
			bestResultPractice.complete = true;
			// Marked as needing sync; submitResult then posts it, and each of the seven passes
			// also recomputes attributes.
			bestResultPractice.syncRequired = true;
			matchConfigList[i].player = this.accountStore.isLoggedIn().toPlayerConfig();
			this.progressStore.storePractice(bestResultPractice);
			this.submitResult(matchConfigList[i], bestResultPractice, new ScoreConfig(), new ScoreConfig());
		}
		// Cleared only after all seven levels went through without an exception.
		App.Instance().storeManager.settingsStore.store("unlockInitial7TrainingLevel", 0f);
	}
	
	public virtual void enhancePlayerAttributes()
	{
		// No filter, so every won practice match counts toward the stored user config.
		this.accountStore.userConfig = this.enhancePlayerAttributes(null);
	}
	
	public virtual PlayerConfig enhancePlayerAttributes(System.Collections.Generic.Dictionary<string, bool> filterMatchIds)
	{
		bool female = this.accountStore.isLoggedIn().female;
		System.Collections.Generic.List<MatchConfig> matchConfigList = this.playersStore.retrievePartialMatch("practice", (!female ? "youMale" : "youFemale"));
		System.Collections.Generic.Dictionary<string, bool> practice = this.progressStore.retrieveWonPractice();
		PlayerConfig playerConfig = this.playersStore.retrievePlayer((!female ? "youMale" : "youFemale"));
		// With no won-practice dictionary the player config is returned unchanged.
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(practice, null))
		{
			double runSpeed = 0;
			double serveSpeed = 0;
			double smashSpeed = 0;
			double forehandSpeed = 0;
			double backhandSpeed = 0;
			double followThroughTime = 0;
			double reactionTime = 0;
			double accuracy = 0;
			double netApproachProbability = 0;
			bool filtered = false;
			for (int i = 0; i < matchConfigList.Count; i++)
			{
				try
				{
					// The filter excludes by key only: if the id is present the indexer succeeds
					// and continue skips the match whatever its bool; an absent id throws, the
					// empty catch swallows it and the match is counted.
					if (filterMatchIds != null)
					{
						try
						{
							filtered = filterMatchIds[matchConfigList[i].id];
							continue;
						}
						catch (Exception)
						{
						}
					}
					// Also a presence test: an id missing from practice throws, the outer catch
					// skips the match, and a present id counts whatever its stored bool.
					bool won = practice[matchConfigList[i].id];
					runSpeed += matchConfigList[i].runSpeed;
					serveSpeed += matchConfigList[i].serveSpeed;
					smashSpeed += matchConfigList[i].smashSpeed;
					forehandSpeed += matchConfigList[i].forehandSpeed;
					backhandSpeed += matchConfigList[i].backhandSpeed;
					followThroughTime += matchConfigList[i].followThroughTime;
					reactionTime += matchConfigList[i].reactionTime;
					accuracy += matchConfigList[i].accuracy;
					netApproachProbability += matchConfigList[i].netApproachProbability;
				}
				catch (Exception)
				{
				}
			}
			// Each sum is a percent bonus: two counted matches with runSpeed 5 and 3 give 8, so a
			// base runSpeed of 10 becomes 10 * 1.08 = 10.8.
			if (runSpeed > 0)
			{
				playerConfig.runSpeed = (float)(playerConfig.runSpeed * (1 + runSpeed / 100f));
			}
			if (serveSpeed > 0)
			{
				playerConfig.serveSpeed = (float)(playerConfig.serveSpeed * (1 + serveSpeed / 100f));
			}
			if (smashSpeed > 0)
			{
				playerConfig.smashSpeed = (float)(playerConfig.smashSpeed * (1 + smashSpeed / 100f));
			}
			if (forehandSpeed > 0)
			{
				playerConfig.forehandSpeed = (float)(playerConfig.forehandSpeed * (1 + forehandSpeed / 100f));
			}
			if (backhandSpeed > 0)
			{
				playerConfig.backhandSpeed = (float)(playerConfig.backhandSpeed * (1 + backhandSpeed / 100f));
			}
			if (followThroughTime > 0)
			{
				playerConfig.followThroughTime = (float)(playerConfig.followThroughTime * (1 + followThroughTime / 100f));
			}
			// Reaction time is the one stat changed only by a negative sum: a sum of -10 turns a
			// base of 0.5 into 0.45.
			if (reactionTime < 0)
			{
				playerConfig.reactionTime = (float)(playerConfig.reactionTime * (1 + reactionTime / 100f));
			}
			if (accuracy > 0)
			{
				playerConfig.accuracy = (float)(playerConfig.accuracy * (1 + accuracy / 100f));
			}
			if (netApproachProbability > 0)
			{
				playerConfig.netApproachProbability = (float)(playerConfig.netApproachProbability * (1 + netApproachProbability / 100f));
			}
		}
		return playerConfig;
	}
}
