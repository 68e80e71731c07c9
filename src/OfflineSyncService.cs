/*
 * Reconciles locally stored player data with the server once the device goes from offline to
 * online. init subscribes checkIfOfflineSyningRequired to the connectivity signal, and that
 * handler starts syncAllData on the offline-to-online edge. syncAllData resets the per-step flags
 * and starts a callback chain: anonymous account login, then tour selection and display name, then
 * avatar, then pending match results and the counter, coach, drink, build-version and
 * push-notification steps. Each step sets its flag from its server callback, and checkDataSynced
 * dispatches allDataSynced(true) once every flag it checks is set. Any step that fails dispatches
 * allDataSynced(false) instead, which ends the pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Quaggles.UnityScript;

[System.Serializable]
public class OfflineSyncService {
	/// <summary>
	/// Set only by init; nothing in this class reads it.
	/// </summary>
	public bool initDone = false;
	/// <summary>
	/// Per-step completion flags for the current pass. syncAllData clears them, the step callbacks
	/// set them, and checkDataSynced requires the ones it lists.
	/// </summary>
	public bool playerAccountSynced = false;
	public bool playerTourSelectionSynced = false;
	public bool avatarSynced = false;
	public bool playerSettingsSynced = false;
	public bool displayNameSynced = false;
	public bool coachSynced = false;
	public bool drinksSynced = false;
	public bool resetTourSynced = false;
	public bool buildVerionSynced = false;
	public bool pushNotificationStatusSynced = false;
	public bool trainingResultsSynced = false;
	public bool tourResultsSynced = false;
	public bool liveResultsSynced = false;
	public bool exhibitionResultsSynced = false;
	public bool dailyResultsSynced = false;
	/// <summary>
	/// Each category has a total and a synced counter. The total is the number of pending results
	/// read from progressStore, and the synced counter counts successful callbacks. The category
	/// flag is set when the two match, e.g. 3 pending training results finish on the third
	/// successful callback.
	/// </summary>
	private int totalTrainingResults = 0;
	private int syncedTrainingResults = 0;
	private int totalTourResults = 0;
	private int syncedTourResults = 0;
	private int totalLiveResults = 0;
	private int syncedLiveResults = 0;
	private int totalExhibitionResults = 0;
	private int syncedExhibitionResults = 0;
	private int totalDailyResults = 0;
	/// <summary>
	/// Fires true when the pass completes and false when any step fails. Several failing steps can
	/// each fire false in one pass.
	/// </summary>
	internal Signal1 _allDataSynced = new Signal1(typeof(bool));
	private int syncedDailyResults = 0;
	private AccountStore accountStore;
	private ProgressStore progressStore;
	private SettingsStore settingsStore;
	private TrainingService trainingService;
	private TourService tourService;
	private ExhibtionService exhibitionService;
	private DailyService dailyService;
	private CoachService coachService;
	private EnergyManagerService energyManagerService;
	private App app;
	/// <summary>
	/// Reply signals created for each server request and handed to Server. The matching
	/// remove*Listeners method empties them and drops them after the reply.
	/// </summary>
	private Signal1 playerAccountSuccessHandler;
	private Signal1 playerAccountFailureHandler;
	private Signal1 playerAccountStfailureHandler;
	private Signal1 avatarSuccessHandler;
	private Signal1 avatarFailureHandler;
	private Signal1 avatarStfailureHandler;
	private Signal1 displayNameUpdatedSuccessHandler;
	private Signal1 displayNameUpdatedFailureHandler;
	private Signal1 displayNameUpdatedStFailureHandler;
	/// <summary>
	/// Popup shown when the server already holds an avatar for this device. Its OK button triggers
	/// forceLogout.
	/// </summary>
	public ResetPasswordConfirmation confirmatonMessage;
	/// <summary>
	/// Checked by checkDataSynced like the public flags, but not reset to false by anything except
	/// syncAllData.
	/// </summary>
	private bool wildCardCountSynced = false;
	private bool tokenCountSynced = false;
	private bool playerCoachSyned = false;
	private bool energyDrinkSynced = false;
	/// <summary>
	/// Guards against overlapping passes. syncAllData sets it, and the addOnce listener clears it
	/// on the first allDataSynced dispatch.
	/// </summary>
	private bool syncingInProgress = false;
	/// <summary>
	/// Last known connectivity, kept so that only the transition back online starts a pass.
	/// </summary>
	private bool isOffline = false;


	/// <summary>
	/// Records the starting connectivity so the first netAvailable(true) after an offline start
	/// triggers a sync.
	/// </summary>
	public OfflineSyncService (App app) {
		isOffline = !NetAvailabiltyService.isAvailable;
		this.app = app;
	}

	/// <summary>
	/// Runs a pass only on the offline-to-online edge. With isOffline true and netAvailable true it
	/// syncs and then sets isOffline false, so further true notifications do nothing until the
	/// device goes offline again.
	/// </summary>
	public virtual void  checkIfOfflineSyningRequired (bool netAvailable) {
		if (isOffline == true && netAvailable == true) {
			syncAllData ();
		}

		// Updated after the test so that the comparison above uses the previous state.
		isOffline = !netAvailable;
	}

	/// <summary>
	/// Fires true only while a pass is in progress. If a failure has already dispatched false, the
	/// addOnce listener has cleared syncingInProgress, so the pass never reports true afterwards.
	/// Exceptions thrown by listeners are logged and swallowed, so the calling step still runs to
	/// its end.
	/// </summary>
	public virtual void  checkDataSynced () {
		{
			if (syncingInProgress && playerAccountSynced == true && avatarSynced == true && trainingResultsSynced == true && tourResultsSynced == true && playerTourSelectionSynced == true && displayNameSynced == true && playerCoachSyned == true && energyDrinkSynced == true && wildCardCountSynced == true && tokenCountSynced == true && exhibitionResultsSynced == true && dailyResultsSynced == true && pushNotificationStatusSynced == true && buildVerionSynced == true) {
				try {
					this.allDataSynced.dispatch(true);
				}
				catch (System.Exception e) {
					Debug.LogError (e);
				}
			}
		}
	}

	/// <summary>
	/// Removes the handler before adding it, so calling init again leaves exactly one subscription
	/// to netAvailable.
	/// </summary>
	public virtual void  init (App app) {
		isOffline = !NetAvailabiltyService.isAvailable;
		((SignalBase)NetAvailabiltyService.netAvailable).remove(new RuntimeServices.FunctionReference(this.checkIfOfflineSyningRequired));
		this.app = app;
		((SignalBase)NetAvailabiltyService.netAvailable).add(new RuntimeServices.FunctionReference(this.checkIfOfflineSyningRequired));
		initDone = true;
	}

	public virtual Signal1 allDataSynced {
		get { return _allDataSynced; }
	}

	/// <summary>
	/// Starts one sync pass. Every step below either completes synchronously or waits for a service
	/// or server callback that resumes the chain.
	/// </summary>
	public virtual void  syncAllData () {
		// A second call during a pass is ignored rather than restarting the steps.
		if (syncingInProgress) {
			return;
		}

		syncingInProgress = true;
		// Services are read from storeManager at the start of every pass, because dispose drops
		// some of these references.
		accountStore = app.storeManager.accountStore;
		progressStore = app.storeManager.progressStore;
		settingsStore = app.storeManager.settingsStore;
		trainingService = app.storeManager.trainingService;
		tourService = app.storeManager.tourService;
		exhibitionService = app.storeManager.exhibitionService;
		dailyService = app.storeManager.dailyService;
		coachService = app.storeManager.coachService;
		energyManagerService = app.storeManager.energyManagerService;
		playerAccountSynced = false;
		playerTourSelectionSynced = false;
		avatarSynced = false;
		displayNameSynced = false;
		playerCoachSyned = false;
		energyDrinkSynced = false;
		// When push registration needs no sync, this flag starts true, and syncSettingsAndResults
		// skips that step.
		pushNotificationStatusSynced = !PushNotificationService.isSyncRequired();
		trainingResultsSynced = false;
		totalTrainingResults = 0;
		syncedTrainingResults = 0;
		tourResultsSynced = false;
		totalTourResults = 0;
		syncedTourResults = 0;
		exhibitionResultsSynced = false;
		totalExhibitionResults = 0;
		syncedExhibitionResults = 0;
		dailyResultsSynced = false;
		totalDailyResults = 0;
		syncedDailyResults = 0;
		wildCardCountSynced = false;
		tokenCountSynced = false;
		resetTourSynced = false;
		buildVerionSynced = false;
		// Clears syncingInProgress on the next dispatch, whether it is true or false, so either
		// outcome allows a new pass.
		allDataSynced.addOnce (new RuntimeServices.FunctionReference (new Action<bool> (synced => syncingInProgress = false)));
		// When the account store's isLoggedIn returns null and the network is unavailable, the
		// pass ends at once with true and no requests are sent.
		if (accountStore != null && accountStore.isLoggedIn () == null && !NetAvailabiltyService.isAvailable) {
			allDataSynced.dispatch (true);
		} else {
			PlayerAccount playerAccount = syncAnonymousPlayerAccount ();
			// Covers the case where every step in the chain finished synchronously before this
			// point.
			checkDataSynced ();
		}
	}

	/// <summary>
	/// If the store returns an anonymous player flagged for sync, this sends an offline device
	/// login and continues in onPlayerAccountSuccess. Otherwise the account step is marked done and
	/// the chain moves directly to name and tour. The account passed on may be null, in which case
	/// those steps look it up themselves.
	/// </summary>
	public virtual PlayerAccount  syncAnonymousPlayerAccount () {
		PlayerAccount playerAccount = accountStore.getAnonymousPlayerIfSyncingRequired ();
		if (!RuntimeServices.EqualityOperator (playerAccount, null) && playerAccount.syncRequired) {
			playerAccountSynced = false;
			playerAccountSuccessHandler = (Signal1)new Signal1 (typeof(STPlayer)).add (new RuntimeServices.FunctionReference (this.onPlayerAccountSuccess));
			playerAccountFailureHandler = (Signal1)new Signal1 (typeof(string)).add (new RuntimeServices.FunctionReference (this.onPlayerAccountError));
			playerAccountStfailureHandler = (Signal1)new Signal1 (typeof(STPlayer)).add (new RuntimeServices.FunctionReference (this.onPlayerAccountFailed));
			// The device identifier is the login key. The three signals carry success (STPlayer),
			// a transport error (string) and a server-side failure or conflict (STPlayer).
			Server.sendOfflineDeviceLogin (SystemInfo.deviceUniqueIdentifier, playerAccountSuccessHandler, playerAccountFailureHandler, playerAccountStfailureHandler);
		} else {
			playerAccountSynced = true;
			syncPlayerName (playerAccount);
			syncSwitchTour (playerAccount);
		}

		return playerAccount;
	}

	/// <summary>
	/// A null argument makes this method look up the account that needs a name sync. With no such
	/// account, or with the flag off, the step is marked done at once; otherwise displayNameSynced
	/// waits for onDisplayNameUpdatedSuccess.
	/// </summary>
	private void  syncPlayerName (PlayerAccount playerAccount) {
		if (RuntimeServices.EqualityOperator (playerAccount, null)) {
			playerAccount = accountStore.getPlayerIfNameSyncingRequired ();
		}

		if (RuntimeServices.EqualityOperator (playerAccount, null)) {
			displayNameSynced = true;
			checkDataSynced ();
		} else if (!RuntimeServices.EqualityOperator (playerAccount, null) && playerAccount.displayNameSyncRequired) {
			displayNameUpdatedSuccessHandler = (Signal1)new Signal1 (typeof(bool)).add (new RuntimeServices.FunctionReference (this.onDisplayNameUpdatedSuccess));
			displayNameUpdatedFailureHandler = (Signal1)new Signal1 (typeof(string)).add (new RuntimeServices.FunctionReference (this.onDisplayNameUpdatedError));
			displayNameUpdatedStFailureHandler = (Signal1)new Signal1 (typeof(LitJson.JsonData)).add (new RuntimeServices.FunctionReference (this.onDisplayNameUpdatedFailed));
			Server.updatePlayerName (playerAccount.firstName, playerAccount.lastName, displayNameUpdatedSuccessHandler, displayNameUpdatedFailureHandler, displayNameUpdatedStFailureHandler);
		} else {
			displayNameSynced = true;
			checkDataSynced ();
		}
	}

	/// <summary>
	/// The listener is added before syncPlayerCoach is called, so a synchronous signal from the
	/// service still reaches onPlayerCoachSynced.
	/// </summary>
	private void  syncPlayerCoach () {
		if (coachService != null && coachService.isSyncRequired) {
			((SignalBase)coachService.onPlayerCoachSynced).add (new RuntimeServices.FunctionReference (this.onPlayerCoachSynced));
			coachService.syncPlayerCoach ();
		} else {
			playerCoachSyned = true;
		}

		checkDataSynced ();
	}

	/// <summary>
	/// Same pattern as the coach step: subscribe first, then start, or mark done when no service or
	/// no pending change exists.
	/// </summary>
	private void  syncPlayerDrinks () {
		if (energyManagerService != null && energyManagerService.isSyncRequired) {
			((SignalBase)energyManagerService.onEnergyDrinkSynced).add (new RuntimeServices.FunctionReference (this.onEnergyDrinkSynced));
			energyManagerService.syncEnergyDrinks ();
		} else {
			energyDrinkSynced = true;
		}

		checkDataSynced ();
	}

	/// <summary>
	/// On success the service's pending flag is cleared. On failure it stays set, so the next pass
	/// retries.
	/// </summary>
	private void  onEnergyDrinkSynced (bool status) {
		((SignalBase)energyManagerService.onEnergyDrinkSynced).remove (new RuntimeServices.FunctionReference (this.onEnergyDrinkSynced));
		energyManagerService.setSyncRequired (!status);
		energyDrinkSynced = status;
		if (!status) {
			allDataSynced.dispatch (false);
		}

		checkDataSynced ();
	}

	/// <summary>
	/// A null argument triggers a lookup of the player whose tour choice needs syncing. With none,
	/// the chain goes straight to the avatar; otherwise the tour is selected from the player's
	/// female flag, and onTourSelected continues.
	/// </summary>
	public virtual void  syncSwitchTour (PlayerAccount playerAccount) {
		if (RuntimeServices.EqualityOperator (playerAccount, null)) {
			playerAccount = accountStore.getPlayerIfTourSyncingRequired ();
			STAvatar stAvatar = accountStore.getAvatarIfSyncingRequired ();
		}

		if (RuntimeServices.EqualityOperator (playerAccount, null)) {
			playerTourSelectionSynced = true;
			syncAvatar ();
		} else {
			playerTourSelectionSynced = false;
			((SignalBase)tourService.onTourSelected).add (new RuntimeServices.FunctionReference (this.onTourSelected));
			tourService.selectTour (playerAccount.female);
		}
	}

	/// <summary>
	/// On failure the avatar and settings steps are not started in this pass. A later pass begins
	/// again from the account step.
	/// </summary>
	private void  onTourSelected (bool success) {
		if (!RuntimeServices.EqualityOperator (tourService, null)) {
			((SignalBase)tourService.onTourSelected).remove (new RuntimeServices.FunctionReference (this.onTourSelected));
		}

		if (!success) {
			allDataSynced.dispatch (false);
		} else {
			playerTourSelectionSynced = success;
			syncAvatar ();
		}
	}

	/// <summary>
	/// A pending avatar is sent with its kit bag, and onAvatarSuccess continues to
	/// syncSettingsAndResults. With nothing pending, the chain continues immediately.
	/// </summary>
	public virtual STAvatar  syncAvatar () {
		STAvatar stAvatar = accountStore.getAvatarIfSyncingRequired ();
		if (!RuntimeServices.EqualityOperator (stAvatar, null)) {
			avatarSynced = false;
			avatarSuccessHandler = (Signal1)new Signal1 (typeof(bool)).add (new RuntimeServices.FunctionReference (this.onAvatarSuccess));
			avatarFailureHandler = (Signal1)new Signal1 (typeof(string)).add (new RuntimeServices.FunctionReference (this.onAvatarError));
			avatarStfailureHandler = (Signal1)new Signal1 (typeof(string)).add (new RuntimeServices.FunctionReference (this.onAvatarFailed));
			Server.saveAvatarAndKitBag (stAvatar, avatarSuccessHandler, avatarFailureHandler, avatarStfailureHandler);
		} else {
			avatarSynced = true;
			syncSettingsAndResults ();
		}

		checkDataSynced ();
		return stAvatar;
	}

	/// <summary>
	/// Posts each category of unsent results and starts the counter, coach, drink, build-version
	/// and push steps without waiting for the result posts. Each category's flag is set by its own
	/// callback once its counter reaches its total.
	/// </summary>
	public virtual void  syncSettingsAndResults () {
		UnityScript.Lang.Array trainingResults = progressStore.retrievePracticeForSyncing ();
		// A null list counts as zero results, so the category is marked done straight away.
		totalTrainingResults = !RuntimeServices.EqualityOperator (trainingResults, null) ? trainingResults.Count : 0;
		syncedTrainingResults = 0;
		// The listener is subscribed before any result is posted, so callbacks raised during the
		// loop are counted.
		if (totalTrainingResults > 0) {
			trainingResultsSynced = false;
			((SignalBase)trainingService.resultSubmission).add (new RuntimeServices.FunctionReference (this.onTrainingResult));
		} else {
			trainingResultsSynced = true;
		}

		{
			int i = 0;
			for (; i < totalTrainingResults; i++) {
				object tempResultOrTrainingResult = trainingResults[i];
				// Entries of the untyped array that are not already TrainingResult are converted
				// through RuntimeServices.Coerce before the cast.
				if (!(tempResultOrTrainingResult is TrainingResult)) {
					tempResultOrTrainingResult = ((TrainingResult)RuntimeServices.Coerce (tempResultOrTrainingResult, typeof(TrainingResult)));
				}

				TrainingResult trResult = (TrainingResult)tempResultOrTrainingResult;
				trainingService.postUnSyncedTrainingResults (trResult);
			}
		}
		UnityScript.Lang.Array tourResults = progressStore.retrieveTourResultsForSyncing ();
		totalTourResults = !RuntimeServices.EqualityOperator (tourResults, null) ? tourResults.Count : 0;
		syncedTourResults = 0;
		// Success, timeout and conflict are all routed to onTourResult. That handler treats a null
		// result as failure and counts any other result as synced.
		if (totalTourResults > 0) {
			tourResultsSynced = false;
			((SignalBase)tourService.onResultSubmit).add (new RuntimeServices.FunctionReference (this.onTourResult));
			((SignalBase)tourService.onResultSubmitTimeout).add (new RuntimeServices.FunctionReference (this.onTourResult));
			((SignalBase)tourService.onResultSubmitConflict).add (new RuntimeServices.FunctionReference (this.onTourResult));
		} else {
			tourResultsSynced = true;
		}

		{
			int i = 0;
			for (; i < totalTourResults; i++) {
				// The as cast yields null for an element of another type, and that null is what
				// submitResult receives.
				tourService.submitResult (tourResults[i] as TournamentResults);
			}
		}
		List<LiveEventResult> exhibitionResults = progressStore.retrieveExhibtionResultsForSyncing ();
		totalExhibitionResults = !RuntimeServices.EqualityOperator (exhibitionResults, null) ? exhibitionResults.Count : 0;
		syncedExhibitionResults = 0;
		// The service submits its own unsynced list. The count from progressStore is only used to
		// decide when every callback has arrived.
		if (totalExhibitionResults > 0) {
			exhibitionResultsSynced = false;
			((SignalBase)exhibitionService.onResultSubmit).add (new RuntimeServices.FunctionReference (this.onExhibitionResult));
			((SignalBase)exhibitionService.onResultSubmitConflict).add (new RuntimeServices.FunctionReference (this.onExhibitionResult));
			exhibitionService.submitUnsynedResults ();
		} else {
			exhibitionResultsSynced = true;
		}

		List<LiveEventResult> dailyResults = progressStore.retrieveDailyResultsForSyncing ();
		totalDailyResults = !RuntimeServices.EqualityOperator (dailyResults, null) ? dailyResults.Count : 0;
		syncedDailyResults = 0;
		// Daily results listen on submit, conflict and timeout, all routed to onDailyResult, and
		// are posted one by one.
		if (totalDailyResults > 0) {
			dailyResultsSynced = false;
			((SignalBase)dailyService.onResultSubmit).add (new RuntimeServices.FunctionReference (this.onDailyResult));
			((SignalBase)dailyService.onResultSubmitConflict).add (new RuntimeServices.FunctionReference (this.onDailyResult));
			((SignalBase)dailyService.onResultSubmitTimeout).add (new RuntimeServices.FunctionReference (this.onDailyResult));
			{
				int i = 0;
				for (; i < totalDailyResults; i++) {
					dailyService.submitResult (dailyResults[i]);
				}
			}
		} else {
			dailyResultsSynced = true;
		}

		// These steps run while the result posts above may still be pending. Each one marks itself
		// done or waits for its own callback.
		syncWildCardAndTokenCount ();
		syncPlayerCoach ();
		syncPlayerDrinks ();
		syncBuildVersion ();
		// Runs only when syncAllData found push registration in need of sync.
		if (!pushNotificationStatusSynced) {
			syncPushNotificationStatus ();
		}

		checkDataSynced ();
	}

	/// <summary>
	/// Listens for both outcomes before registering. The player id is sent only when the stored
	/// pushNotificationStatus setting equals 1; otherwise playerId stays empty.
	/// </summary>
	private void  syncPushNotificationStatus () {
		((SignalBase)PushNotificationService.userPushRegisterationSuccess).add (new RuntimeServices.FunctionReference (this.onPushNotificationStatusSynced));
		((SignalBase)PushNotificationService.userPushRegisterationFailed).add (new RuntimeServices.FunctionReference (this.onPushNotificationStatusSyncFailed));
		string playerId = string.Empty;
		if (app.storeManager.settingsStore.retrieve ("pushNotificationStatus") == 1) {
			playerId = app.storeManager.accountStore.retrievePlayer ().playerId;
		}

		PushNotificationService.registerUser (playerId, app.storeManager.pushNotificationManager.token, app.storeManager.stringsStore.getDeviceLanguage ());
	}

	private void  onPushNotificationStatusSynced () {
		removePushNotificationStatusListeners ();
		pushNotificationStatusSynced = true;
		checkDataSynced ();
	}

	/// <summary>
	/// Leaves the flag false and fires false. Because the in-progress flag is now cleared, the
	/// following checkDataSynced cannot report success.
	/// </summary>
	private void  onPushNotificationStatusSyncFailed () {
		removePushNotificationStatusListeners ();
		pushNotificationStatusSynced = false;
		allDataSynced.dispatch (false);
		checkDataSynced ();
	}

	private void  removePushNotificationStatusListeners () {
		((SignalBase)PushNotificationService.userPushRegisterationSuccess).remove (new RuntimeServices.FunctionReference (this.onPushNotificationStatusSynced));
		((SignalBase)PushNotificationService.userPushRegisterationFailed).remove (new RuntimeServices.FunctionReference (this.onPushNotificationStatusSyncFailed));
	}

	/// <summary>
	/// Tears down the popup before asking the app to log out.
	/// </summary>
	private void  forceLogout () {
		removeConfirmationListener ();
		app.forceLogout ();
	}

	/// <summary>
	/// Unsubscribes the button before destroying the popup and nulls the field, so the next
	/// conflict creates a fresh popup.
	/// </summary>
	private void  removeConfirmationListener () {
		if (confirmatonMessage != null) {
			confirmatonMessage.okButton.OnClick -= forceLogout;
			GameObject.Destroy (confirmatonMessage.gameObject);
			confirmatonMessage = null;
		}
	}

	/// <summary>
	/// A server reply that carries an avatar means this device already has a game state. The pass
	/// stops there with a popup offering forced logout, and no flags are set. Otherwise the server
	/// player is saved and the chain continues with tour and name.
	/// </summary>
	public virtual void  onPlayerAccountSuccess (STPlayer stPlayer) {
		removePlayerAccountListeners ();
		FlurryManager.setUserID (stPlayer.playerId);
		GAManager.logLoginEvent ("Login", "Anonymous", stPlayer.playerId);
		if (!RuntimeServices.EqualityOperator (stPlayer.avatar, null)) {
			string msg = "A GameState already exists for this device." + "\n" + "Existing gamestate will be lost" + "\n" + "Signin anonymously again";
			stPlayer.avatar.syncRequired = false;
			// At most one popup exists at a time; a repeat conflict reuses the one already shown.
			if (confirmatonMessage == null) {
				confirmatonMessage = ResetPasswordConfirmation.create ();
				confirmatonMessage.message.Text = msg;
				confirmatonMessage.okButton.OnClick += forceLogout;
				int zPos = -105;
				Vector3 pos = confirmatonMessage.transform.localPosition;
				pos.z = zPos;
				confirmatonMessage.transform.localPosition = pos;
			}
		} else {
			PlayerAccount playerAccount = accountStore.getPlayerIfNameSyncingRequired ();
			// Locally changed names that are still waiting to be sent win over the names returned
			// by the server.
			if (!RuntimeServices.EqualityOperator (playerAccount, null) && playerAccount.displayNameSyncRequired) {
				stPlayer.firstName = playerAccount.firstName;
				stPlayer.lastName = playerAccount.lastName;
			}

			accountStore.savePlayerWithoutAvatar (stPlayer);
			if (!string.IsNullOrEmpty (stPlayer.buildVersion)) {
				settingsStore.storeString ("userBuildVersion", stPlayer.buildVersion);
			}

			if (!string.IsNullOrEmpty (stPlayer.installedVersion)) {
				settingsStore.storeString ("installedVersion", stPlayer.installedVersion);
			}

			// The server's counts are taken only where no local change waits to be sent, since a
			// pending count is sent to the server as it stands.
			if (app.storeManager.tokenService != null && !app.storeManager.tokenService.isSyncRequired) {
				accountStore.updateTokens (stPlayer);
			}

			if (app.storeManager.energyManagerService != null && !app.storeManager.energyManagerService.isSyncRequired) {
				accountStore.updateEnergyDrinkCount (stPlayer);
			}

			if (app.storeManager.wildCardService != null && !app.storeManager.wildCardService.isSyncRequired) {
				accountStore.updateWildCards (stPlayer);
			}

			if (!string.IsNullOrEmpty (app.storeManager.pushNotificationManager.token)) {
				PushNotificationService.registerUser (stPlayer.playerId, app.storeManager.pushNotificationManager.token, app.storeManager.stringsStore.getDeviceLanguage ());
			}

			// Passing null makes both methods look up their own pending player in the store.
			syncSwitchTour (null);
			syncPlayerName (null);
			// Set after tour and name have started. If those finished synchronously, their checks
			// saw this flag false, so the check below is the one that can complete the pass.
			playerAccountSynced = true;
			checkDataSynced ();
		}
	}

	public virtual void  onPlayerAccountError (string error) {
		removePlayerAccountListeners ();
		allDataSynced.dispatch (false);
	}

	/// <summary>
	/// A non-null conflict means the server already has a game for this device, so the user is
	/// warned as well as the pass failing.
	/// </summary>
	public virtual void  onPlayerAccountFailed (STPlayer conflict) {
		removePlayerAccountListeners ();
		allDataSynced.dispatch (false);
		if (!RuntimeServices.EqualityOperator (conflict, null)) {
			app.messagePopup.show (StringsStore.Get ("gameAlreadyExistsWarning"));
		}
	}

	/// <summary>
	/// Clears the stored pending-name flag so later passes skip the name step.
	/// </summary>
	public virtual void  onDisplayNameUpdatedSuccess (bool successResponse) {
		app.storeManager.accountStore.markDisplayNameSyncingRequired (false);
		removeUpdateDisplayNameListeners ();
		displayNameSynced = true;
		checkDataSynced ();
	}

	public virtual void  onDisplayNameUpdatedError (string failureResponse) {
		removeUpdateDisplayNameListeners ();
		allDataSynced.dispatch (false);
	}

	public virtual void  onDisplayNameUpdatedFailed (LitJson.JsonData stFailureResponse) {
		removeUpdateDisplayNameListeners ();
		allDataSynced.dispatch (false);
	}

	/// <summary>
	/// On failure the coach's pending flag stays set for the next pass.
	/// </summary>
	public virtual void  onPlayerCoachSynced (bool status) {
		((SignalBase)coachService.onPlayerCoachSynced).remove (new RuntimeServices.FunctionReference (this.onPlayerCoachSynced));
		coachService.setSyncRequired (!status);
		playerCoachSyned = status;
		if (!status) {
			allDataSynced.dispatch (false);
		}

		checkDataSynced ();
	}

	/// <summary>
	/// Clears the stored avatar flag before continuing, so later passes skip the avatar upload.
	/// </summary>
	public virtual void  onAvatarSuccess (bool success) {
		removeAvatarListeners ();
		accountStore.markAvatarSyncingRequired (false);
		avatarSynced = true;
		checkDataSynced ();
		syncSettingsAndResults ();
	}

	public virtual void  onAvatarError (string error) {
		removeAvatarListeners ();
		allDataSynced.dispatch (false);
	}

	public virtual void  onAvatarFailed (string error) {
		removeAvatarListeners ();
		allDataSynced.dispatch (false);
	}

	/// <summary>
	/// The first failure removes the listeners and fails the pass. Later results are not counted
	/// after that. Success counts toward totalTrainingResults.
	/// </summary>
	public virtual void  onTrainingResult (bool posted, string matchId) {
		if (!posted) {
			removeTrainingListeners ();
			allDataSynced.dispatch (posted);
		} else {
			syncedTrainingResults++;
			if (totalTrainingResults == syncedTrainingResults) {
				removeTrainingListeners ();
				trainingResultsSynced = true;
				checkDataSynced ();
			}
		}
	}

	/// <summary>
	/// A null result, which can arrive from the submit, timeout or conflict signals, fails the
	/// pass. Anything else counts toward totalTourResults.
	/// </summary>
	public virtual void  onTourResult (TournamentResult tourResult) {
		if (RuntimeServices.EqualityOperator (tourResult, null)) {
			removeTourListeners ();
			allDataSynced.dispatch (false);
		} else {
			syncedTourResults++;
			if (totalTourResults == syncedTourResults) {
				removeTourListeners ();
				tourResultsSynced = true;
				checkDataSynced ();
			}
		}
	}

	private void  onLiveResult (LiveEventResult liveResult) {
		if (RuntimeServices.EqualityOperator (liveResult, null)) {
			allDataSynced.dispatch (false);
		} else {
			syncedLiveResults++;
			if (totalLiveResults == syncedLiveResults) {
				liveResultsSynced = true;
				checkDataSynced ();
			}
		}
	}

	/// <summary>
	/// Same counting as the tour step, using the exhibition total and listeners.
	/// </summary>
	private void  onExhibitionResult (LiveEventResult liveResult) {
		if (RuntimeServices.EqualityOperator (liveResult, null)) {
			removeExhibitionListeners ();
			allDataSynced.dispatch (false);
		} else {
			syncedExhibitionResults++;
			if (syncedExhibitionResults == totalExhibitionResults) {
				removeExhibitionListeners ();
				exhibitionResultsSynced = true;
				checkDataSynced ();
			}
		}
	}

	private void  removeExhibitionListeners () {
		if (exhibitionService != null) {
			((SignalBase)exhibitionService.onResultSubmit).remove (new RuntimeServices.FunctionReference (this.onExhibitionResult));
			((SignalBase)exhibitionService.onResultSubmitConflict).remove (new RuntimeServices.FunctionReference (this.onExhibitionResult));
		}
	}

	/// <summary>
	/// Same counting for daily results, whose timeout signal is also routed here.
	/// </summary>
	private void  onDailyResult (LiveEventResult liveResult) {
		if (RuntimeServices.EqualityOperator (liveResult, null)) {
			removeDailyListeners ();
			allDataSynced.dispatch (false);
		} else {
			syncedDailyResults++;
			if (syncedDailyResults == totalDailyResults) {
				removeDailyListeners ();
				dailyResultsSynced = true;
				checkDataSynced ();
			}
		}
	}

	private void  removeDailyListeners () {
		if (dailyService != null) {
			((SignalBase)dailyService.onResultSubmit).remove (new RuntimeServices.FunctionReference (this.onDailyResult));
			((SignalBase)dailyService.onResultSubmitConflict).remove (new RuntimeServices.FunctionReference (this.onDailyResult));
			((SignalBase)dailyService.onResultSubmitTimeout).remove (new RuntimeServices.FunctionReference (this.onDailyResult));
		}
	}

	/// <summary>
	/// Detaches from connectivity and from every service signal this class subscribes to, and drops
	/// cached references. A later syncAllData fetches the references again from app.storeManager.
	/// </summary>
	public virtual void  dispose () {
		((SignalBase)NetAvailabiltyService.netAvailable).remove(new RuntimeServices.FunctionReference(this.checkIfOfflineSyningRequired));
		removePlayerAccountListeners ();
		removeAvatarListeners ();
		removeTrainingListeners ();
		removeTourListeners ();
		removeConfirmationListener ();
		removeExhibitionListeners ();
		removeDailyListeners ();
		removeBuildVersionListener ();
		accountStore = null;
		progressStore = null;
		settingsStore = null;
		trainingService = null;
		tourService = null;
	}

	private void  removePlayerAccountListeners () {
		if (!RuntimeServices.EqualityOperator (playerAccountSuccessHandler, null)) {
			playerAccountSuccessHandler.removeAll ();
			playerAccountSuccessHandler = null;
		}

		if (!RuntimeServices.EqualityOperator (playerAccountFailureHandler, null)) {
			playerAccountFailureHandler.removeAll ();
			playerAccountFailureHandler = null;
		}

		if (!RuntimeServices.EqualityOperator (playerAccountStfailureHandler, null)) {
			playerAccountStfailureHandler.removeAll ();
			playerAccountStfailureHandler = null;
		}
	}

	private void  removeAvatarListeners () {
		if (!RuntimeServices.EqualityOperator (avatarSuccessHandler, null)) {
			avatarSuccessHandler.removeAll ();
			avatarSuccessHandler = null;
		}

		if (!RuntimeServices.EqualityOperator (avatarFailureHandler, null)) {
			avatarFailureHandler.removeAll ();
			avatarFailureHandler = null;
		}

		if (!RuntimeServices.EqualityOperator (avatarStfailureHandler, null)) {
			avatarStfailureHandler.removeAll ();
			avatarStfailureHandler = null;
		}
	}

	private void  removeUpdateDisplayNameListeners () {
		if (!RuntimeServices.EqualityOperator (displayNameUpdatedSuccessHandler, null)) {
			displayNameUpdatedSuccessHandler.removeAll ();
			displayNameUpdatedSuccessHandler = null;
		}

		if (!RuntimeServices.EqualityOperator (displayNameUpdatedFailureHandler, null)) {
			displayNameUpdatedFailureHandler.removeAll ();
			displayNameUpdatedFailureHandler = null;
		}

		if (!RuntimeServices.EqualityOperator (displayNameUpdatedStFailureHandler, null)) {
			displayNameUpdatedStFailureHandler.removeAll ();
			displayNameUpdatedStFailureHandler = null;
		}
	}

	/// <summary>
	/// removeAll clears every listener on resultSubmission, not just this class's handler.
	/// </summary>
	private void  removeTrainingListeners () {
		if (!RuntimeServices.EqualityOperator (trainingService, null)) {
			((SignalBase)trainingService.resultSubmission).removeAll ();
		}
	}

	/// <summary>
	/// Also removes onTourSelected, so a pending tour selection no longer resumes the chain.
	/// </summary>
	private void  removeTourListeners () {
		if (!RuntimeServices.EqualityOperator (tourService, null)) {
			((SignalBase)tourService.onTourSelected).remove (new RuntimeServices.FunctionReference (this.onTourSelected));
			((SignalBase)tourService.onResultSubmit).remove (new RuntimeServices.FunctionReference (this.onTourResult));
			((SignalBase)tourService.onResultSubmitTimeout).remove (new RuntimeServices.FunctionReference (this.onTourResult));
			((SignalBase)tourService.onResultSubmitConflict).remove (new RuntimeServices.FunctionReference (this.onTourResult));
		}
	}

	/// <summary>
	/// Wild cards and tokens sync independently. Each flag is set at once when nothing is pending,
	/// and otherwise by its callback.
	/// </summary>
	public virtual void  syncWildCardAndTokenCount () {
		if (app.storeManager.wildCardService != null && app.storeManager.wildCardService.isSyncRequired) {
			((SignalBase)app.storeManager.wildCardService.onWildCardSynced).add (new RuntimeServices.FunctionReference (this.onWildCardSynced));
			app.storeManager.wildCardService.SyncWildCard ();
		} else {
			wildCardCountSynced = true;
		}

		if (app.storeManager.tokenService != null && app.storeManager.tokenService.isSyncRequired) {
			((SignalBase)app.storeManager.tokenService.onTokenSynced).add (new RuntimeServices.FunctionReference (this.onTokenSynced));
			app.storeManager.tokenService.SyncToken ();
		} else {
			tokenCountSynced = true;
		}

		checkDataSynced ();
	}

	private void  syncResetTour () {
		if (app.storeManager.resetTourService != null && app.storeManager.resetTourService.isSyncRequired) {
			((SignalBase)app.storeManager.resetTourService.onResetServiceSynced).add (new RuntimeServices.FunctionReference (this.onResetTourSynced));
			app.storeManager.resetTourService.resetTour ();
		} else {
			resetTourSynced = true;
		}

		checkDataSynced ();
	}

	/// <summary>
	/// Calls checkDataSynced only on the immediate path; the asynchronous path checks in
	/// onBuildVersionSynced.
	/// </summary>
	private void  syncBuildVersion () {
		if (app.storeManager.buildVersionService != null && app.storeManager.buildVersionService.isSyncRequired) {
			((SignalBase)app.storeManager.buildVersionService.onBuildVersionSynced).add (new RuntimeServices.FunctionReference (this.onBuildVersionSynced));
			app.storeManager.buildVersionService.updateBuildVersion ();
		} else {
			buildVerionSynced = true;
			checkDataSynced ();
		}
	}

	/// <summary>
	/// Marks compensation done once both counts have synced, but only when compensation was
	/// requested (stored 1) and not yet marked (stored 0).
	/// </summary>
	private void  setTokensAndWildCardCompensated () {
		if (tokenCountSynced == true && wildCardCountSynced == true && app.storeManager.settingsStore.retrieve ("tokensAndWildCardCompensationRequested") == 1 && app.storeManager.settingsStore.retrieve ("tokensAndWildCardCompensated") == 0) {
			app.storeManager.settingsStore.store ("tokensAndWildCardCompensated", 1.0);
		}
	}

	/// <summary>
	/// Clears its listener before updating. A failure keeps the pass from completing and fires
	/// false.
	/// </summary>
	private void  onWildCardSynced (bool synced) {
		removeWildCardCountListener ();
		wildCardCountSynced = synced;
		setTokensAndWildCardCompensated ();
		if (!synced) {
			allDataSynced.dispatch (false);
		}

		checkDataSynced ();
	}

	private void  onResetTourSynced (bool synced) {
		removeResetTourListener ();
		resetTourSynced = synced;
		if (!synced) {
			allDataSynced.dispatch (false);
		}

		checkDataSynced ();
	}

	private void  onBuildVersionSynced (bool synced) {
		removeBuildVersionListener ();
		buildVerionSynced = synced;
		if (!synced) {
			allDataSynced.dispatch (false);
		}

		checkDataSynced ();
	}

	/// <summary>
	/// Mirrors onWildCardSynced for tokens, and also re-runs the compensation check because either
	/// count can finish last.
	/// </summary>
	private void  onTokenSynced (bool synced) {
		removeTokenCountListener ();
		tokenCountSynced = synced;
		setTokensAndWildCardCompensated ();
		if (!synced) {
			allDataSynced.dispatch (false);
		}

		checkDataSynced ();
	}

	private void  removeWildCardCountListener () {
		((SignalBase)app.storeManager.wildCardService.onWildCardSynced).remove (new RuntimeServices.FunctionReference (this.onWildCardSynced));
	}

	private void  removeResetTourListener () {
		((SignalBase)app.storeManager.resetTourService.onResetServiceSynced).remove (new RuntimeServices.FunctionReference (this.onResetTourSynced));
	}

	private void  removeBuildVersionListener () {
		if (app.storeManager.buildVersionService != null) {
			((SignalBase)app.storeManager.buildVersionService.onBuildVersionSynced).remove (new RuntimeServices.FunctionReference (this.onBuildVersionSynced));
		}
	}

	private void  removeTokenCountListener () {
		((SignalBase)app.storeManager.tokenService.onTokenSynced).remove (new RuntimeServices.FunctionReference (this.onTokenSynced));
	}
}
