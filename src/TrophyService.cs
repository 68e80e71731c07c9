/*
 * Fetches the player's trophies, serving the copy in the account store unless five minutes have
 * passed since the last successful fetch or a fetch is forced. One JsonRequest is created on first
 * use and reused; while it is not done, further fetch calls return without doing anything. On
 * success the fetch time is saved, trophies and counts are stored, and listeners get
 * onTrophyCountUpdated and then onTrophiesFetch; any failure fires onTrophyFetchFailure.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using LitJson;
using System;
using pumpkin.events;


[Serializable]
public class TrophyService
{
	internal readonly Signal1 _trophyFetchSuccessful;
	internal readonly Signal0 _trophyFetchFailure;
	internal readonly Signal0 _trophyCountUpdated;
	
	private AccountStore accountStore;
	private SettingsStore settingsStore;
	
	private readonly uint fetchTrophiesAfterSeconds;
	private JsonRequest fetchTrophiesRequest;
	
	public TrophyService(SettingsStore settingsStore, AccountStore accountStore)
	{
		_trophyFetchSuccessful = new Signal1(typeof(List<STTrophy>));
		_trophyFetchFailure = new Signal0();
		_trophyCountUpdated = new Signal0();
		// 300 seconds between server fetches.
		fetchTrophiesAfterSeconds = 5 * 60;
		this.accountStore = accountStore;
		this.settingsStore = settingsStore;
	}
	
	// Event listeners
	
	public virtual Signal1 onTrophiesFetch
	{
		get
		{
			return _trophyFetchSuccessful;
		}
	}
	
	public virtual Signal0 onTrophyCountUpdated
	{
		get
		{
			return _trophyCountUpdated;
		}
	}
	
	public virtual Signal0 onTrophyFetchFailure
	{
		get
		{
			return _trophyFetchFailure;
		}
	}
	
	// Normal methods

	public virtual void fetchTrophies()
	{
		fetchTrophies(false);
	}
	
	public virtual void fetchTrophies(bool fetchNow)
	{
		if(fetchTrophiesRequest == null)
		{
			fetchTrophiesRequest = new JsonRequest();
			fetchTrophiesRequest.success.add(fetchTrophiesSuccess);
			fetchTrophiesRequest.failure.add(fetchTrophiesFailure);
			fetchTrophiesRequest.stFailure.add(fetchTrophiesFailure);
		}
		
		// While the shared request is not done, the call returns without dispatching, so listeners
		// wait for the result already coming.
		if(fetchTrophiesRequest.done == false)
			return;
		
		// E.g. last fetch 120 s ago with fetchNow false: 300 s have not passed, so stored trophies
		// are dispatched with no server call; the same timestamp is also sent with server
		// requests.
		if(!fetchNow && !timestamp.secondsPassedSince(fetchTrophiesAfterSeconds, (uint)settingsStore.retrieve("trophiesFetchTimeStamp")))
			onTrophiesFetch.dispatch(accountStore.retrieveTrophies());
		else
			Server.fetchPlayerTrophies((uint)settingsStore.retrieve("trophiesFetchTimeStamp"), fetchTrophiesRequest);
	}
	
	//Server requests
	
	private void fetchTrophiesSuccess(List<STTrophy> trophies)
	{
		settingsStore.store("trophiesFetchTimeStamp",(int)timestamp.now());
		accountStore.storeTrophies(trophies);
		updateTrophyCount();

		onTrophiesFetch.dispatch(accountStore.retrieveTrophies());

	}

	private void fetchTrophiesFailure()
	{
		onTrophyFetchFailure.dispatch();
	}
	
	private void updateTrophyCount()
	{
		accountStore.updateAllTrophiesCount();
		onTrophyCountUpdated.dispatch();
	}

	// Disposal and cleanups
	
	public virtual void dispose()
	{
		if(fetchTrophiesRequest != null)
			fetchTrophiesRequest.removeServiceListeners();
		// Nulling lets a later fetchTrophies build a new request with its listeners attached.
		fetchTrophiesRequest = null;
	}

}
