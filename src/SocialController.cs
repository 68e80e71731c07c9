using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a sign-in through a social service for a screen, as LoginSelection does for the login
/// screen: onStop while it runs (the screen disables its buttons), onStart when it ends without a
/// sign-in, and onPostLogin(service, result) once the service was added to the account. result is
/// what the service reports (an STPlayer, or true), never null.
/// </summary>
[Serializable]
public class SocialController
{
	[NonSerialized] private static MonoBehaviour _host;

	private App app;
	private SocialService socialService;
	private Coroutine pendingLoginCheck;

	public Signal2 onPostLogin = new Signal2(typeof(SocialService), typeof(object));
	public Signal0 onStart = new Signal0();
	public Signal0 onStop = new Signal0();

	/// <summary>
	/// A hidden, persistent object runs the delayed login check, since this is no MonoBehaviour.
	/// </summary>
	private static MonoBehaviour host
	{
		get
		{
			if (_host == null)
			{
				_host = new GameObject("SocialController").AddComponent<CoroutineHost>();
				UnityEngine.Object.DontDestroyOnLoad(_host);
			}
			return _host;
		}
	}

	public SocialController()
	{
	}

	public virtual void socialServiceButtonClick(SocialService service, App app)
	{
		this.app = app;
		removeServiceHandlers();
		socialService = service;
		onStop.dispatch();
		app.showServerWaitIndicator();
		// The studio account signs in on its own screen; a conflict resolved there ends with its
		// onPostLogin.
		if (socialService is GarteNoService) ((GarteNoService)socialService).onPostLogin.add(garteNoPostLogin);
		socialService.onLogin.add(onServiceLoginComplete);
		socialService.login();
	}

	private void onServiceLoginComplete(int result)
	{
		socialService.onLogin.remove(onServiceLoginComplete);
		if (result == socialService.loginSuccess)
		{
			socialService.onAuthError.add(onAuthError);
			socialService.onAuthConflict.add(onAuthConflict);
			socialService.onServiceAdded.add(onServiceAdded);
			socialService.authenticate();
		}
		else if (result == socialService.loginError)
		{
			app.hideServerWaitIndicator();
			app.messagePopup.show(StringsStore.Get("loginFailedError"));
			onStart.dispatch();
		}
		else if (result == socialService.loginCancelled)
		{
			app.hideServerWaitIndicator();
			onStart.dispatch();
		}
	}

	private void onAuthError(string error)
	{
		removeServiceHandlers();
		app.hideServerWaitIndicator();
		app.messagePopup.show(error);
		onStart.dispatch();
	}

	/// <summary>
	/// The service belongs to another account: the player chooses between the accounts, and a
	/// cancel starts the screen again.
	/// </summary>
	private void onAuthConflict(STPlayer otherPlayer)
	{
		SocialService service = socialService;
		removeServiceHandlers();
		app.hideServerWaitIndicator();
		new ConflictPopup().show(app, otherPlayer, onStart, service);
	}

	private void onServiceAdded(object obj)
	{
		SocialService service = socialService;
		removeServiceHandlers();
		onPostLogin.dispatch(service, obj);
	}

	private void garteNoPostLogin()
	{
		SocialService service = socialService;
		removeServiceHandlers();
		onPostLogin.dispatch(service, true);
	}

	private void removeServiceHandlers()
	{
		if (socialService == null) return;
		if (socialService is GarteNoService) ((GarteNoService)socialService).onPostLogin.remove(garteNoPostLogin);
		socialService.onLogin.remove(onServiceLoginComplete);
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);
		socialService = null;
	}

	/// <summary>
	/// A Google Play sign-in still pending when the app comes back is given 120 seconds; its status
	/// is then reported as the login result, so the screen does not wait for ever.
	/// </summary>
	public virtual void returnFromBackground()
	{
		if (app && app.storeManager != null && socialService != null && socialService == app.storeManager.googlePlayService && app.storeManager.googlePlayService.loginStatus != socialService.loginSuccess)
		{
			if (pendingLoginCheck != null) host.StopCoroutine(pendingLoginCheck);
			pendingLoginCheck = host.StartCoroutine(checkPendingLogin());
		}
	}

	private IEnumerator checkPendingLogin()
	{
		yield return new WaitForSeconds(120f);
		pendingLoginCheck = null;
		if (socialService != null && socialService == app.storeManager.googlePlayService && app.storeManager.googlePlayService.loginStatus != socialService.loginSuccess)
			socialService.onLogin.dispatch(app.storeManager.googlePlayService.loginStatus);
	}

	public virtual void dispose()
	{
		if (pendingLoginCheck != null) host.StopCoroutine(pendingLoginCheck);
		pendingLoginCheck = null;
		removeServiceHandlers();
		app = null;
	}
}
