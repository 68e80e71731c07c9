/*
 * Tracks the player's energy in the settings store, capped at 100, and regenerates it in whole
 * intervals counted from a stored timestamp, where 0 means no countdown is running. Tour play
 * drains energy. A pause and resume pair saves the seconds left on the countdown before a tour,
 * then backdates the timestamp afterwards so the countdown continues. The energy drink count lives
 * in the encrypted purchase store; each change made here sets a sync flag and pushes the count to
 * the server, whose reply fires onEnergyDrinkSynced.
 */
using System;
using Boo.Lang;

[Serializable()]
public class EnergyManagerService 
{
	public Signal0 userEnergyRegenerated = new Signal0();
	
	double energyDepletionFactor;
	double energyRegenerateFactor;
	/// <summary>
	/// Seconds between regenerations; the config value is multiplied by 60, so 10 gives 600.
	/// </summary>
	double energyRegenerateWaitTime;

	SettingsStore settingsStore;
	AccountStore accountStore;

	/// <summary>
	/// Passed to Server.updatePlayerDrinks as its success callback and its two failure callbacks;
	/// the service subscribes to them only for the length of one sync.
	/// </summary>
	Signal1 drinksUpdatedSuccessHandler = new Signal1(typeof(bool));
	Signal1 drinksUpdatedFailureHandler = new Signal1(typeof(object));
	Signal1 drinksUpdatedStFailureHandler = new Signal1(typeof(object));
	
	readonly Signal1 _energyDrinkSynced = new Signal1(typeof(bool));

	public EnergyManagerService (SettingsStore settingsStore, AccountStore accountStore, ConfigStore configStore)
	{
		this.accountStore = accountStore;
		this.settingsStore = settingsStore;

		energyDepletionFactor = configStore.retrieve("energyDepleteFactor");
		energyRegenerateFactor = configStore.retrieve("energyRegenerateFactor");
		energyRegenerateWaitTime = configStore.retrieve("energyRegenerateWaitTime")*60;
	}

	public Signal1 onEnergyDrinkSynced
	{
		get
		{
			return _energyDrinkSynced;
		}
	}

	public void updateUserEnergyStats()
	{
		// Zero means no countdown; otherwise this is the time the current interval started.
		var lastRegenerateTimeStamp = (uint)settingsStore.retrieve("lastEnergyRegenerateTimeStamp"); 

		// Below full with no countdown starts one now, below full with a countdown credits
		// completed intervals, and full clears the countdown.
		if ((getCurrentUserEnergy() < 100) && (lastRegenerateTimeStamp == 0))
			settingsStore.store("lastEnergyRegenerateTimeStamp", timestamp.now());

		else if ((getCurrentUserEnergy() < 100) && (lastRegenerateTimeStamp != 0))
		{
			var lastExecutedRoundTime = timestamp.now() - lastRegenerateTimeStamp;
			// Example: 1500 seconds elapsed with a 600-second wait gives 2 regenerations and 300
			// leftover seconds.
			var totalRegenerates = (uint)((int)lastExecutedRoundTime / energyRegenerateWaitTime);
			var remainingSec = (uint)((int)lastExecutedRoundTime % energyRegenerateWaitTime);

			if (totalRegenerates > 0)
			{
				var currentUserEnergy = getCurrentUserEnergy();
				currentUserEnergy += energyRegenerateFactor * totalRegenerates;
				// Subtracting the leftover seconds keeps the partial interval, so in the example
				// the next regeneration still comes in 300 seconds. If the gain reaches 100, the
				// countdown is cleared instead, and RegenerateUserEnergy applies the capped gain.
				settingsStore.store("lastEnergyRegenerateTimeStamp", 
				                    currentUserEnergy >= 100 ? 0 : timestamp.now() - remainingSec);
				RegenerateUserEnergy(totalRegenerates);
			}
		}

		else if (getCurrentUserEnergy() >= 100)
			settingsStore.store("lastEnergyRegenerateTimeStamp", 0);    	
	}

