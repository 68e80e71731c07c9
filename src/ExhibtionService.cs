/*
 * Downloads the exhibition event list into a local cache file and submits exhibition match results
 * to the server. A fetch is ignored while a download is running; its complete, not-changed or
 * failed outcome detaches the listeners, clears the request and fires the matching Signal0.
 * Results are first saved in the progress store with syncRequired set, then sent one request at a
 * time, and success or conflict deletes the stored copy and moves on to the next. The current
 * match is cached and dropped whenever the last played match id changes.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

[Serializable()]
public class ExhibtionService 
{
	AccountStore accountStore;
	ExhibitionMatchStore exhibitionStore;
	ProgressStore progressStore;
	SettingsStore settingsStore;
	AchievementService achievementService;
	
	Downloader exhibitionRequest;
	[NonSerialized]
	const string exhibitionUrl = 
			"http://static.garteno.com/db/sticktennistour/v2.0/exhibition/exhibitionEvents.json";
	public Signal0 exhibitionMatchesComplete = new Signal0();
	public Signal0 exhibitionMatchesNotChanged = new Signal0();
	public Signal0 exhibitionMatchesFailed = new Signal0();
	
	readonly Signal1 _resultSubmitSignal = new Signal1(typeof(LiveEventResult));	
	readonly Signal1 _resultSubmitConflictSignal = new Signal1(typeof(LiveEventResult));	
	readonly Signal1 _fetchExhibitionMatchesSignal = new Signal1(typeof(List<ExhibitionMatch>));
	/// <summary>
	/// 60 * 60 * 24 = 86400 seconds, one day.
	/// </summary>
	readonly uint fetchExhibitionMatchesAfterSeconds = 60 * 60 * 24;

	string realExhibitionMatchesFileName;
	ExhibitionMatch _currentExhibitionMatch;

	JsonRequest exhibitionMatchesListRequest;
	/// <summary>
	/// Guards submitUnsynedResults so only one submit request is in flight; each reply handler
	/// resets it.
	/// </summary>
	bool submissionInProgress = false;

	public ExhibtionService(AccountStore accountStore, SettingsStore settingsStore, 
	                                 ExhibitionMatchStore exhibitionMatchStore, ProgressStore progressStore, 
	                                 AchievementService achievementService)
	{
		this.accountStore = accountStore;
		exhibitionStore= exhibitionMatchStore;
		this.progressStore = progressStore;
		this.settingsStore = settingsStore;
		this.achievementService = achievementService;
	}

	public Signal1 onListFetch
	{
		get{ return _fetchExhibitionMatchesSignal; }
	}

	public Signal1 onResultSubmit
	{
		get{ return _resultSubmitSignal; }
	}

	public Signal1 onResultSubmitConflict
	{
		get{ return _resultSubmitConflictSignal; }
	}

	public void fetchExhibitionMatches(DateTime updatedSince)
	{
		fetchExhibitionMatches(false, updatedSince);
	}

	public void fetchExhibitionMatches(bool fetchNow, DateTime updatedSince)
	{		
		// A non-null request means a download is still running; removeListeners clears it when
		// that download ends.
		if(exhibitionRequest != null) 
			return;

		exhibitionRequest = new Downloader();
		exhibitionRequest.complete.add(exhibitionRequestCompleted);
		exhibitionRequest.notChanged.add(exhibitionNotChanged);
		exhibitionRequest.failed.add(exhibitionRequestFailed);
		// The cache file name is STCommon.connectionString followed by exhibitionMatches.json.
		realExhibitionMatchesFileName = 
					string.Format("{0}{1}", STCommon.connectionString, "exhibitionMatches.json");
		// Which outcome signal fires is decided inside Downloader.download, from updatedSince and
		// the final flag.
		exhibitionRequest.download(exhibitionUrl, realExhibitionMatchesFileName, updatedSince, true);
	}

	void exhibitionRequestCompleted(byte[] bytes)
	{
		removeListeners();
		exhibitionMatchesComplete.dispatch();
	}
	
	void exhibitionNotChanged()
	{
		removeListeners();
		exhibitionMatchesNotChanged.dispatch();
	}
	
	void exhibitionRequestFailed()
	{
		removeListeners();
		exhibitionMatchesFailed.dispatch();
	}
	
	void removeListeners()
	{
		if(exhibitionRequest != null)
		{
			exhibitionRequest.complete.remove(exhibitionRequestCompleted);
			exhibitionRequest.failed.remove(exhibitionRequestFailed);
			exhibitionRequest.notChanged.remove(exhibitionNotChanged);
			// Clearing the request lets the next fetchExhibitionMatches call start a new download.
			exhibitionRequest = null;
		}
	}

	public void dispose()
	{
		removeListeners();

		if(_currentExhibitionMatch != null)
		{
			_currentExhibitionMatch.dispose();
			_currentExhibitionMatch = null;
		}
	}

	public ExhibitionMatch retrieveUserExhibitionMatch()
	{
		// Looked up once as the match following the last played one, then reused until the setter
		// below or dispose clears it.
		if(_currentExhibitionMatch == null)
			_currentExhibitionMatch = exhibitionStore.retrieveNextExhibitionMatch(lastPlayedMatchId);

		return _currentExhibitionMatch;
	}

	public string lastPlayedMatchId
	{
		get
		{
			return settingsStore.retrieveString("exhibitionEvent");
		}

		set
		{
			string lastPlayedMatchId = settingsStore.retrieveString("exhibitionEvent");

			// Only a changed id is written, and writing it drops the cached match so the next
			// lookup uses the new id.
			if (string.IsNullOrEmpty(lastPlayedMatchId) || lastPlayedMatchId != value)
			{
				settingsStore.storeString("exhibitionEvent", value);
				if (_currentExhibitionMatch != null) _currentExhibitionMatch = null;
			}
		}
	}

	public void submitResult(LiveEventResult result)
	{
		// Saved with syncRequired set before sending, so the result stays queued if the request
		// fails.
		result.syncRequired = true;
		progressStore.storeExhibitionResults(new List<LiveEventResult>(){result});
		lastPlayedMatchId = result.matchId;
		// Returns at once if another submission is running; the chain reaches this result when
		// that one succeeds or conflicts.
		submitUnsynedResults();
	}
	
	/// <summary>
	/// Only one request runs at a time. Each success or conflict chains to the next stored
	/// result, draining the queue one by one.
	/// </summary>
	public void submitUnsynedResults()
	{
		if (submissionInProgress) return;
		LiveEventResult result = progressStore.retrieveNextExhibtionResultsForSyncing();
		
		if(result == null)
			return;
		
		// Each queued result is sent with event type exhibition, whatever it held before.
		result.eventType = "exhibition";
		
		submissionInProgress = true;
		JsonRequest submitResultRequest = new JsonRequest();
		
		// A forfeit success ignores the server payload and passes the client result as both
		// arguments.
		if (result.isForfeited)
			submitResultRequest.success.add(delegate(object obj) 
			{resultSubmitSuccess(result, result, submitResultRequest);});
		else
			submitResultRequest.success.add(delegate(LiveEventResult serverResult) 
			{resultSubmitSuccess(serverResult, result, submitResultRequest);});
		
		// A plain error string goes to resultSubmitError, and a JSON error body goes to
		// resultSubmitFailure.
		submitResultRequest.failure.add(delegate(string error) 
		{resultSubmitError(error, result.matchId, submitResultRequest);});
		submitResultRequest.stFailure.add(delegate(SimpleJSON.JSONClass error) 
		{resultSubmitFailure(error, result, submitResultRequest);});
		
		if (result.isForfeited)
			Server.forfeitLiveEvent(result, submitResultRequest);
		else
			Server.submitLiveEventScore(result, submitResultRequest);
	}

	void forfeitSuccess(LiveEventResult clientResult, JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		progressStore.deleteSyncedExhibitionResult(clientResult.matchId);
		onResultSubmit.dispatch(clientResult);	
		submissionInProgress = false;
		submitUnsynedResults();
	}

	void resultSubmitSuccess(LiveEventResult serverResult, LiveEventResult clientResult,
	                                JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		// Only totalPlayers and state come from the server reply; the client result keeps its own
		// scores.
		clientResult.totalPlayers = serverResult.totalPlayers;
		clientResult.state = serverResult.state;
		clientResult.syncRequired = false;	

		progressStore.deleteSyncedExhibitionResult(clientResult.matchId);
		onResultSubmit.dispatch(clientResult);	
		// The flag must be cleared before chaining, or the guard in submitUnsynedResults would
		// return at once.
		submissionInProgress = false;
		submitUnsynedResults();
	}
	
	void resultSubmitFailure(SimpleJSON.JSONClass error, LiveEventResult clientResult, 
	                                  JsonRequest submitResultRequest)
	{
		// Only a conflict deletes the stored result and goes on to the next one; other server errors
		// keep it queued for the next submit or submitUnsynedResults call.
		submitResultRequest.removeServiceListeners();
		
		// Compared in lower case, so any casing of conflict matches.
		string errString = (string)error["error"];
		
		if (errString.ToLower() == "conflict")
		{
			progressStore.deleteSyncedExhibitionResult(clientResult.matchId);
			onResultSubmitConflict.dispatch (clientResult);
		}
		
		submissionInProgress = false;
		if (errString.ToLower() == "conflict") submitUnsynedResults();
	}
	
	void resultSubmitError(string error, string matchId, JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		// Listeners get null on a transport error; the result stays stored and the queue does not
		// advance.
		onResultSubmit.dispatch(null);
		submissionInProgress = false;
	}

	void logSumbitResult(LiveEventResult result){
		var EVENT_NAME = "Live - Result Submitted";
		// Parameters are the match id and both scores as rendered by scoreToString.
		var articleParams = new Boo.Lang.Hash();
		articleParams.Add("id", result.matchId);
		articleParams.Add("scorePlayer", result.playerScore.scoreToString());
		articleParams.Add("scoreOpponent", result.opponentScore.scoreToString());
		FlurryManager.logEvent(EVENT_NAME,articleParams);
	}
}
