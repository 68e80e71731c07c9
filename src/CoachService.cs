/*
 * Tracks the player's coach tier, decides when the next tier becomes available and pushes the
 * current tier to the server. Tiers advance Standard, Semi-pro, Pro, Expert, and an empty coach on
 * the account counts as Standard. A per-tour counter in the settings store gates the later
 * promotions: decrementTourWaitForNextAvailableCoach counts it down,
 * checkNextAvailableCoachToPurchase reads it, and updatePlayerCoach resets it from config after a
 * promotion. syncPlayerCoach attaches its response handlers before calling the server, and either
 * response detaches them and reports through onPlayerCoachSynced.
 */
using System;
using UnityEngine;

[Serializable]
public class CoachService {

	private AccountStore accountStore;
	private ConfigStore configStore;
	private SettingsStore settingsStore;

	/// <summary>
	/// These are the success, failure and st-failure callbacks handed to Server.updatePlayerCoach.
	/// Both failure kinds route to the same handler.
	/// </summary>
	private Signal1 coachUpdatedSuccessHandler = new Signal1(typeof(bool));
	private Signal1 coachUpdatedFailureHandler = new Signal1(typeof(object));
	private Signal1 coachUpdatedStFailureHandler = new Signal1(typeof(object));
	private Signal1 _playerCoachSynced = new Signal1(typeof(bool));

    public CoachService(AccountStore accountStore,
		ConfigStore configStore,
		SettingsStore settingsStore) {
		this.accountStore = accountStore;
		this.configStore = configStore;
		this.settingsStore = settingsStore;
	}

	public virtual Signal1 onPlayerCoachSynced {
		get {
			return _playerCoachSynced;
		}
	}

	public virtual bool isSyncRequired {
		get {
			// The flag is stored as an integer, and any value other than 1 counts as not required.
			return settingsStore.retrieve("isCoachSyncRequired") == 1 ? true : false;
		}
	}

	public virtual void setSyncRequired(bool status) {
		settingsStore.store("isCoachSyncRequired", status ? 1 : 0);
	}

	public virtual void syncPlayerCoach() {
        // Handlers are attached before the request is sent. onCoachUpdatedSuccess or
        // onCoachUpdatedFailed removes them again.
        addPlayerCoachSyncListeners();
		string tier = getCurrentCoach().tier;
		Server.updatePlayerCoach(tier, coachUpdatedSuccessHandler, coachUpdatedFailureHandler, coachUpdatedStFailureHandler);
	}

	/// <summary>
	/// Does nothing when no tier is available yet. Otherwise it saves the new tier locally first,
	/// so syncPlayerCoach sends that tier, and then restarts the wait counter from the config
	/// value.
	/// </summary>
	public virtual void updatePlayerCoach() {
		Coach nextAvailableCoach = checkNextAvailableCoachToPurchase();
		if (nextAvailableCoach != null) {
			accountStore.updatePlayerCoach(nextAvailableCoach.tier);
			syncPlayerCoach();
			this.settingsStore.store("coachAvailableEmailWait", configStore.retrieve("coachAvailableEmailWait"));
		}
	}

	public virtual Coach getCurrentCoach() {
		string currentCoach = !string.IsNullOrEmpty(accountStore.playerAccount.coach) ? accountStore.playerAccount.coach : "Standard";
		return configStore.retrieveCoachByTier(currentCoach);
	}

	private void addPlayerCoachSyncListeners() {
		coachUpdatedSuccessHandler.add(onCoachUpdatedSuccess);
		coachUpdatedFailureHandler.add(onCoachUpdatedFailed);
		coachUpdatedStFailureHandler.add(onCoachUpdatedFailed);
	}

	private void removePlayerCoachSyncListeners() {		
		coachUpdatedSuccessHandler.remove(onCoachUpdatedSuccess);
		coachUpdatedFailureHandler.remove(onCoachUpdatedFailed);
		coachUpdatedStFailureHandler.remove(onCoachUpdatedFailed);
	}

	private void onCoachUpdatedSuccess(bool status) {
		removePlayerCoachSyncListeners();
		// Only a successful sync clears the flag. A failure leaves it unchanged.
		settingsStore.store("isCoachSyncRequired", 0);
		onPlayerCoachSynced.dispatch(true);
	}

	private void onCoachUpdatedFailed(object data) {
		removePlayerCoachSyncListeners();
		onPlayerCoachSynced.dispatch(false);
	}

	/// <summary>
	/// Standard moves to Semi-pro without checking the wait. Semi-pro and Pro move up only once the
	/// counter is at or below zero. Expert and any unlisted tier name return null.
	/// </summary>
	public virtual Coach checkNextAvailableCoachToPurchase() {
		string currentCoach = !string.IsNullOrEmpty(accountStore.playerAccount.coach) ? accountStore.playerAccount.coach : "Standard";
		Coach nextAvailableCoach = null;
		double coachAvailableEmailWait = settingsStore.retrieve("coachAvailableEmailWait");

		switch (currentCoach) {
			case "Standard":
				nextAvailableCoach = configStore.retrieveCoachByTier("Semi-pro");
				break;
			case "Semi-pro":
				if (coachAvailableEmailWait <= 0) {
					nextAvailableCoach = configStore.retrieveCoachByTier("Pro");
				}
				break;
			case "Pro":
				if (coachAvailableEmailWait <= 0) {
					nextAvailableCoach = configStore.retrieveCoachByTier("Expert");
				}
				break;
			case "Expert" :
				break;
		}
		return nextAvailableCoach;
	}

	/// <summary>
	/// Standard counts down its own first-coach counter, and every other tier except Expert uses
	/// coachAvailableEmailWait. A counter at zero or below is left alone. For example, a stored 1
	/// becomes 0 and queues the matching new-coach message, while a stored 3 only becomes 2.
	/// </summary>
	public virtual void decrementTourWaitForNextAvailableCoach() {
		string currentCoach = !string.IsNullOrEmpty(accountStore.playerAccount.coach) ? accountStore.playerAccount.coach : "Standard";
		double coachAvailableEmailWait = 0;
		switch (currentCoach) {
			case "Standard":
				coachAvailableEmailWait = settingsStore.retrieve("firstCoachAvailableEmailWait");
				if (coachAvailableEmailWait > 0) {
					settingsStore.store("firstCoachAvailableEmailWait", --coachAvailableEmailWait);
					if (coachAvailableEmailWait == 0) {
						App.Instance().storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(CoachMessages.NewCoachAvailableSemipro));
					}
				}
				break;
			case "Expert" :
				break;
			default:
				coachAvailableEmailWait = settingsStore.retrieve("coachAvailableEmailWait");
				if (coachAvailableEmailWait > 0) {
					settingsStore.store("coachAvailableEmailWait", --coachAvailableEmailWait);
					if (coachAvailableEmailWait == 0) {
						// Every tier reaching this branch other than Semi-pro, Pro included,
						// queues the Expert message.
						App.Instance().storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(currentCoach == "Semi-pro" ? CoachMessages.NewCoachAvailablePro : CoachMessages.NewCoachAvailableExpert));
					}
				}
				break;
		}
	}

	public virtual double getEnergyReductionRateForCurrentCoach() {
		string currentCoach = !string.IsNullOrEmpty(accountStore.playerAccount.coach) ? accountStore.playerAccount.coach : "Standard";
		Coach coach = configStore.retrieveCoachByTier(currentCoach);
		// A tier missing from config gives a rate of 0.
		return coach == null ? 0 : coach.endTourEnergyReductionRate;
	}
}
