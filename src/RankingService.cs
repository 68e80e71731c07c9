/*
 * Fetches two kinds of ranking from the server, the player's rank among friends and the player's
 * tour rank, stores them, and reports them through onFriendsListFetched, onTourRankFetched and
 * onWeeklyRanksUpdated. Each request builds fresh success, failure and server-failure signals. The
 * matching remove method detaches and nulls them and clears an in-progress flag, so a second call
 * while one is running returns early. Tour rank is served from the local database while a stored
 * timestamp is recent. A weekly flow, started when the tour service refreshes its list, forces a
 * rank fetch and stamps the week in settings.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UniSWF;

[System.Serializable]
public class RankingService 
{
	private App app;
	public Signal1 fetchFriendsSuccessHandler;
	public Signal1 fetchFriendsFailure;
	public Signal1 fetchFriendsStfailure;
	public Signal1 fetchPlayerRankSuccessHandler;
	public Signal1 fetchPlayerRankFailure;
	public Signal1 fetchPlayerRankStfailure;
	public Signal1 externalSuccessHandler;
	public Signal1 externalFailure;
	public Signal1 onFriendsListFetched = new Signal1(typeof(STPlayerLocalizedRank));
	public Signal1 onTourRankFetched = new Signal1(typeof(STPlayerTourRank));
	public Signal1 onWeeklyRanksUpdated = new Signal1(typeof(STPlayerTourRank));
	private readonly uint fetchEventsAfterSeconds = 691200u; // 8 days = ((60*60*24)*8);

	private SettingsStore settingsStore;
	private TourService tourService;
	private bool fetchFriendsInProgress;
	private bool fetchPlayerRankInProgress;
	private bool weeklyFetchFriendsInProgress;
	private bool weeklyFetchPlayerRankInProgress;
	
	public RankingService( SettingsStore settingsStore, TourService tourService )
	{
		this.externalSuccessHandler = null;
		this.externalFailure = null;
		this.settingsStore = settingsStore;
		this.tourService = tourService;
		this.tourService.onListFetch.add(this.onTourListRefreshed);
	}
	
	/// <summary>
	/// This constructor sets no tour service and does not subscribe to tour list refreshes, so the
	/// weekly flow starts only through direct calls to fetchUpdatedRanks.
	/// </summary>
	public RankingService( Signal1 successHandler, Signal1 failure, SettingsStore settingsStore )
	{
		this.externalSuccessHandler = successHandler;
		this.externalFailure = failure;
		this.settingsStore = settingsStore;
	}
	
	public virtual void fetchFriendList()
	{
		// Returns early while a request runs. Such a caller gets no request of its own, only the
		// pending request's dispatch on onFriendsListFetched.
		if ( fetchFriendsInProgress ) return;
		
		fetchFriendsInProgress = true;
		fetchFriendsSuccessHandler = new Signal1(typeof(STPlayerLocalizedRank));
		fetchFriendsFailure = new Signal1(typeof(string));
		fetchFriendsStfailure = new Signal1(typeof(string));
		
		fetchFriendsSuccessHandler.add(this.fetchFriendListSuccess);
		fetchFriendsFailure.add(this.fetchFriendListFailed);
		fetchFriendsStfailure.add(this.fetchFriendListError);
		
		Server.fetchPlayerLocalizedRank(fetchFriendsSuccessHandler, fetchFriendsFailure, fetchFriendsStfailure);
	}
	
	/**
	 * If forceUpdate is true then the player Ranking will be updated
	 * Else will check last fetch time and logic to find whether stale and
	 * when needed will get player rank from server
	 */
	public virtual void fetchPlayerRank( bool forceUpdate )
	{
		// The database copy is used only when all of these hold: the call is not forced,
		// tourPointsUpdated is 0, and secondsPassedSince reports that fetchEventsAfterSeconds have
		// not passed since tourRanksFetchTimeStamp. This cached path dispatches at once and
		// ignores the in-progress flag.
		if ( !forceUpdate && !timestamp.secondsPassedSince(this.fetchEventsAfterSeconds, ((uint)this.settingsStore.retrieve("tourRanksFetchTimeStamp"))) && settingsStore.retrieve("tourPointsUpdated") == 0)
		{
			this.onTourRankFetched.dispatch(App.Instance().storeManager.playerTourRankStore.loadPlayerRankFromDB(App.Instance().storeManager.accountStore.retrievePlayer()));
		}
		else
		{
			// A running request will already dispatch on onTourRankFetched, so a duplicate call is
			// dropped.
			if ( fetchPlayerRankInProgress ) return;

			fetchPlayerRankInProgress = true;
			fetchPlayerRankSuccessHandler = new Signal1(typeof(STPlayerTourRank));
			fetchPlayerRankFailure = new Signal1(typeof(string));
			fetchPlayerRankStfailure = new Signal1(typeof(string));
			
			fetchPlayerRankSuccessHandler.add(this.fetchPlayerRankSuccess);
			fetchPlayerRankFailure.add(this.fetchPlayerRankFailed);
			fetchPlayerRankStfailure.add(this.fetchPlayerRankError);
			
			Server.fetchPlayerTourRank(fetchPlayerRankSuccessHandler, fetchPlayerRankFailure, fetchPlayerRankStfailure);
		}
	}
	
	public virtual void fetchFriendListSuccess( object obj )
	{
		this.app = App.Instance();
		// Compares the exact runtime type, so any other payload is neither stored nor dispatched.
		// Listeners are removed in every case.
		if ( RuntimeServices.EqualityOperator(obj.GetType(), typeof(STPlayerLocalizedRank)) )
		{
			STPlayerLocalizedRank receivedRanking = (STPlayerLocalizedRank) obj;
			app.storeManager.playerLocalizedRankStore.updatePlayerRanking( receivedRanking );
			if ( !RuntimeServices.EqualityOperator(this.onFriendsListFetched, null) )
			{
				this.onFriendsListFetched.dispatch( receivedRanking );
			}
		}
		this.removeFriendListeners();
	}
	
	public virtual void fetchFriendListError( string error )
	{
		this.removeFriendListeners();
		// Both failure kinds dispatch null, so onFriendsListFetched listeners must accept null.
		if ( !RuntimeServices.EqualityOperator(this.onFriendsListFetched, null) )
		{
			this.onFriendsListFetched.dispatch( null );
		}
	}
	
	public virtual void fetchFriendListFailed( string error )
	{
		this.removeFriendListeners();
		if ( !RuntimeServices.EqualityOperator(this.onFriendsListFetched, null) )
		{
			this.onFriendsListFetched.dispatch( null );
		}
	}
	
	public virtual void fetchPlayerRankSuccess( object obj )
	{
		// Listeners are removed first, so the in-progress flag is cleared even when the method
		// returns early below.
		this.removeTourRankListeners();

		this.app = App.Instance();
		if ( RuntimeServices.EqualityOperator(this.app.storeManager.accountStore.isLoggedIn() , null) ) return;
		
		if ( RuntimeServices.EqualityOperator(obj.GetType(), typeof(STPlayerTourRank)) )
		{
			STPlayerTourRank playerTourRank = (STPlayerTourRank) obj;
			this.app.storeManager.playerTourRankStore.updatePlayerRanking(playerTourRank);
			// This timestamp is what the cache check in fetchPlayerRank reads.
			this.settingsStore.store( "tourRanksFetchTimeStamp", ((int) timestamp.now()) );
			
			//Update WorldNo1 and Top10 Achivements
			if(playerTourRank.current != null)
			{
				// World rank 1 unlocks the number-one achievement, and ranks 2 through 10 (for
				// example 7) unlock the top-ten one. A rank of 0, a negative rank or one above 10
				// unlocks nothing.
				if(playerTourRank.current.worldRank == 1)
				{
					App.Instance().storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.worldNo1");
				}
				else if(playerTourRank.current.worldRank >0 && playerTourRank.current.worldRank <= 10)
				{
					App.Instance().storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.top10");
				}
			}

			this.onTourRankFetched.dispatch(playerTourRank);
		}
	}
	
	public virtual void fetchPlayerRankError( string error )
	{
		this.removeTourRankListeners();
		// A null dispatch lets the weekly once-listener in fetchUpdatedRanks clear its in-progress
		// flag.
		this.onTourRankFetched.dispatch(null);
	}
	
	public virtual void fetchPlayerRankFailed( string error )
	{
		this.removeTourRankListeners();
		this.onTourRankFetched.dispatch(null);
	}
	
	private void removeFriendListeners()
	{
		if ( !RuntimeServices.EqualityOperator(fetchFriendsSuccessHandler, null) )
		{
			fetchFriendsSuccessHandler.remove(this.fetchFriendListSuccess);
			fetchFriendsSuccessHandler = null;
		}
		if ( !RuntimeServices.EqualityOperator(this.fetchFriendsFailure, null) )
		{
			fetchFriendsFailure.remove(this.fetchFriendListFailed);
			fetchFriendsFailure = null;
		}
		if ( !RuntimeServices.EqualityOperator(this.fetchFriendsStfailure, null) )
		{
			fetchFriendsStfailure.remove(this.fetchFriendListError);
			fetchFriendsStfailure = null;
		}
		// Cleared last, after every signal is detached, so fetchFriendList can start a new
		// request.
		fetchFriendsInProgress = false;
	}
	
	private void removeTourRankListeners()
	{
		if ( !RuntimeServices.EqualityOperator(fetchPlayerRankSuccessHandler, null) )
		{
			fetchPlayerRankSuccessHandler.remove(this.fetchPlayerRankSuccess);
			fetchPlayerRankSuccessHandler = null;
		}
		if ( !RuntimeServices.EqualityOperator(this.fetchPlayerRankFailure, null) )
		{
			fetchPlayerRankFailure.remove(this.fetchPlayerRankFailed);
			fetchPlayerRankFailure = null;
		}
		if ( !RuntimeServices.EqualityOperator(this.fetchPlayerRankStfailure, null) )
		{
			fetchPlayerRankStfailure.remove(this.fetchPlayerRankError);
			fetchPlayerRankStfailure = null;
		}
		fetchPlayerRankInProgress = false;
	}

	public virtual void dispose()
	{
		this.removeFriendListeners();
		this.removeTourRankListeners();

		// The public signals are emptied, not nulled, so they remain usable after dispose.
		// resetRanking then zeroes the stored week keys.
		this.onFriendsListFetched.removeAll();
		this.onTourRankFetched.removeAll();
		this.onWeeklyRanksUpdated.removeAll();

		this.fetchFriendsInProgress = false;
		this.fetchPlayerRankInProgress = false;
		this.weeklyFetchFriendsInProgress = false;
		this.weeklyFetchPlayerRankInProgress = false;

		this.resetRanking();
	}

	public virtual void resetRanking()
	{
		this.settingsStore.store( "currentTourWeek", 0 );
		this.settingsStore.store( "lastFetchedTourRankWeek", 0 );
		this.settingsStore.store( "lastFetchedLocalizedRankWeek", 0 );
		this.settingsStore.store( "lastViewedRankWeekOverlay", 0 );
		this.settingsStore.store( "lastUpdatedWeeklyRank", 0 );
	}
	
	private void onTourListRefreshed( System.Collections.Generic.List<Tour> tourList )
	{
		// Null or empty lists are ignored.
		if ( tourList == null || tourList.Count == 0 ) return;

		var currentWeek = -1;
		// The weekly fetch is forced once fetchEventsAfterSeconds have passed since
		// lastUpdatedWeeklyRank, which the weekly once-listener stamps on success.
		if ( currentWeek == -1 && timestamp.secondsPassedSince( fetchEventsAfterSeconds, ((uint)this.settingsStore.retrieve( "lastUpdatedWeeklyRank" )) ) )
		{
			// 8 days have passed since last update
			this.fetchUpdatedRanks( true );
		}
        else if ( currentWeek > 0 )
		{
			this.settingsStore.store( "currentTourWeek", currentWeek );
			this.fetchUpdatedRanks( false );
		}
	}

	/*
	 * Fetches ranks from back-end server if needed/forceFetch is true
	 */
	public virtual void fetchUpdatedRanks( bool forceFetch )
	{
		// Read once and captured by the listener below, so a later change to the stored week does
		// not affect this fetch.
		var currentWeek = ((int) this.settingsStore.retrieve( "currentTourWeek" ));
		
		// Check if player rank to be fetched
		if ( !this.weeklyFetchPlayerRankInProgress )
		{
			if ( forceFetch || (this.settingsStore.retrieve( "lastFetchedTourRankWeek" ) != currentWeek) )
			{
				this.weeklyFetchPlayerRankInProgress = true;
				// Zeroing lastFetchedTourRankWeek means a failed forced fetch is retried by later
				// non-forced calls whenever currentWeek is nonzero. Zeroing the overlay key lets
				// the final check dispatch again.
				if ( forceFetch )
				{
					this.settingsStore.store( "lastFetchedTourRankWeek", 0 );
					this.settingsStore.store( "lastViewedRankWeekOverlay", 0 );
				}
				// The once-listener is added before the request, so it catches the answer even
				// when a request is already running and fetchPlayerRank(true) returns early. On
				// null it only clears the flag, leaving lastFetchedTourRankWeek unchanged.
				this.onTourRankFetched.addOnce(delegate(STPlayerTourRank playerRank){
					if ( RuntimeServices.EqualityOperator(playerRank, null) ) { this.weeklyFetchPlayerRankInProgress = false; return; }
					this.settingsStore.store("lastFetchedTourRankWeek", currentWeek);
					this.settingsStore.store( "lastUpdatedWeeklyRank", ((int) timestamp.now()) );
					this.weeklyFetchPlayerRankInProgress = false;
					
					this.onWeeklyRanksUpdated.dispatch(playerRank);
				});

				// Passing true skips the database cache. Returning leaves the overlay check to a
				// later call.
				this.fetchPlayerRank( true );
				return;
			}
		}
		
		// Player rank already fetched, but ret of the ranks are not, display level up
		if ( !this.weeklyFetchPlayerRankInProgress && (currentWeek == this.settingsStore.retrieve( "lastFetchedTourRankWeek" )) && this.settingsStore.retrieve( "lastViewedRankWeekOverlay" ) != currentWeek )
		{
			// Example: with currentWeek 5, lastFetchedTourRankWeek 5 and lastViewedRankWeekOverlay
			// 4, the stored rank is loaded from the database and dispatched. This repeats on every
			// call until lastViewedRankWeekOverlay holds 5.
			this.onWeeklyRanksUpdated.dispatch(App.Instance().storeManager.playerTourRankStore.loadPlayerRankFromDB(App.Instance().storeManager.accountStore.retrievePlayer()));
		}
	}
}
