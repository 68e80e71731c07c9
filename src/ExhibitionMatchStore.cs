/**
 * @class ExhibitionMatchStore
 * @brief v1.1.0 retrieves and updates exhibition match summaries
 * Exhibition Matches are now stored as separate json file. 
 * json file is downloaded, held in memory, and scanned linearly to locate matches.
 * downloaded once daily
 **/

using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class ExhibitionMatchStore
{
	//
	// signals

	//
	// exhibitionMatchesDownloadCompleted(List<ExhibitionMatch>)
	// dispatched when the exhibition matches were downloaded.
	public Signal1 exhibitionMatchesDownloadCompleted = new Signal1(typeof(List<ExhibitionMatch>));

	//
	// exhibitionMatchesNotChanged()
	// dispatched when the exhibition matches were unchanged.
	public Signal0 exhibitionMatchesNotChanged = new Signal0();

	//
	// exhibitionMatchesDownloadFailed()
	// dispatched when the download failed.
	public Signal0 exhibitionMatchesDownloadFailed = new Signal0();

	/// <summary>
	/// Seconds in one day (86400), compared against Unix-second timestamps.
	/// </summary>
	int exhibitionMatchesDbUpdatePeriod = 1 * 24 * 60 * 60; // 1 day
	/// <summary>
	/// Guards against starting a second fetch while one is in flight; every completion handler
	/// resets it.
	/// </summary>
	bool exhibitionMatchesDownloading = false;

	AccountStore accountStore;
	EventsStore eventsStore;
	ExhibtionService exhibitionService;
	StoreManager storeManager;
	List<ExhibitionMatch> exhibitionCache;

	string _jsonFileName;

	//
	// constructor
	// initialise model properties.
	// require full initialisation in init to allow all dependences to be injected.
	public ExhibitionMatchStore(AccountStore accountStore, EventsStore eventsStore, StoreManager storeManager)
	{
		init(accountStore, eventsStore, storeManager);
	}
	public string jsonFileName
	{
		get
		{
			// clearCache sets this to null, so the path is rebuilt on next use.
			if (string.IsNullOrEmpty(_jsonFileName))
				setJsonFileName();
			return _jsonFileName;
		}
		
	}
	public string setJsonFileName()
	{
		_jsonFileName =
				STCommon.connectionString + "exhibitionMatches.json"
			;
		return _jsonFileName;
	}

	///////////////////////////////////////////////////////////////////////////
	// required store interface methods.

	//
	// flush
	// to save unremembered actions
	public void flush()
	{
	}
	/// <summary>
	/// Loads the cache on demand; returns null while the JSON file is not yet downloaded.
	/// </summary>
	private ExhibitionMatch getCachedExhibitionMatch(string id)
	{
		if (exhibitionCache == null){
			retrieveExhibitionMatches();
			if (exhibitionCache == null) return null;
		}
		return exhibitionCache.Find(exhibitionMatch=>exhibitionMatch.matchId == id);
	}

	#region api & database methods
	PlayerAccount playerAccount
	{
		get { return accountStore.playerAccount; }
	}


	/**
	 * Clear and reload exhibitionMatch cache
	 * */
	public List<ExhibitionMatch> updateExhibitionMatchesCache()
	{
		// Always returns null; callers read the reloaded list through retrieveExhibitionMatches.
		clearCache();
		retrieveExhibitionMatches();

		return null;
	}
	/**
	 * 
	 * get the exhibition match following the completed one from the json file.
	 * wraps to the first match after the last one.
	 * 
	 * @returns ExhibitionMatch
	 * */
	public ExhibitionMatch retrieveNextExhibitionMatch(string completedMatchId)
	{
		// Without a file, this triggers a download and returns null. A later call can succeed once
		// the file arrives.
		if (!jsonFileExists())
		{
			downloadExhibitionMatchesIfDue();
			return null;
		}

		// Reads the file on each call instead of using exhibitionCache.
		StreamReader streamReader = new StreamReader(jsonFileName);		
		string jsonString = streamReader.ReadToEnd();
		streamReader.Close ();
		streamReader = null;

		JSONClass jsonObject = (JSONClass)JSON.Parse (jsonString);
		jsonString = null;

		JSONArray exhibitionMatchesJson = (JSONArray)jsonObject["events"];

		ExhibitionMatch exhibitionMatch = null;

		string completedExhibitionMatchId = completedMatchId;

		string nextExhibitionMatchId = null;
		
		ExhibitionMatch firstExhibitionMatch = null;
		int position = 1;
		// nextExhibitionMatchId holds the previous match's id. The loop stops on the match right
		// after the completed one. With ids A,B,C and completed B, it stops on C.
		foreach (JSONClass matchJson in exhibitionMatchesJson)
		{
			exhibitionMatch = ExhibitionMatch.parseJSON(matchJson);
			exhibitionMatch.position = position ++;

			if (firstExhibitionMatch == null) firstExhibitionMatch = exhibitionMatch;

			// With no completed id, the first match is returned.
			if (string.IsNullOrEmpty(completedMatchId))
			{
				break;
			}

			if (nextExhibitionMatchId == completedExhibitionMatchId)
			{
				break;
			}

			nextExhibitionMatchId = exhibitionMatch.matchId;
		}

		GC.Collect();
		Resources.UnloadUnusedAssets();

		// Only an empty "events" array leaves this null.
		if (exhibitionMatch == null) return null;

		// The loop ran to the end, either because the completed match was last or because its id
		// was not found. Example: completed C in A,B,C ends with previous id C equal to the last
		// id, so the result wraps to A. An unknown id also yields A.
		if (nextExhibitionMatchId == exhibitionMatch.matchId)
		{
			return firstExhibitionMatch;
		}
		else
		{
			return exhibitionMatch;
		}
	}

	/**
	 * 
	 * get a list of exhibition matches
	 * 
	 * @returns List of ExhibitionMatch
	 * */
	public List<ExhibitionMatch> retrieveExhibitionMatches()
	{
		// A non-null cache is returned as is, even if the file has since changed; clearCache
		// forces a reread.
		if (exhibitionCache != null) return exhibitionCache;

		if (!jsonFileExists())
		{
			downloadExhibitionMatchesIfDue();
			// The cache stays null here, so the next call tries again.
			return null;
		}

		StreamReader streamReader = new StreamReader(jsonFileName);		
		string jsonString = streamReader.ReadToEnd();
		streamReader.Close ();
		streamReader = null;

		JSONClass jsonObject = (JSONClass)JSON.Parse (jsonString);
		JSONArray exhibitionMatchesJson = (JSONArray)jsonObject["events"];

		exhibitionCache = new List<ExhibitionMatch>();
		ExhibitionMatch exhibitionMatch = null;
		int position = 1;
		foreach (JSONClass matchJson in exhibitionMatchesJson)
		{
			exhibitionMatch = ExhibitionMatch.parseJSON(matchJson);
			exhibitionMatch.position = position ++;
			// Positions are 1-based in file order.
			exhibitionCache.Add(exhibitionMatch);
		}

		GC.Collect();
		Resources.UnloadUnusedAssets();

		return exhibitionCache;
	}

	/**
	 * 
	 * determine if we should update the exhibitionMatches record
	 * 
	 * @returns bool
	 * */
	public bool isExhibitionMatchDownloadExpires()
	{
		bool exhibitionMatchesDownloadExpires;
		// When logged out this always reports not expired, so a download then happens only while
		// the file is missing.
		if ( storeManager.accountStore.isLoggedIn() != null )
		{
			// Both genders use the same key, so the timestamp is shared.
			string key = playerAccount.playerGender == "female" ? "exhibitionMatchesDownloaded" : "exhibitionMatchesDownloaded";
			uint lastDownloaded = (uint)storeManager.settingsStore.retrieve(key);
			uint now = timestamp.forDate(System.DateTime.UtcNow);
			exhibitionMatchesDownloadExpires = now > lastDownloaded + exhibitionMatchesDbUpdatePeriod;
		}
		else
		{
			exhibitionMatchesDownloadExpires = false;
		}
		return exhibitionMatchesDownloadExpires;
	}
	public bool jsonFileExists()
	{
		return File.Exists(jsonFileName);
	}

	/**
	 * 
	 * download ExhibitionMatches if the download expired or no json file exists.
	 * only one download runs at a time.
	 * */
	public void downloadExhibitionMatchesIfDue()
	{
		bool fileExists = jsonFileExists();
		if (isExhibitionMatchDownloadExpires() || !fileExists)
		{
			if (exhibitionMatchesDownloading) return;

			exhibitionMatchesDownloading = true;
			string key = playerAccount.playerGender == "female" ? "exhibitionMatchesDownloaded" : "exhibitionMatchesDownloaded";
			// DateTime.MinValue when the file is missing asks for everything rather than for
			// changes since the last download.
			DateTime since = (fileExists ? timestamp.unixTimeStampToDateTime((uint)storeManager.settingsStore.retrieve(key)) : DateTime.MinValue);

			if (exhibitionService == null) exhibitionService = storeManager.exhibitionService;
			exhibitionService.exhibitionMatchesComplete.add(exhibitionMatchesUpdated);
			exhibitionService.exhibitionMatchesFailed.add(exhibitionMatchesUpdateFailed);
			exhibitionService.exhibitionMatchesNotChanged.add(exhibitionMatchesNotUpdated);

			// Refreshes the path before the fetch writes the file.
			setJsonFileName();
			exhibitionService.fetchExhibitionMatches(since);
		}
	}
	private void exhibitionMatchesUpdated()
	{
		removeListeners();
		updateExhibitionTimeStamp();
		// Dispatches whatever exhibitionCache holds at this point. That may be null unless
		// saveExhibitionMatchesInDb or a retrieve filled it.
		exhibitionMatchesDownloadCompleted.dispatch(exhibitionCache);

		exhibitionMatchesDownloading = false;
	}

	private void exhibitionMatchesNotUpdated()
	{
		removeListeners();
		updateExhibitionTimeStamp();
		exhibitionMatchesNotChanged.dispatch();

		exhibitionMatchesDownloading = false;
	}
	private void exhibitionMatchesUpdateFailed()
	{
		removeListeners();
		exhibitionMatchesDownloadFailed.dispatch();

		exhibitionMatchesDownloading = false;
	}
	private void updateExhibitionTimeStamp()
	{
		string key = "exhibitionMatchesDownloaded";
		// Stored 60 seconds early, so the next expiry check passes one minute before a full day
		// has elapsed.
		storeManager.settingsStore.store(key, (double)(timestamp.forDate(System.DateTime.UtcNow) - 60)); // back-dated by 60 seconds
	}
	private void removeListeners()
	{
		exhibitionService.exhibitionMatchesComplete.remove(exhibitionMatchesUpdated);
		exhibitionService.exhibitionMatchesFailed.remove(exhibitionMatchesUpdateFailed);
	}

	/**
	 * keeps exhibitionMatches in the cache
	 * 
	 * @returns void
	 */
	public void saveExhibitionMatchesInDb(List<ExhibitionMatch> exhibitionMatches)
	{
		// Holds the list in memory only; nothing is written to disk.
		this.exhibitionCache = exhibitionMatches;
	}
	#endregion
	#region internal

	//
	// init
	// constructor only sets dependences.
	private void init(AccountStore accountStore, EventsStore eventsStore, StoreManager storeManager)
	{
		this.accountStore = accountStore;
		this.eventsStore = eventsStore;
		// Taken again in downloadExhibitionMatchesIfDue if it is still null at that point.
		this.exhibitionService = storeManager.exhibitionService;
		this.storeManager = storeManager;
	}
	public void clearCache()
	{
		if (exhibitionCache != null)
		{
			exhibitionCache.Clear();
		}
		this.exhibitionCache = null;
		// Clears the path as well, so jsonFileName recomputes it from STCommon.connectionString.
		this._jsonFileName = null;
	}
	#endregion
}