	public double getEnergyRegenerationTime()
	{
		return energyRegenerateWaitTime;
	}

	public double getEnergyRegenerateFactor()
	{
		return energyRegenerateFactor;
	}

	public void updateUserEnergyTimestampAfterTourMatch()
	{
		if (getCurrentUserEnergy () >= 100) return;

		// Time already spent in the interval when the tour began: with a 600-second wait and 200
		// seconds saved, this is 400, so the next regeneration comes 200 seconds after the match.
		// A negative difference is clamped to zero.
		var spentSec = (uint)(energyRegenerateWaitTime - settingsStore.retrieve("energyRegenerateRemainingTimeBeforeEnteringTour"));
		
		if ((int)spentSec < 0) spentSec = 0;
		settingsStore.store("lastEnergyRegenerateTimeStamp", timestamp.now() - spentSec);
	}

	public uint getNextEnergyRegenerateRemainingTime()
	{
		// Countdown start plus the wait minus now; a start 400 seconds ago with a 600-second wait
		// gives 200.
		return (uint)(settingsStore.retrieve("lastEnergyRegenerateTimeStamp") + energyRegenerateWaitTime - timestamp.now());
	}

	public double getCurrentUserEnergy()
	{
		return settingsStore.retrieve("userEnergy");
	}

	public void syncEnergyDrinks()
	{
		// Listeners are attached before the request so the reply reaches energyDrinkSyncSuccess or
		// energyDrinkSyncFail, which both detach them.
		addEnergyDrinkSyncListeners();
		int serverDrinkCount = getCurrentUserEnergyDrinkCount();
		Server.updatePlayerDrinks(serverDrinkCount, drinksUpdatedSuccessHandler, drinksUpdatedFailureHandler, drinksUpdatedStFailureHandler);
	}

	void energyDrinkSyncSuccess(bool successResponse)
	{
		removeEnergyDrinkSyncListeners();
		// Success clears the sync flag; energyDrinkSyncFail leaves it set.
		settingsStore.store("isEnergyDrinksSyncRequired", 0);
		onEnergyDrinkSynced.dispatch(true);
	}

	void energyDrinkSyncFail(object failureResponse)
	{
		removeEnergyDrinkSyncListeners();
		onEnergyDrinkSynced.dispatch(false);
	}

	void addEnergyDrinkSyncListeners()
	{
		drinksUpdatedSuccessHandler.add(energyDrinkSyncSuccess);
		drinksUpdatedFailureHandler.add(energyDrinkSyncFail);
		drinksUpdatedStFailureHandler.add(energyDrinkSyncFail);
	}

	void removeEnergyDrinkSyncListeners()
	{
		drinksUpdatedSuccessHandler.remove(energyDrinkSyncSuccess);
		drinksUpdatedFailureHandler.remove(energyDrinkSyncFail);
		drinksUpdatedStFailureHandler.remove(energyDrinkSyncFail);
	}

	public bool isSyncRequired
	{
		get
		{
			return settingsStore.retrieve("isEnergyDrinksSyncRequired") == 1;
		}
	}

	public void setSyncRequired(bool status)
	{
		settingsStore.store("isEnergyDrinksSyncRequired", (status == false ? 0 : 1));
	}

	public void DepleteTourEnergy()
	{
		var currentUserEnergy = getCurrentUserEnergy ();
		// A coach rate of zero falls back to the configured depletion factor.
		var energyFactor = App.Instance().storeManager.coachService.getEnergyReductionRateForCurrentCoach();

		if (energyFactor == 0) energyFactor = energyDepletionFactor;

		// Depletion stops at zero: 3 energy with a factor of 5 becomes 0.
		if (currentUserEnergy >= energyFactor)
			currentUserEnergy -= energyFactor;
		else
			currentUserEnergy = 0;

		settingsStore.store("userEnergy", currentUserEnergy);
		// Re-evaluating starts the countdown if energy just dropped below 100.
		updateUserEnergyStats();
	}

