using UnityEngine;
using System;

/// <summary>
/// Signs in with the game's own e-mail account: log in, or create the account, which the server
/// links to the current player when there is one. A success goes to GarteNoService, ending the
/// sign-in that the screen below started; a failure is shown here, as the empty-field message is,
/// and that sign-in stays open until a success, a conflict's choice or the back button.
/// </summary>
[System.Serializable]
public class GartenologinController : ViewContainer
{
	public tk2dUITextInput email;
	public tk2dUITextInput password;
	public tk2dUIItem loginButton;
	public tk2dUIItem createAccountButton;
	public tk2dUIItem forgotPasswordButton;
	public Signal1 success;
	public Signal1 failure;
	public Signal1 stFailure;

	public override void prepare()
	{
		base.prepare();
		email = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();
		password = GameObject.Find("PasswordInput").GetComponent<tk2dUITextInput>();
		loginButton = GameObject.Find("LoginButton").GetComponent<tk2dUIItem>();
		createAccountButton = GameObject.Find("CreateAccountButton").GetComponent<tk2dUIItem>();
		forgotPasswordButton = GameObject.Find("ForgotPasswordButton").GetComponent<tk2dUIItem>();
	}
	public override void start()
	{
		base.start();
		loginButton.OnClick += loginClicked;
		createAccountButton.OnClick += createAccountClicked;
		forgotPasswordButton.OnClick += forgotPasswordClicked;
	}
	public override void stop()
	{
		loginButton.OnClick -= loginClicked;
		createAccountButton.OnClick -= createAccountClicked;
		forgotPasswordButton.OnClick -= forgotPasswordClicked;
		base.stop();
	}
	public override void handleBackButton()
	{
		app.popView();
	}
	public virtual void loginClicked()
	{
		send(false);
	}
	public virtual void createAccountClicked()
	{
		send(true);
	}
	/// <summary>
	/// The reset screen replaces this one, as its back button replaces it again.
	/// </summary>
	public virtual void forgotPasswordClicked()
	{
		app.replaceView("ResetPasswordScene");
	}

	/// <summary>
	/// An empty field shows the missing-field message, naming the e-mail when both are empty.
	/// Otherwise the buttons are unhooked until the reply, which comes on fresh signals.
	/// </summary>
	private void send(bool register)
	{
		if(email.Text.Length > 0 && password.Text.Length > 0)
		{
			stop();
			app.showServerWaitIndicator();
			success = new Signal1(typeof(object));
			failure = new Signal1(typeof(string));
			stFailure = new Signal1(typeof(object));
			success.add(new Action<object>(loginSucceeded));
			failure.add(new Action<object>(loginFailed));
			stFailure.add(new Action<object>(loginFailed));
			if(register)
				Server.createStickTennisAccount(email.Text, password.Text, success, failure, stFailure);
			else
				Server.sendStickTennisLogin(email.Text, password.Text, success, failure, stFailure);
		}
		else
			app.messagePopup.show(string.Format(StringsStore.Get("userNameMissing"), StringsStore.Get(email.Text.Length == 0 ? "emailOrUsername" : "passwordLabel")));
	}

	private void removeListeners()
	{
		if(success != null) success.remove(new Action<object>(loginSucceeded));
		if(failure != null) failure.remove(new Action<object>(loginFailed));
		if(stFailure != null) stFailure.remove(new Action<object>(loginFailed));
	}

	/// <summary>
	/// A first login, or an e-mail newly linked to the player already known, answers with the
	/// player, who is signed in here; an e-mail already the player's gets an acknowledgement. Either
	/// way the account becomes a GarteNo account and the route after sign-in is taken.
	/// </summary>
	public virtual void loginSucceeded(object result)
	{
		removeListeners();
		app.hideServerWaitIndicator();
		if(result.GetType() == typeof(STPlayer))
			app.signInCompletedSuccessfully((STPlayer)result, false);
		app.storeManager.accountStore.updatePlayerGarteNoStatus(true);
		app.storeManager.garteNoService.onLoginSuccess();
		app.storeManager.garteNoService.onPostLogin.dispatch();
		app.replaceView(app.getPostSignInView());
	}

	/// <summary>
	/// A player in place of a message means the e-mail belongs to another player: the conflict
	/// popup offers to switch to that player. Otherwise the message is shown. Either way the buttons
	/// are hooked again for another try.
	/// </summary>
	public virtual void loginFailed(object error)
	{
		removeListeners();
		app.hideServerWaitIndicator();
		start();
		if(error.GetType() == typeof(STPlayer))
			new ConflictPopup().show(app, (STPlayer)error, null, app.storeManager.garteNoService);
		else
			app.messagePopup.show(error.ToString());
	}

	public override void dispose()
	{
		base.dispose();
		removeListeners();
	}
}
