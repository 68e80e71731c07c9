using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The server side of the tour: downloads the tours file of the player's tour, submits tournament
/// fields (TournamentResults), selects the tour and fetches the player's stored tournaments.
/// </summary>
[Serializable]
public class TourService
{
	AccountStore accountStore;
	SettingsStore settingsStore;
	TourStore tourStore;
	ProgressStore progressStore;
	AchievementService achievementService;

	Downloader toursRequest;
	[NonSerialized]
	const string toursUrl = "http://static.cdn.example/db/sticktennistour/v2.0/tour/";

	public Signal0 toursComplete = new Signal0();
	public Signal0 toursNotChanged = new Signal0();
	public Signal0 toursFailed = new Signal0();

	readonly Signal1 _fetchToursSignal = new Signal1(typeof(List<Tour>));
	readonly Signal1 _resultSubmitSignal = new Signal1(typeof(TournamentResult));
	readonly Signal1 _resultSubmitConflictSignal = new Signal1(typeof(TournamentResult));
	readonly Signal1 _resultSubmitTimeoutSignal = new Signal1(typeof(TournamentResult));
	readonly Signal1 _tourSelectedSignal = new Signal1(typeof(bool));
	readonly Signal0 _tournamentResultsFetchedSignal = new Signal0();

	public TourService(AccountStore accountStore, SettingsStore settingsStore, TourStore tourStore,
	                   ProgressStore progressStore, AchievementService achievementService)
	{
		this.accountStore = accountStore;
		this.settingsStore = settingsStore;
		this.tourStore = tourStore;
		this.progressStore = progressStore;
		this.achievementService = achievementService;
	}

	/// <summary>
	/// The tours of the downloaded file (List&lt;Tour&gt;), after each download that changed it.
	/// </summary>
	public Signal1 onListFetch
	{
		get { return _fetchToursSignal; }
	}

	/// <summary>
	/// The player's row of a submitted tournament once the server took it, or null when it did not.
	/// </summary>
	public Signal1 onResultSubmit
	{
		get { return _resultSubmitSignal; }
	}

	/// <summary>
	/// The player's row when the server already holds another result for that tournament; the row
	/// is no longer resent.
	/// </summary>
	public Signal1 onResultSubmitConflict
	{
		get { return _resultSubmitConflictSignal; }
	}

	/// <summary>
	/// Dispatched with null when the server could not be reached; the result stays to be resent.
	/// </summary>
	public Signal1 onResultSubmitTimeout
	{
		get { return _resultSubmitTimeoutSignal; }
	}

	public Signal1 onTourSelected
	{
		get { return _tourSelectedSignal; }
	}

	public Signal0 onTournamentResultsFetched
	{
		get { return _tournamentResultsFetchedSignal; }
	}

	/// <summary>
	/// The season the player's next tournament belongs to: the season of the latest result, or the
	/// next one once its last tournament (28) is played; with no result the stored season, or 1.
	/// </summary>
	public virtual int getCurrentSeasonId()
	{
		int seasonId = (int)settingsStore.retrieve("seasonNumber");
		List<TournamentResult> stats = progressStore.getPlayerCurrentTourStats();
		if (stats != null && stats.Count > 0)
		{
			TournamentResult latest = stats[0];
			int current = latest.tournamentId == 28 ? latest.seasonId + 1 : latest.seasonId;
			if (current != seasonId)
			{
				seasonId = current;
				settingsStore.store("seasonNumber", seasonId);
			}
		}
		return seasonId > 0 ? seasonId : 1;
	}

	/// <summary>
	/// Downloads the tours file of one tour into fileName; one download runs at a time.
	/// </summary>
	public virtual void fetchTours(string fileName, bool female, DateTime updatedSince)
	{
		if (toursRequest != null) return;
		toursRequest = new Downloader();
		toursRequest.complete.add(toursRequestCompleted);
		toursRequest.notChanged.add(toursRequestNotChanged);
		toursRequest.failed.add(toursRequestFailed);
		toursRequest.download(toursUrl + (female ? "womensTour.json" : "mensTour.json"), fileName, updatedSince, true);
	}

	void toursRequestCompleted(byte[] bytes)
	{
		removeListeners();
		tourStore.clearCache();
		toursComplete.dispatch();
		onListFetch.dispatch(tourStore.retrieveTours());
	}

	void toursRequestNotChanged()
	{
		removeListeners();
		toursNotChanged.dispatch();
	}

	void toursRequestFailed()
	{
		removeListeners();
		toursFailed.dispatch();
	}

	void removeListeners()
	{
		if (toursRequest != null)
		{
			toursRequest.complete.remove(toursRequestCompleted);
			toursRequest.notChanged.remove(toursRequestNotChanged);
			toursRequest.failed.remove(toursRequestFailed);
			toursRequest = null;
		}
	}

