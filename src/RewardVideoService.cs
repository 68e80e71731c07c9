using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows reward videos through a "RewardVideo" prefab driven by SendMessage, and grants energy on
/// success.
/// </summary>
[System.Serializable]
public class RewardVideoService 
{
	// GameObject that has RewardVideoSDK attached to it
	private GameObject _rewardVideoService;

	private LoadingVideoIndicator loadingVideoIndicator;
	private App app;
	private int rewardVideoSuccess;
	private int rewardVideoNotAvailable;
	private int rewardVideoError;

	public RewardVideoService(App appRef)
	{
		// Result codes the native side sends back to onRewardVideoCallback. Any other value is
		// handled as an error.
		this.rewardVideoSuccess = 1;
		this.rewardVideoNotAvailable = 2;
		this.rewardVideoError = 3;
		this.app = appRef;
	}

	private GameObject rewardVideoService
	{
		get
		{
			// Created on first access and kept across scene loads. "Init" is sent once, right
			// after creation.
			if ( !this._rewardVideoService )
			{
				//Load the Prefab
				this._rewardVideoService = UnityEngine.Object.Instantiate(Resources.Load("RewardVideo", typeof(GameObject))) as GameObject;
				
				//To prevent being destroyed when LoadLevel() is called
				UnityEngine.Object.DontDestroyOnLoad(this._rewardVideoService);
				
				//Initialize RewardVideoSDK
				//We are passing a hardcoded Game Id here, better to have it loaded from a ReadOnly file or passed by the
				//Hosting App, if you are planning to use the plugin in multiple games.
				
				//Pass the initialization parameters & send the message
				var parameters = new Dictionary<string, string>();
				parameters["adTesting"] = false.ToString();
				parameters["appId"] = "YOUR_APP_ID";
				parameters["securityToken"] = "YOUR_SECURITY_TOKEN";
				// The timeout is read from the config store and passed as text.
				parameters["requestTimeoutSecs"] = app.storeManager.configStore.retrieve("rewardVideoRequestTimeoutSecs").ToString();
				
				//Pass the message
				_rewardVideoService.SendMessage("Init", parameters);
			}
			
			//Return the GameObject
			return _rewardVideoService;
		}
	}

	public virtual void showHideLoadingVideoIndicator( bool show )
	{
		if ( show )
		{
			if ( this.loadingVideoIndicator == null )
			{
				this.loadingVideoIndicator = LoadingVideoIndicator.create();
			}
		}
		else if ( this.loadingVideoIndicator )
		{
			this.loadingVideoIndicator.hide();
			this.loadingVideoIndicator = null;
		}
	}
	
	public virtual void initializeRewardVideoSDK()
	{
		// Touching the property is what creates and initializes the SDK. The body is empty on
		// purpose.
		if ( rewardVideoService ){
			//Accessing the property initializes the SDK
		}
	}
	
	public virtual void requestAndShowRewardVideo()
	{
		// This instance is passed so the SDK can call onRewardVideoCallback on it.
		if ( rewardVideoService )
			rewardVideoService.SendMessage("RequestAndShowRewardVideo", this);
	}
	
	/*
	 * All callbacks should send back result code as int
	 */
	public virtual void onRewardVideoCallback( int result )
	{
		// The coach flag is read and cleared up front, so it applies only to this callback
		// whatever the result.
		bool wasCalledFromCoach = this.app.processRewardVideoCoachInteraction;
		//reset the flag
		this.app.processRewardVideoCoachInteraction = false;

		if ( result == this.rewardVideoSuccess )
		{
			// Records that a reward video has been shown at least once. The flag is only ever set,
			// never cleared here.
			if ( this.app.storeManager.settingsStore.retrieve("isRewardVideoShown") == 0 )
			{
				this.app.storeManager.settingsStore.store("isRewardVideoShown",1);
			}
			this.app.storeManager.energyManagerService.AwardRewardVideoEnergy();
			if ( wasCalledFromCoach )
			{
				// When the video came from the coach, the coach message is advanced instead of
				// showing the success popup.
				this.app.storeManager.coachMessageService.updateCoachMessageIdAndDispatchListeners(Convert.ToDouble(CoachMessages.RewardedVideoWatched));
			}
			else
			{
				this.app.messagePopup.show( StringsStore.Get("rewardVideoSuccessMessage") );
			}
		}
		else if ( result == this.rewardVideoNotAvailable )
		{
			this.app.messagePopup.show( StringsStore.Get("rewardVideoNotAvailableMessage") );
		}
		else
		{
			// Covers the error code and any unknown code.
			this.app.messagePopup.show( StringsStore.Get("rewardVideoErrorMessage") );
		}
	}
}
