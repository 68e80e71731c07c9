/*
 * Downloads a promo list, keeps only the entries for the "google" store and writes them into a
 * PromoStore. getPromos runs one Downloader at a time. Its complete, notChanged and failed
 * callbacks each detach listeners, clear promosRequest so another fetch can start, and fire
 * promosComplete or promosFailed. A not-changed reply counts as success and leaves the store as it
 * is.
 */
using UnityEngine;
using UnityScript.Lang;
using SimpleJSON;

[System.Serializable]
public class PromoService
{
	[System.NonSerialized]
	private const string promosUrl = "http://static.cdn.example/db/sticktennistour/v2.0/promos/promos.json";
	
	private PromoStore store;
	
	public Signal0 promosComplete;
	public Signal0 promosFailed;
	
	private Downloader promosRequest;
	
	public PromoService (PromoStore store) {
		promosComplete = new Signal0();
		promosFailed = new Signal0();
		this.store = store;
		this.promosRequest = null;
	}

	public virtual void getPromos (System.DateTime updatedSince) {
		// A call while promosRequest is set is ignored and gets no signal of its own; it learns
		// the outcome from the shared signals of the pending download.
		if (this.promosRequest != null) return;
		this.promosRequest = new Downloader();
		this.promosRequest.complete.add(new System.Action<string>(promosLoaded));
		this.promosRequest.notChanged.add(new System.Action(promosNotChanged));
		this.promosRequest.failed.add(new System.Action(promosLoadFailed));
		this.promosRequest.download(promosUrl, null, updatedSince, false);
	}

	private void promosLoaded (string promos) {
		this.removeListeners();
		// A reply that is not JSON, or whose top level is not an array, clears the request and
		// reports failure. A blank reply counts as having no "google" entry.
		JSONArray promosJSON;
		try
		{
			promosJSON = (JSONArray)JSON.Parse(promos);
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
			GAManager.logError(e.ToString());
			this.promosRequest = null;
			this.promosFailed.dispatch();
			return;
		}
		JSONArray googlePromos = null;
		if (promosJSON != null)
		{
			try
			{
				// Each element is cast to JSONClass, and the first one whose "store" is "google"
				// wins; later matches are never read.
				foreach (JSONClass j in promosJSON) {
					string storeName = j["store"];
					if (storeName == "google") {
						googlePromos = (JSONArray)j["promos"];
						break;
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
				GAManager.logError(e.ToString());
			}
		}
		// The store is cleared only when a google entry was found, so a reply without one keeps
		// the previous promos and still reports completion.
		if (promosJSON != null && googlePromos != null) 
		{
			this.store.clear();
			foreach (JSONClass storePromo in googlePromos) {
				Promo promo = new Promo(storePromo);
				this.store.store(promo);
			}
		}
		this.promosRequest = null;
		this.promosComplete.dispatch();
	}

	private void downloadImage (Promo promo, string url) {
		this.store.store(promo);
	}

	private void promosNotChanged () {
		this.removeListeners();
		this.promosRequest = null;
		this.promosComplete.dispatch();
	}

	private void promosLoadFailed () {
		this.removeListeners();
		this.promosRequest = null;
		this.promosFailed.dispatch();
	}

	private void removeListeners () {
		if (this.promosRequest == null) return;
		this.promosRequest.complete.remove(new System.Action<string>(promosLoaded));
		this.promosRequest.failed.remove(new System.Action(promosLoadFailed));
		this.promosRequest.notChanged.remove(new System.Action(promosNotChanged));
	}

	/// <summary>
	/// Listeners come off any pending download before the signals and store are nulled, so a late
	/// reply reaches neither.
	/// </summary>
	public virtual void dispose () {
		this.removeListeners();
		if (this.promosComplete != null) {
			this.promosComplete.removeAll();
			this.promosComplete = null;
		}
		if (this.promosFailed != null) {
			this.promosFailed.removeAll();
			this.promosFailed = null;
		}
		this.store = null;
	}
}
