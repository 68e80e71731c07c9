/*
 * Lets a player request a password reset by email or username, then shows a confirmation before
 * returning to the sign-in view. prepare finds the input and button by scene object name and sets
 * the placeholder text; start hooks the button. A click unhooks the button, creates fresh result
 * signals and passes them to Server.resetPassword. Success and both failure signals end in
 * emailSent, which shows one confirmation whose OK button leaves the view.
 */
using UnityEngine;
using System;
[System.Serializable]
public class ResetPasswordSceneController : ViewContainer
{
	public tk2dUITextInput username;
	public tk2dUIItem resetPassword;
	public ResetPasswordConfirmation confirmatonMessage;
	public Signal1 success;
	public Signal1 failure;
	public Signal1 stFailure;

	public override void prepare()
	{
		base.prepare();
		username = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();
		resetPassword = GameObject.Find("ResetPasswordButton").GetComponent<tk2dUIItem>();
		username.emptyDisplayText = StringsStore.Get("emailOrUsername");
		username.emptyDisplayLabel.text = username.emptyDisplayText;
	}
	public override void start()
	{
		base.start();
		resetPassword.OnClick += resetPasswordClicked;
	}
	public override void stop()
	{
		resetPassword.OnClick -= resetPasswordClicked;
		base.stop();
	}
	public override void handleBackButton()
	{
		app.replaceView("Gartenologin");
	}
	public virtual void resetPasswordClicked()
	{
		// Unhooking first means further taps send no more requests; the button is not hooked again
		// here.
		stop();
		success = new Signal1(typeof(bool));
		failure = new Signal1(typeof(string));
		stFailure = new Signal1(typeof(string));
		// Both failure signals share emailSentError, which reports the result as an unsent email.
		success.add(new Action<bool>(emailSent));
		failure.add(new Action<string>(emailSentError));
		stFailure.add(new Action<string>(emailSentError));
		Server.resetPassword(username.Text,success,failure,stFailure);
	}

	private void removeListeners()
	{
		// A newly built delegate still removes the one added in resetPasswordClicked, because
		// delegate equality compares target and method.
		if(success != null) success.remove(new Action<bool>(emailSent));
		if(failure != null) failure.remove(new Action<string>(emailSentError));
		if(stFailure != null) stFailure.remove(new Action<string>(emailSentError));
	}

	public virtual void backToGarteNoSignIn() {
		app.replaceView("Gartenologin");
	}

	/// <summary>
	/// Only one confirmation is ever created, so a late second callback adds nothing. OK on it
	/// returns to the sign-in, which this view replaced.
	/// </summary>
	public virtual void emailSent(bool sent) {
		if( confirmatonMessage == null)   {
			confirmatonMessage =  ResetPasswordConfirmation.create();
			// A false result, whether from a failure signal or from success reporting false,
			// replaces the default text with the try-again message.
			if (!sent)
				confirmatonMessage.message.Text = StringsStore.Get("tryAgainError");			
			FadeTransition fader = confirmatonMessage.gameObject.AddComponent<FadeTransition>();
			// Fades the confirmation in from 0 to 1 over 0.15 seconds.
			StartCoroutine(fader.transit(0,1,0.15f,false));
			confirmatonMessage.okButton.OnClick += backToGarteNoSignIn;
			// Only the local z changes, to -5; x and y stay as created.
			int z = -5;
			Vector3 tempPos2 = confirmatonMessage.transform.localPosition;
			tempPos2.z = z;
			confirmatonMessage.transform.localPosition = tempPos2;
		}
		// Runs on every callback, including the first, so the signals drop these handlers after
		// the first answer.
		removeListeners();
	}

	public virtual void emailSentError(string error)
	{
		emailSent(false);
	}
	public override void dispose()
	{
		base.dispose();
		if(success != null) success = null;
		if(failure != null) failure = null;
		if(stFailure != null) stFailure = null;
	}
}