	public void PauseEnergyRegenerationBeforeEnteringTour()
	{
		updateUserEnergyStats();

		// Saved for updateUserEnergyTimestampAfterTourMatch, which resumes the countdown from it.
		if (getCurrentUserEnergy() < 100)
			settingsStore.store("energyRegenerateRemainingTimeBeforeEnteringTour", (int)getNextEnergyRegenerateRemainingTime());
	}

	void RegenerateUserEnergy(double totalRegenerates)
	{
		var currentUserEnergy = getCurrentUserEnergy ();
		currentUserEnergy += energyRegenerateFactor * totalRegenerates;

		if (currentUserEnergy >= 100)
			currentUserEnergy = 100;

		settingsStore.store("userEnergy", currentUserEnergy);
		userEnergyRegenerated.dispatch();
	}

	public int getCurrentUserEnergyDrinkCount()
	{
		PurchaseStoreEncryptedDb purchaseStore = null;
		purchaseStore = (PurchaseStoreEncryptedDb)App.Instance().storeManager.purchaseStore.getPurchaseStore();
		
		return (int)purchaseStore.retrieveSetting("energyDrinkKey");
	}

	public void AwardEnergyDrinks(int drinksCount)
	{
		if(drinksCount > 0)
		{
			int currentEnergyDrinksCount = getCurrentUserEnergyDrinkCount();
			setUserEnergyDrinkCount(currentEnergyDrinksCount + drinksCount);
		}
	}

	public ConsumeEnergyDrinkStatus ConsumeEnergyDrink()
	{
		int currentEnergyDrinksCount = getCurrentUserEnergyDrinkCount();
		
		if(currentEnergyDrinksCount <= 0)
			return ConsumeEnergyDrinkStatus.NoEnergyDrinkAvialable;

		var currentUserEnergy = getCurrentUserEnergy();
		
		if (currentUserEnergy >= 100)
			return ConsumeEnergyDrinkStatus.EnergyAlreadyFull;
		
		// Writing the count sets the sync flag and starts a server sync.
		currentEnergyDrinksCount = currentEnergyDrinksCount - 1;
		setUserEnergyDrinkCount(currentEnergyDrinksCount);
		
		settingsStore.store("lastEnergyRegenerateTimeStamp", 0);
		// The countdown is cleared because energy ends full: 100 divided by the gain per interval
		// is enough intervals from any level, so with a factor of 5, 20 intervals add 100 and the
		// result is capped.
		RegenerateUserEnergy(100 / energyRegenerateFactor);
		App.Instance().storeManager.pushNotificationManager.cancelNotification(Convert.ToInt32(LocalUTNotification.FullEnergy));
		
		return ConsumeEnergyDrinkStatus.Success;
	}

	public void AwardRewardVideoEnergy()
	{
		var currentUserEnergy = getCurrentUserEnergy ();
		// Adds the configured reward-video amount; below 100, the running countdown is left as it
		// is.
		currentUserEnergy += App.Instance().storeManager.configStore.retrieve("rewardVideoEnergyRegenerateFactor");

		if (currentUserEnergy >= 100) 
		{
			currentUserEnergy = 100;
			settingsStore.store("lastEnergyRegenerateTimeStamp", 0);
			App.Instance().storeManager.pushNotificationManager.cancelNotification(Convert.ToInt32(LocalUTNotification.FullEnergy));
		} 

		settingsStore.store("userEnergy", currentUserEnergy);
		userEnergyRegenerated.dispatch();
	}

	void setUserEnergyDrinkCount(int energyDrinkCount)
	{
		PurchaseStoreEncryptedDb purchaseStore = null;
		purchaseStore = (PurchaseStoreEncryptedDb)App.Instance().storeManager.purchaseStore.getPurchaseStore();
		
		purchaseStore.storeSetting("energyDrinkKey", energyDrinkCount);
		// The flag is set before syncing, so an unfinished sync leaves it set.
		setSyncRequired(true);
		syncEnergyDrinks();
	}

}