	/// <summary>
	/// Sends the player's stored row of that tournament with the whole field.
	/// </summary>
	public virtual void submitResult(TournamentResult result)
	{
		submitResult(progressStore.getAllPlayersTourPoints(result.seasonId, result.tournamentId));
	}

	/// <summary>
	/// The player's row is marked to be synced before the request, so an unanswered submit is
	/// resent by the offline sync; the server's answer clears the mark, except on a transport or
	/// server error.
	/// </summary>
	public virtual void submitResult(TournamentResults results)
	{
		if (results == null)
		{
			onResultSubmit.dispatch(null);
			return;
		}
		TournamentResult playerResult = playerRow(results);
		progressStore.markTourSynced(results.seasonId, results.matchId, true);
		JsonRequest request = new JsonRequest();
		request.success.add(delegate(bool accepted)
		{
			request.removeServiceListeners();
			if (!accepted)
			{
				onResultSubmit.dispatch(null);
				return;
			}
			markSynced(results, playerResult);
			onResultSubmit.dispatch(playerResult);
		});
		request.failure.add(delegate(string error)
		{
			request.removeServiceListeners();
			onResultSubmitTimeout.dispatch(null);
		});
		request.stFailure.add(delegate(JSONClass error)
		{
			request.removeServiceListeners();
			string errorText = error["error"];
			if (errorText != null && errorText.ToLower() == "conflict")
			{
				markSynced(results, playerResult);
				onResultSubmitConflict.dispatch(playerResult);
			}
			else
			{
				onResultSubmit.dispatch(null);
			}
		});
		Server.submitTournamentResult(results, request);
	}

	void markSynced(TournamentResults results, TournamentResult playerResult)
	{
		progressStore.markTourSynced(results.seasonId, results.matchId, false);
		progressStore.clearTourCachedStats();
		results.syncRequired = false;
		if (playerResult != null) playerResult.syncRequired = false;
	}

	/// <summary>
	/// The player's own row is stored under ProgressStore.internalPlayerId.
	/// </summary>
	TournamentResult playerRow(TournamentResults results)
	{
		foreach (TournamentResult result in results.results)
			if (result.playerId == ProgressStore.internalPlayerId) return result;
		return null;
	}

	/// <summary>
	/// Tells the server which tour the player plays (onTourSelected: true when it took it).
	/// </summary>
	public virtual void selectTour(bool female)
	{
		JsonRequest request = new JsonRequest();
		request.success.add(delegate(bool selected)
		{
			request.removeServiceListeners();
			onTourSelected.dispatch(selected);
		});
		request.failure.add(delegate(string error)
		{
			request.removeServiceListeners();
			onTourSelected.dispatch(false);
		});
		request.stFailure.add(delegate(object error)
		{
			request.removeServiceListeners();
			onTourSelected.dispatch(false);
		});
		Server.selectPlayerTour(female, request);
	}

	/// <summary>
	/// Stores every tournament the server holds for the player, then dispatches
	/// onTournamentResultsFetched; nothing is dispatched when the fetch fails.
	/// </summary>
	public virtual void fetchTournamentResults()
	{
		JsonRequest request = new JsonRequest();
		request.success.add(delegate(List<TournamentResults> list)
		{
			request.removeServiceListeners();
			progressStore.storeTournamentResults(list);
			onTournamentResultsFetched.dispatch();
		});
		request.failure.add(delegate(string error)
		{
			request.removeServiceListeners();
		});
		request.stFailure.add(delegate(object error)
		{
			request.removeServiceListeners();
		});
		Server.fetchPlayerTourTournamentResults(request);
	}

	/// <summary>
	/// The current standings from the stored results, keyed by rank (see
	/// ProgressStore.getAllTourPlayersCurrentTourStats); null when nothing is stored.
	/// </summary>
	public virtual Dictionary<int, object> fetchTourRanks()
	{
		return progressStore.getAllTourPlayersCurrentTourStats();
	}

	/// <summary>
	/// Forgets what was cached for the previous avatar or tour.
	/// </summary>
	public virtual void flushAvatarData()
	{
		progressStore.clearTourCachedStats();
		tourStore.clearCache();
	}

	/// <summary>
	/// The saved draws keep the player's id; they follow it to the new id.
	/// </summary>
	public virtual void reConstructDrawTree(string oldPlayerId, string newPlayerId)
	{
		tourStore.reKeyDrawStatus(oldPlayerId, newPlayerId);
	}

	/// <summary>
	/// Drops a pending tours download and the cached stats; the service stays usable.
	/// </summary>
	public virtual void dispose()
	{
		removeListeners();
		progressStore.clearTourCachedStats();
	}
}
