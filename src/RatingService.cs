/*
 * Downloads per-version rating settings, takes the "versions" object of the "google" store entry
 * and stores one RatingConfig per version in a RatingStore. getRatingDetails runs one Downloader
 * at a time. Its complete, notChanged and failed callbacks detach listeners, clear ratingRequest
 * and fire ratingDownloadComplete or ratingDownloadFailed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class RatingService
{
	[System.NonSerialized]
	private const string ratingUrl = "http://static.cdn.example/db/sticktennistour/v2.0/rating.json";
	
	private RatingStore store;
	
	public Signal0 ratingDownloadComplete;
	public Signal0 ratingDownloadFailed;
	
	private Downloader ratingRequest;
	
	public RatingService (RatingStore store) {
		ratingDownloadComplete = new Signal0();
		ratingDownloadFailed = new Signal0();
		this.store = store;
		this.ratingRequest = null;
	}

	public virtual void getRatingDetails (DateTime updatedSince) {
		// A call while a download is pending is ignored and shares the outcome signals of that
		// download.
		if (this.ratingRequest != null) return;
		this.ratingRequest = new Downloader();
		this.ratingRequest.complete.add(new Action<string>(ratingLoaded));
		this.ratingRequest.notChanged.add(new Action(ratingNotChanged));
		this.ratingRequest.failed.add(new Action(ratingLoadFailed));
		this.ratingRequest.download(ratingUrl, null, updatedSince, false);
	}

	private void ratingLoaded (string ratingDetails) {
		this.removeListeners();
		// A parse or cast error is logged and treated as if no entry was found.
		JSONArray ratingJSON = null;
		try
		{
			// Unlike a download failure, a parse error here still ends in ratingDownloadComplete,
			// not ratingDownloadFailed.
			ratingJSON = (JSONArray)JSON.Parse(ratingDetails);
		}
		catch (System.Exception e)
		{
			GAManager.logError(e.ToString());
			Debug.LogError(e);
		}
		JSONClass versionsJson = null;
		if (ratingJSON != null)
		{
			try
			{
				foreach (JSONClass j in ratingJSON) {
					string storeName = j["store"];
					if (storeName == "google") {
						versionsJson = (JSONClass)j["versions"];
						break;
					}
				}
			}
			catch (System.Exception e)
			{
				GAManager.logError(e.ToString());
				Debug.LogError(e);
			}
		}
		// Without a google versions object the store is left untouched, though completion still
		// fires.
		if (ratingJSON != null && versionsJson != null) 
		{
			this.store.clear();
			
			// Each key becomes a version, and only the exact value "on" sets show;
			// {"2.1":"on","2.0":"off"} gives show true for 2.1 and false for 2.0.
			foreach (KeyValuePair<string, JSONNode> pair in versionsJson) {
				RatingConfig rating = new RatingConfig();
				rating.version = pair.Key;
				string shouldShow = pair.Value;
				rating.show = shouldShow == "on";
				this.store.store(rating);
			}
		}
		this.ratingRequest = null;
		this.ratingDownloadComplete.dispatch();
	}

	private void ratingNotChanged () {
		this.removeListeners();
		this.ratingRequest = null;
		this.ratingDownloadComplete.dispatch();
	}

	private void ratingLoadFailed () {
		this.removeListeners();
		this.ratingRequest = null;
		this.ratingDownloadFailed.dispatch();
	}

	private void removeListeners () {
		if (this.ratingRequest == null) return;
		this.ratingRequest.complete.remove(new Action<string>(ratingLoaded));
		this.ratingRequest.failed.remove(new Action(ratingLoadFailed));
		this.ratingRequest.notChanged.remove(new Action(ratingNotChanged));
	}

	/// <summary>
	/// Listeners come off the pending download before the signals and store are nulled, so a late
	/// reply reaches neither.
	/// </summary>
	public virtual void dispose () {
		this.removeListeners();
		if (this.ratingDownloadComplete != null) {
			this.ratingDownloadComplete.removeAll();
			this.ratingDownloadComplete = null;
		}
		if (this.ratingDownloadFailed != null) {
			this.ratingDownloadFailed.removeAll();
			this.ratingDownloadFailed = null;
		}
		this.store = null;
	}
}
