/*
 * Lets the player pick a social service to sign in with. prepare finds the four service buttons by
 * object name, hides Game Center and the anonymous button, and clears the app's login handlers;
 * start and stop attach and detach the button handlers. A click records the chosen service and
 * passes it to a SocialController that is created on first use. Its post-login signal ends the
 * flow by signing in through the app. The controller's start and stop signals point at this view's
 * own start and stop, so the controller can detach and reattach the buttons while a login runs.
 */
using System;
using UnityEngine;

[Serializable]
public class AnonymousLoginController : ViewContainer
{
    public tk2dUIItem garteNoButton;

    public tk2dUIItem facebookButton;

    public tk2dUIItem googlePlusButton;

    public tk2dUIItem gameCenterButton;

    private SocialService selectedService;

    private SocialController socialController;
    
    public override void prepare()
    {
        base.prepare();
        // GameObject.Find returns null when no active object has the name, so a missing button
        // throws on GetComponent here rather than leaving the field null.
        garteNoButton = GameObject.Find("GarteNoButton").GetComponent<tk2dUIItem>();
        facebookButton = GameObject.Find("FacebookButton").GetComponent<tk2dUIItem>();
        googlePlusButton = GameObject.Find("GooglePlusButton").GetComponent<tk2dUIItem>();
        gameCenterButton = GameObject.Find("GameCenterButton").GetComponent<tk2dUIItem>();
        gameCenterButton.gameObject.SetActive(false);
        googlePlusButton.gameObject.SetActive(true);
        GameObject.Find("AnonymousButton").SetActive(false);
        app.removeAllLoginHandlers();
    }
    
    public override void start()
    {
        base.start();
        // stop unsubscribes without these null checks, so it relies on prepare having found all
        // four buttons.
        if (garteNoButton != null)
        {
            garteNoButton.OnClick += garteNoButtonClick;
        }
        
        if (facebookButton != null)
        {
            facebookButton.OnClick += facebookButtonClick;
        }
        
        if (googlePlusButton != null)
        {
            googlePlusButton.OnClick += googlePlusButtonClick;
        }
        
        if (gameCenterButton != null)
        {
            gameCenterButton.OnClick += gameCenterButtonClick;
        }
    }
    
    public override void stop()
    {
        base.stop();
        garteNoButton.OnClick -= garteNoButtonClick;
        facebookButton.OnClick -= facebookButtonClick;
        googlePlusButton.OnClick -= googlePlusButtonClick;
        gameCenterButton.OnClick -= gameCenterButtonClick;
    }
    
    public override void handleBackButton()
    {
        // Detaching and disposing the controller first means a login that finishes later no longer
        // reaches this view.
        removeSocialControllerHandler();
        app.popView();
    }
    
    private void garteNoButtonClick()
    {
        // Clicking GarteNo while already logged in does nothing.
        if (!app.storeManager.garteNoService.isLoggedIn())
        {
            socialServiceButtonClick(app.storeManager.garteNoService);
        }
    }
    
    private void facebookButtonClick()
    {
        socialServiceButtonClick(app.storeManager.facebookService);
    }
    
    private void googlePlusButtonClick()
    {
        // Only Google Play and Game Center show the wait indicator here; postLoginhandler hides it
        // for every service.
        app.showServerWaitIndicator();
        socialServiceButtonClick(app.storeManager.googlePlayService);
    }
    
    private void gameCenterButtonClick()
    {
        app.showServerWaitIndicator();
        socialServiceButtonClick(app.storeManager.gameCenterService);
    }
    
    /// <summary>
    /// Handlers are added on every click and removed only after login or disposal; a signal keeps
    /// one copy of each, so repeated clicks before login do not stack them.
    /// </summary>
    private void socialServiceButtonClick(SocialService selectedService)
    {
        if (socialController == null)
        {
            socialController = new SocialController();
        }
        
        // Kept so that dispose, returnFromBackground and removeLoader can tell which service is
        // pending.
        this.selectedService = selectedService;
        socialController.onPostLogin.add(new Action<SocialService, object>(postLoginhandler));
        // Passing this view's start and stop lets the controller resubscribe or unsubscribe the
        // buttons during the login.
        socialController.onStart.add(new Action(start));
        socialController.onStop.add(new Action(stop));
        socialController.socialServiceButtonClick(selectedService, app);
    }
    
    private void postLoginhandler(SocialService selectedService, object obj)
    {
        if(socialController != null)
        {
            // The handlers are dropped as soon as a login reports, but the controller itself stays
            // until removeSocialControllerHandler runs.
            socialController.onPostLogin.remove(new Action<SocialService, object>(postLoginhandler));
            socialController.onStart.remove(new Action(start));
            socialController.onStop.remove(new Action(stop));
        }
        
        app.hideServerWaitIndicator();
        // A GarteNo login does not finish sign-in here. For other services, an STPlayer result is
        // passed on, and any other result signs in without a player.
        if (!(selectedService.GetType() == typeof(GarteNoService)))
        {
            // The type test is exact, so a subclass of STPlayer would take the sign-in without a
            // player.
            if (obj.GetType() == typeof(STPlayer))
            {
                STPlayer stplayer = (STPlayer) obj;
                app.signInCompletedSuccessfully(stplayer);
            }
            else
            {
                app.signInCompletedSuccessfully();
            }
        }
    }
    
    public override void dispose()
    {
        base.dispose();
        // The controller is kept when the pending service is GarteNo and released in every other
        // case.
        if (!(selectedService as object != null) || (!(selectedService as object == null) &&
             selectedService.GetType() != typeof(GarteNoService)))
        {
            removeSocialControllerHandler();
        }
    }
    
    /// <summary>
    /// Does nothing when no controller exists. Otherwise it clears the three handlers, disposes the
    /// controller and forgets the pending service.
    /// </summary>
    public void removeSocialControllerHandler()
    {
        if(socialController != null)
        {
            socialController.onPostLogin.remove(new Action<SocialService, object>(postLoginhandler));
            socialController.onStart.remove(new Action(start));
            socialController.onStop.remove(new Action(stop));
            socialController.dispose();
            socialController = null;
            selectedService = null;
        }
    }
    
    public override void returnFromBackground()
    {
        if(((app)) && app.storeManager != null)
        {
            // Only a pending Google Play login whose status is not yet its success value schedules
            // a check; other services return without action.
            if ((selectedService == app.storeManager.googlePlayService) && app.storeManager.googlePlayService.loginStatus != selectedService.loginSuccess)
            {
                // Invoke finds removeLoader by its name string and calls it after 120 seconds, so
                // renaming that method breaks this call.
                Invoke("removeLoader", 120f);
            }
        }
    }
    
    private void removeLoader()
    {
        // Checks again because the login may have succeeded or the service may have changed during
        // the wait; if it still hasn't succeeded, the current status is dispatched on the
        // service's login signal.
        if ((selectedService == app.storeManager.googlePlayService) && app.storeManager.googlePlayService.loginStatus != selectedService.loginSuccess)
        {
            selectedService.onLogin.dispatch(app.storeManager.googlePlayService.loginStatus);
        }
    }
}
