/*
 * Fetches the player's daily match challenges, decides which one is playable now, and submits or
 * forfeits its result to the server. Two settings keys drive fetching: nextDailyStartTime holds
 * the absolute time the next daily opens (0 when one is open), and dailyEventsFetchTimeStamp holds
 * when the list was last fetched. A result is saved locally with syncRequired set before it is
 * sent. A server answer removes the match and its saved result where applicable and then forces a
 * fresh fetch. Outcomes reach callers through onResultSubmit, onResultSubmitTimeout and
 * onResultSubmitConflict.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class DailyService {

	/// <summary>
	/// This is 86400 seconds, the refetch interval used while no next-daily start time is stored.
	/// </summary>
	private readonly uint fetchEventsAfterSeconds = 24 * 3600;

	private SettingsStore settingsStore;
	private DailyStore dailyStore;
	private ProgressStore progressStore;
	private CurrentMatchStore currentMatchStore;
	private Signal1 _resultSubmitSignal = new Signal1(typeof(LiveEventResult));
	private Signal1 _resultSubmitTimeoutSignal = new Signal1(typeof(LiveEventResult));
	private Signal1 _resultSubmitConflictSignal = new Signal1(typeof(LiveEventResult));

    private JsonRequest dailyMatchesListRequest;
    /// <summary>
    /// Holds match ids already passed to submitResult by this instance, so that a repeated id is
    /// ignored.
    /// </summary>
    private List<string> submitResultIds = new List<string>();


	public DailyService(SettingsStore settingsStore, DailyStore dailyStore, ProgressStore progressStore, CurrentMatchStore currentMatchStore) {
		this.settingsStore = settingsStore;
		this.dailyStore = dailyStore;
		this.progressStore = progressStore;
		this.currentMatchStore = currentMatchStore;
	}

	public virtual Signal1 onResultSubmit {
		get {
			return _resultSubmitSignal;
		}
	}

	public virtual Signal1 onResultSubmitTimeout {
		get {
			return _resultSubmitTimeoutSignal;
		}
	}

	public virtual Signal1 onResultSubmitConflict {
		get {
			return _resultSubmitConflictSignal;
		}
	}

    /// <summary>
    /// Unless fetchNow is set, a stored start time of 0 allows a fetch only after the 24-hour
    /// interval since the last fetch. A positive start time allows a fetch only once that time has
    /// been reached. Only one list request exists at a time, so further calls return while one is
    /// pending.
    /// </summary>
    public virtual void fetchDailyMatches(bool fetchNow) {
        uint fetchMatchesAt = (uint)settingsStore.retrieve("nextDailyStartTime");
        if (fetchMatchesAt == 0 && !fetchNow) {
            // fetch matches after fetchEventsAfterSeconds (24 hrs) 
            if (!fetchNow && !timestamp.secondsPassedSince(fetchEventsAfterSeconds, (uint)settingsStore.retrieve("dailyEventsFetchTimeStamp")))
                return;
        } else if (fetchMatchesAt > 0) {
            // check remaining time from server
            if (!fetchNow && !fetchNow && !timestamp.secondsPassedSince(0, fetchMatchesAt)) return;
        }

        if (dailyMatchesListRequest != null) return;

        dailyMatchesListRequest = new JsonRequest();
        dailyMatchesListRequest.success.add((serverResult) => {
            // The server answers with either a uint of seconds until the next daily opens or the
            // list of challenges. Any other type is ignored.
            if (serverResult.GetType () == typeof(uint))
                updateRemainingTime ((uint)serverResult);
            else if (serverResult.GetType () == typeof(List<DailyMatchChallenge>))
                fetchListSuccess ((List<DailyMatchChallenge>)serverResult);
        });
        dailyMatchesListRequest.failure.add((error) => fetchListError (error));
        dailyMatchesListRequest.stFailure.add((error) => fetchListFailure (error));

        Server.fetchPlayerDailyEvents(dailyMatchesListRequest);
    }

    private void updateRemainingTime(uint remainingTime) {
        // Turns the relative wait into an absolute time: with now at 1000 and 300 seconds
        // remaining, 1300 is stored.
        this.settingsStore.store("nextDailyStartTime", (int)(timestamp.now() + remainingTime));
        removeFetchListListeners();
    }

    private void fetchListSuccess(List<DailyMatchChallenge> serverResult) {
        this.settingsStore.store("dailyEventsFetchTimeStamp", (int)timestamp.now());
        // Clearing the start time marks a daily as open for getActiveDailyEvent.
        this.settingsStore.store("nextDailyStartTime", 0);
        dailyStore.storeDailyEvents(serverResult);
		removeFetchListListeners ();
    }

    private void fetchListFailure(string error) {
		removeFetchListListeners ();
    }

    private void fetchListError(string error) {
		removeFetchListListeners ();
    }

    /// <summary>
    /// Each response handler and dispose end here. Clearing the field lets the next
    /// fetchDailyMatches call start a new request.
    /// </summary>
    private void removeFetchListListeners() {
		if (dailyMatchesListRequest != null) {			
            dailyMatchesListRequest.removeServiceListeners();
            dailyMatchesListRequest = null;
        }
    }

    /// <summary>
    /// Returns null while the next daily has not opened, or when the active event already has a
    /// stored result, so a finished daily is not offered again. Expired events are purged first.
    /// </summary>
    public virtual DailyMatchChallenge getActiveDailyEvent() {
        if (settingsStore.retrieve("nextDailyStartTime") > 0) // too early for daily event
            return null;
		
		deleteExpiredDailyEvents ();

        DailyMatchChallenge activeDailyEvent = dailyStore.getActiveDailyEvent();
        if (activeDailyEvent != null) {
            LiveEventResult result = progressStore.retrieveDailyResult(activeDailyEvent.matchId);
            if (result != null) return null;
        }
        return activeDailyEvent;
    }

    public virtual void submitResult(LiveEventResult result) {

		if (submitResultIds.Contains (result.matchId))
			return;

        JsonRequest submitResultRequest = new JsonRequest();
        // For a forfeit the server reply is not used. The client result is passed as both
        // arguments, so its own totalPlayers and state are kept.
        if (result.isForfeited)
            submitResultRequest.success.add((obj) => resultSubmitSuccess(result, result, submitResultRequest));
        else
            submitResultRequest.success.add((serverResult) => resultSubmitSuccess(serverResult, result, submitResultRequest));
        submitResultRequest.failure.add((error) => resultSubmitError(error, result.matchId, submitResultRequest));
        submitResultRequest.stFailure.add((error) => resultSubmitFailure(error, result, submitResultRequest));

		// The id is recorded before the request, so a second call for the same match returns early
		// even while this one is pending.
		submitResultIds.Add(result.matchId);

        // The result is stored locally with syncRequired set before sending, so it survives if no
        // answer arrives.
        result.syncRequired = true;
		result.eventType = "daily";
        progressStore.storeDailyResults(new List<LiveEventResult> { result });

        if (result.isForfeited)
            Server.forfeitLiveEvent(result, submitResultRequest);
        else
            Server.submitLiveEventScore(result, submitResultRequest);
    }

    public virtual void dispose() {
		removeFetchListListeners ();
	}

    /// <summary>
    /// After a server answer to a submission, this zeroes both fetch times and forces an immediate
    /// list fetch.
    /// </summary>
    private void onResultsPostedToServer() {
        this.settingsStore.store("dailyEventsFetchTimeStamp", 0);
        this.settingsStore.store("nextDailyStartTime", 0);
        fetchDailyMatches (true);
    }

    private void forfeitSuccess(LiveEventResult clientResult, JsonRequest submitResultRequest) {
        submitResultRequest.removeServiceListeners();
        clientResult.syncRequired = false;
        dailyStore.deleteMatch(clientResult.matchId, clientResult.gender);
        progressStore.deleteSyncedDailyResult(clientResult.matchId, clientResult.gender);
        onResultsPostedToServer();
        onResultSubmit.dispatch(clientResult);
    }

    /// <summary>
    /// Only totalPlayers and state are taken from the server; everything else comes from the client
    /// result.
    /// </summary>
    private void resultSubmitSuccess(LiveEventResult serverResult, LiveEventResult clientResult, JsonRequest submitResultRequest) {
        submitResultRequest.removeServiceListeners();

        LiveEventResult result = clientResult;
        result.totalPlayers = serverResult.totalPlayers;
        result.state = serverResult.state;

        result.syncRequired = false;
        dailyStore.deleteMatch(result.matchId, clientResult.gender);
        progressStore.deleteSyncedDailyResult(result.matchId, clientResult.gender);
        onResultsPostedToServer();
        onResultSubmit.dispatch(result);
    }

    /// <summary>
    /// Conflict and timeout, matched case-insensitively, discard the local match and result and
    /// raise their own signal. Any other error keeps the stored result with syncRequired still set,
    /// and no signal fires. Every case refetches the list.
    /// </summary>
    private void resultSubmitFailure(JSONClass error, LiveEventResult clientResult, JsonRequest submitResultRequest) {
        submitResultRequest.removeServiceListeners();
        string errorAttribute = (string)error["error"];

        if (errorAttribute.ToLower() == "conflict") {
            dailyStore.deleteMatch(clientResult.matchId, clientResult.gender);
            progressStore.deleteSyncedDailyResult(clientResult.matchId, clientResult.gender);
            onResultSubmitConflict.dispatch(clientResult);
        } else if (errorAttribute.ToLower() == "timeout") {
            dailyStore.deleteMatch(clientResult.matchId, clientResult.gender);
            progressStore.deleteSyncedDailyResult(clientResult.matchId, clientResult.gender);
            onResultSubmitTimeout.dispatch(clientResult);
        }
        onResultsPostedToServer();
    }

    /// <summary>
    /// A failure on this path keeps the locally stored result and reports by dispatching null on
    /// onResultSubmit.
    /// </summary>
    private void resultSubmitError(string error, string matchId, JsonRequest submitResultRequest) {
        submitResultRequest.removeServiceListeners();
        onResultSubmit.dispatch(null);
    }

    /// <summary>
    /// Skipped while the current match is a daily, so its event is not deleted mid-match. Also
    /// skipped when no current-match store was given.
    /// </summary>
    public virtual void deleteExpiredDailyEvents() {
		if (currentMatchStore == null)
			return;

        CurrentMatchData currentMatchData = currentMatchStore.retrieve();
        if (currentMatchData != null && currentMatchData.matchGameMode == "daily") 
			return;

		dailyStore.deleteExpiredDailyEvents();
	}
}
