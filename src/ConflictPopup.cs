/*
 * Shows a two-button popup when signing in conflicts with another player's account, and acts on
 * the choice. show stores the context, subscribes both buttons and fills the player-name
 * placeholders. OK signs in as the other player and waits for the logout status; Cancel logs out
 * of the social service and fires the cancel signal. Both paths unsubscribe the buttons, fire
 * dismissed and null the references, so each instance handles one conflict.
 */
using UnityEngine;
using System;

[Serializable]
public class ConflictPopup
{
  	public OkContinue conflictPopup;
	public App app;
	public STPlayer otherPlayer;
	public Signal0 cancelFunction;
	public SocialService selectedSocialService;
	
	public virtual Signal0 dismissed { get { return _dismissed; }}
	/// <summary>
	/// Dispatched once a choice has been handled, after either button.
	/// </summary>
	internal readonly Signal0 _dismissed;
	
#region lifecycle	
	public ConflictPopup()
	{
		_dismissed = new Signal0();
		// conflictPopup has no initializer, so the constructor always creates the popup here.
		if (conflictPopup == null)
			conflictPopup = OkContinue.create(true, true);
	}
	
    public virtual void show(App app, STPlayer otherPlayer, Signal0 cancelFunction, SocialService selectedSocialService)
    {
        // removeHandlers takes these off before either outcome runs.
        conflictPopup.ok.add(okButtonClicked);
        conflictPopup.cancel.add(cancelButtonClicked);
        this.app = app;
        this.otherPlayer = otherPlayer;
        this.cancelFunction = cancelFunction;
        this.selectedSocialService = selectedSocialService;
        
		string message = string.Empty;
		// The message text depends on whether the current player is anonymous.
		if (app.storeManager.accountStore.retrievePlayer().isAnonymous)
			message = StringsStore.Get("loginConflict");
		else
			message = StringsStore.Get("loginConflictAnonymous");
        
		// #player1 becomes the current player's name and #player2 the other player's name.
		string messageFormatted = message.Replace("#player1", app.storeManager.accountStore.retrievePlayer().displayName);
		 messageFormatted = messageFormatted.Replace("#player2", otherPlayer.displayName);
        
		string heading = StringsStore.Get("signinConflictMessage");
        conflictPopup.show(heading, messageFormatted);
	}
#endregion
	
#region event handlers
    private void okButtonClicked()
    {
        removeHandlers();
        // Subscribed before the sign-in call so a status reported during it is still seen; the
        // handler removes itself.
        app.onlogoutStatusUpdate.add(onLogoutStatusUpdated);
        app.signInAsAnotherPlayer(otherPlayer);
    }

    private void onLogoutStatusUpdated(bool b)
    {
        app.onlogoutStatusUpdate.remove(onLogoutStatusUpdated);
        // The player id is saved only on success, but dismissed and dispose run either way.
        if (b)
        {
            selectedSocialService.savePlayerId();
            // Only the GarteNoService gets the extra post-login dispatch, and the check is on the
            // exact runtime type.
            if (selectedSocialService.GetType().Equals(typeof(GarteNoService)))
                app.storeManager.garteNoService.onPostLogin.dispatch();
        }
        dismissed.dispatch();
		// After dispose, conflictPopup is null, so show must not be called again on this instance.
		dispose();
    }

    private void cancelButtonClicked()
    {
        removeHandlers();
        // These are null-checked because show may be given null for either one.
        if (selectedSocialService != null)
            selectedSocialService.logout();
        if (cancelFunction != null)
            cancelFunction.dispatch();

        dismissed.dispatch();
		dispose();
    }
	
	private void removeHandlers()
	{
		conflictPopup.ok.remove(okButtonClicked);
        conflictPopup.cancel.remove(cancelButtonClicked);
	}
    
	private void dispose()
	{
		conflictPopup = null;
		app = null;
		otherPlayer = null;
	} 
	
#endregion

}
