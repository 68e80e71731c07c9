/*
 * Drives the logout button in a header. prepare shows the player's name and an icon for the
 * network state and subscribes to availability changes; start and stop attach or detach the click
 * handler. A click detaches the handler first, then reports being offline, signs an anonymous
 * player out directly, or asks a registered player to confirm. The offline path and both popup
 * answers call start again.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class LogoutHandler : MonoBehaviour
{
    private OkContinue confirmationPopup;
    public tk2dUIItem logoutButton;
    public TextMesh playerName;
    public tk2dSprite logoutButtonIcon;
    private PlayerAccount playerAccount;
    private App app;
    
    public virtual void prepare(App app, PlayerAccount playerAccount)
    {
        this.app = app;
        this.playerAccount = playerAccount;

        playerName.text = playerAccount.getPlayerName().ToUpper();
        updateIcon(NetAvailabiltyService.isAvailable);

        // The subscription is added after the fields are set, because updateIcon(bool) reads
        // playerAccount.
        NetAvailabiltyService.netAvailable.add(new Action<bool>(updateIcon));
    }

    public virtual void start()
    {
        logoutButton.OnClick += new Action(logout);
    }

    public virtual void stop()
    {
        logoutButton.OnClick -= new Action(logout);
    }

    public virtual void logout()
    {
        LogoutHandler logoutHandlerInstance = this;
        // Detaching first stops repeated taps from acting again while this one is handled.
        stop();

        if(!NetAvailabiltyService.isAvailable) {
            updateIcon(false);

            app.messagePopup.show(StringsStore.Get("logoutError1"));
            // Asks the service to check reachability again.
            app.netAvailabiltyService.checkIsNetworkReachable();
            start();
        } else if (playerAccount.isAnonymous) {
            app.signOut();
        } else {
            logoutHandlerInstance.showLogoutConfirmationPopup();
        }
    }

    private void showLogoutConfirmationPopup()
    {
        // The popup is created once and reused; its listeners are added only at creation, so they
        // are not duplicated.
        if ((confirmationPopup == null)) {
            confirmationPopup = OkContinue.create();
            confirmationPopup.ok.add(okButtonClicked);
            confirmationPopup.cancel.add(cancelButtonClicked);
            // Touching the background counts as cancelling.
            confirmationPopup.backgroundTouched.add(cancelButtonClicked);
        }

        string title = StringsStore.Get("logoutTitle");
        string message = StringsStore.Get("logoutMessage");
        string confirmButtonTitle = StringsStore.Get("yes");
        string cancelButtonTitle = StringsStore.Get("no");

        confirmationPopup.show(title, message, confirmButtonTitle, cancelButtonTitle);
    }

    private void okButtonClicked()
    {
        start();
        app.signOut();
    }

    private void cancelButtonClicked()
    {
        start();
    }

    public virtual void updateIcon(bool netAvailble)
    {
        updateIcon(netAvailble, playerAccount.isAnonymous);
    }

    public virtual void updateIcon(bool netAvailable, bool anonymous)
    {
        // Being offline overrides the login/logout choice.
        if(netAvailable) {
            if (anonymous)
                this.logoutButtonIcon.SetSprite("50_login");
            else
                logoutButtonIcon.SetSprite("50_logout");
        } else {
            logoutButtonIcon.SetSprite("50_offline");
        }
    }

    public virtual void OnDestroy()
    {
        // app is set only by prepare, so the unsubscription happens only if prepare ran.
        if (app) {
            NetAvailabiltyService.netAvailable.remove(new Action<bool>(updateIcon));
            app = null;
        }
    }
}
