/*
 * Settings screen whose buttons push the language or about views, open external pages, toggle push
 * notifications or reset the game. start hooks each button, and stop unhooks the same set before
 * calling base.stop. The notifications and reset buttons both ask through an OkContinue popup held
 * in resetGamePopup, and each builds one only while that field is null. Reset also needs the
 * network; without it, a message is shown instead.
 */
using UnityEngine;
using System;
using System.Collections;
[System.Serializable]
public class SettingsMenu : ViewContainer
{
	public tk2dUIItem languageButton;
	public tk2dUIItem disclaimerButton;
	public tk2dUIItem creditsButton;
	public tk2dUIItem moreGamesButton;
	public tk2dUIItem helpButton;
	public tk2dUIItem notificationsButton;
	public tk2dUIItem resetGameButton;

	/// <summary>
	/// Holds whichever confirmation popup, notifications or reset, was created.
	/// </summary>
	private OkContinue resetGamePopup;

	public override void prepare()
	{
		base.prepare();
	}

	public override void start()
	{
		base.start();
		languageButton.OnClick += onLanguageButtonPressed;
		disclaimerButton.OnClick += onDisclaimerButtonPressed;
		creditsButton.OnClick += onCreditsButtonPressed;
		moreGamesButton.OnClick += onMoreGamesButtonPressed;
		helpButton.OnClick += onHelpButtonPressed;
		notificationsButton.OnClick += onNotificationsButtonPressed;
		resetGameButton.OnClick += onResetGameButtonPressed;
	}

	public override void stop()
	{
		languageButton.OnClick -= onLanguageButtonPressed;
		disclaimerButton.OnClick -= onDisclaimerButtonPressed;
		creditsButton.OnClick -= onCreditsButtonPressed;
		moreGamesButton.OnClick -= onMoreGamesButtonPressed;
		helpButton.OnClick -= onHelpButtonPressed;
		notificationsButton.OnClick -= onNotificationsButtonPressed;
		resetGameButton.OnClick -= onResetGameButtonPressed;
		base.stop();
	}

	public override void handleBackButton()
	{
		app.popView();
	}

	private void onLanguageButtonPressed()
	{
		app.pushView("SelectLanguage");
	}

	private void onDisclaimerButtonPressed()
	{
		navigateToAboutScene(false);
	}

	private void onCreditsButtonPressed()
	{
		navigateToAboutScene(true);
	}

	/// <summary>
	/// Disclaimer and credits share the AboutMenu view; the isCreditsScene entry is false for the
	/// disclaimer and true for credits.
	/// </summary>
	private void navigateToAboutScene(bool isCreditScene)
	{
		Hashtable data = new Hashtable();
		data.Add("isCreditsScene",isCreditScene);
		app.pushView("AboutMenu", data);
	}

	private void onMoreGamesButtonPressed()
	{
		// Logs an analytics event before opening the store search.
		FlurryManager.logEvent("More_games_tapped");
		Application.OpenURL("market://search?q='GarteNo ltd'");
	}

	private void onHelpButtonPressed()
	{
		FlurryManager.logEvent("Help_tapped");
		Application.OpenURL("http://www.games-support.example/mobile/tennis-tour-android-support.php");
	}

	private void onNotificationsButtonPressed()
	{
		if(resetGamePopup == null)
		{
			resetGamePopup = OkContinue.create(true);
			// OK turns notifications off and cancel turns them on; addOnce lets each handler run
			// at most once.
			resetGamePopup.ok.addOnce(new Action(() => updatePushNotificationStatus(false)));
			resetGamePopup.cancel.addOnce(new Action(() => updatePushNotificationStatus(true)));
			string message = StringsStore.Get("pushNotificationTitle");
			string message2 = StringsStore.Get("pushNotificationMessage");
			string yesStr = StringsStore.Get("yes");
			string noStr = StringsStore.Get("no");
			resetGamePopup.show(message, message2, yesStr, noStr);

		}
	}
	private void updatePushNotificationStatus(bool isTurnedOn)
	{
		// Turning off sends an empty player id; turning on sends the current player's id.
		string playerId = isTurnedOn == false ? String.Empty : app.storeManager.accountStore.retrievePlayer().playerId;
		// Status is stored as 1 for on and 0 for off, and the sync-required flag is set to 1
		// either way.
		app.storeManager.settingsStore.store("pushNotificationStatus", isTurnedOn == false ? 0 : 1);
		app.storeManager.settingsStore.store("pushNotificationSyncRequired", 1);
		PushNotificationService.registerUser(playerId, app.storeManager.pushNotificationManager.token, app.storeManager.stringsStore.getDeviceLanguage());
		app.storeManager.pushNotificationManager.setNotificationsEnabled(isTurnedOn);
	}

	private void onResetGameButtonPressed()
	{
		// Checked before any popup is built, so an offline tap only shows a message.
		if(!NetAvailabiltyService.isAvailable)
		{
			app.messagePopup.show(StringsStore.Get("resetNetNotAvailable"));
		}
		else if(resetGamePopup == null)
		{
			resetGamePopup = OkContinue.create(true);
			resetGamePopup.ok.addOnce(new Action(resetGame));
			// Cancel only hides the popup.
			resetGamePopup.cancel.addOnce(new Action(() => resetGamePopup.hidePopup()));
			string message = StringsStore.Get("resetGame");
			string message2 = StringsStore.Get("resetGameMessage");
			string yesStr = StringsStore.Get("yes");
			string noStr = StringsStore.Get("no");
			resetGamePopup.show(message, message2, yesStr, noStr);
		}
	}

	private void resetGame()
	{
		// The server wait indicator is shown before resetUser starts.
		app.showServerWaitIndicator();
		app.resetUser();
	}
}
