/*
 * Interstitial ad view: prepareAd picks an ad unit id from purchase state, platform and game mode,
 * then requests an ad and records the time. The public callbacks interstitialLoaded,
 * interstitialFailed, the two expiry methods and interstitialClosing set the ready, failed and
 * expired flags, fire onInterstitialStatusCompleted, or leave through continueToMenu. start shows
 * the ad only when one is ready and unexpired; every other path calls app.endInterstitialAd.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InterstitialAdView : ViewContainer
{
	private bool _ready; 
	private bool _failed;
	private bool _expired;
	private MoPubInterstitial interstitial; 
	private string id; 
	private bool _isPostPurchaseId;
	/// <summary>
	/// MinValue until the first prepareAd, so secsSinceInterstitialRequest returns a huge value
	/// before any request.
	/// </summary>
	private DateTime _timeInterstitialRequested = DateTime.MinValue;

	internal Signal0 _interstitialStatusCompleted;

	public InterstitialAdView(App app, StoreManager storeManager)
	{
		this.app = app;
		// Starts disabled; the readiness flags begin false and the status signal is created up
		// front.
		enabled = false;
		_failed = false;
		_expired = false;
		_interstitialStatusCompleted = new Signal0();
	}
	
	public Signal0 onInterstitialStatusCompleted
	{ 
		get
		{
			// Created on demand if the field is null, so callers always get a signal.
			if(_interstitialStatusCompleted == null)
				_interstitialStatusCompleted = new Signal0();

			return _interstitialStatusCompleted;
		}
	}
	
	public bool isPostPurchaseId
	{ 
		get
		{
			return _isPostPurchaseId; 
		}
	}

	public float secsSinceInterstitialRequest()
	{
		// Both times are UTC; a request made 3 seconds ago returns about 3.
		return (float)((DateTime.UtcNow - _timeInterstitialRequested).TotalSeconds);
	}

	public override void handleBackButton()
	{
		//no back behaviour
	}
	
	public bool ready()
	{
		return _ready;
	}

	public bool failed()
	{
		return _failed;
	}
	
	public void prepareAd(string gameMode)
	{
		// Clears readiness and discards current ads before a new id is chosen.
		_ready = false; //ready to show Ad
		MoPubInterstitial.forgetCurrentAds();

		// Ids are chosen by purchase state, then the tk2d platform string, then game mode; an
		// unknown mode leaves id at its previous value.
		if(!app.storeManager.purchaseStore.hasPurchasedAnything()){
			if(tk2dSystem.CurrentPlatform == "4x"){
			switch(gameMode){
			case "practice":
				id = "YOUR_PRACTICE_AD_UNIT_ID";
				break;
			case "tour":
				id = "YOUR_TOUR_AD_UNIT_ID";
				break;
			case "exhibition":
				id = "YOUR_EXHIBITION_AD_UNIT_ID";
				break;
			case "daily":
			   	id = "YOUR_EXHIBITION_AD_UNIT_ID";
				break;
			default:
				break;
			}
			}
			else{
			switch(gameMode){
			    case "practice":
			    id = "YOUR_PRACTICE_AD_UNIT_ID";
			    break;
			    case "tour":
			    id = "YOUR_TOUR_AD_UNIT_ID";
			    break;
			    case "exhibition":
			    id = "YOUR_EXHIBITION_AD_UNIT_ID";
			    break;
			    case "daily":
			     id = "YOUR_EXHIBITION_AD_UNIT_ID";
			    break;
			    default:
			    break;
			}
			}
		}
		else{
			// Marks the request as post-purchase, which the analytics event names report as Paid
			// rather than Free.
			_isPostPurchaseId = true;
			
			if(tk2dSystem.CurrentPlatform == "4x"){
			switch(gameMode){
			    case "practice":
					id = "YOUR_PAID_AD_UNIT_ID";
				break;
				case "tour":
					id = "YOUR_PAID_AD_UNIT_ID";
				break;
				case "exhibition":
					id = "YOUR_PAID_AD_UNIT_ID";
				break;
				case "daily":
				    id = "YOUR_PAID_AD_UNIT_ID"; 
				break;
				default:
				break;
			}
			}
			else{
			switch(gameMode){
			    case "practice":
				    id = "YOUR_PAID_AD_UNIT_ID"; 
				break;
				case "tour":
					id = "YOUR_PAID_AD_UNIT_ID";
				break;
				case "exhibition":
					id = "YOUR_PAID_AD_UNIT_ID";
				break;
				case "daily":
					id = "YOUR_PAID_AD_UNIT_ID";
				break;
				default:
				break;
			}
			}
		}
		interstitial = new MoPubInterstitial(id, this);
		MoPubInterstitial.prepareAd();
		_timeInterstitialRequested = DateTime.UtcNow;
	}
	
	public void stopPrepareAd()
	{
		_ready = false; //ready to show Ad
		if(interstitial != null)
		    MoPubInterstitial.forgetCurrentAds();
	}
	
	public void interstitialLoaded()
	{
		Debug.Log("interstitialLoaded True");
		_ready = true;
		// A loaded ad is what marks the view prepared, after prepare cleared it.
		prepared = true;
		_expired = false;
		onInterstitialStatusCompleted.dispatch();
	}
	
	public void interstitialFailed()
	{
		Debug.Log("interstitialFailed");
        FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Request_Failed", _isPostPurchaseId ? "Paid" : "Free"));
		_failed = true;
		// Fires the same completion signal as a load; ready() and failed() tell the outcome apart.
		onInterstitialStatusCompleted.dispatch();
	}
	
	public override void prepare()
	{
		base.prepare();
		prepared = false;
	}
	
	public override void start()
	{
		var view = this;
		
		base.start();
		// An expired ad goes straight to the menu; a ready ad is shown if the interstitial exists,
		// otherwise the failure is logged and the view leaves; with no ad ready it also leaves.
		if(_expired)
			view.continueToMenu();
		else if(_ready){
			if(interstitial != null)
			    interstitial.show();
			else{
				FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Show_Failed", _isPostPurchaseId ? "Paid" : "Free"));
				view.continueToMenu();
			}
		}
		else
			view.continueToMenu();
	}

	public void interstitialExpired()
	{
		Debug.Log("interstitialExpired");
		FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Expired", _isPostPurchaseId ? "Paid" : "Free"));
		// Only flags expiry; the next start sees it and skips showing.
		_expired = true;
	}
	
	public void interstitialExpiredOnShow()
	{
		var view = this;
		
		Debug.Log("interstitialExpiredOnShow");
		FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Show_Failed", _isPostPurchaseId ? "Paid" : "Free"));
		_expired = true;
		view.continueToMenu();
	}
	
	public void interstitialClosing()
	{
		var view = this;
		
		FlurryManager.logEvent(string.Format("MoPub_{0}_Interstitial_Show_Success", _isPostPurchaseId ? "Paid" : "Free"));
		// Closing the ad counts as a successful show and returns to the menu.
		view.continueToMenu();
	}
	
	private void continueToMenu()
	{
		app.endInterstitialAd();
	}
		
	public override void stop()
	{
		base.stop();
	}
	
	public override void dispose()
	{
	    if(interstitial != null)
		    interstitial = null;
		
		if(_interstitialStatusCompleted != null)
			_interstitialStatusCompleted.removeAll();
		GameObject.Destroy(gameObject);
	}

    public void initalized()
    {
        Debug.Log("InterstiVIEW initilazed");
    }
}
