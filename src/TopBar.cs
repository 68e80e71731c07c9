/*
 * Header bar showing the player's name together with either tour rank, points and trophy count or,
 * at training level 0, training progress; it also flags or pops up a pending coach message. Start
 * caches the app and player and subscribes checkForAvailableEmail to the coach message service's
 * new-message signal. It fills the texts and adds the button listeners only when isTopBarEnabled
 * is set. The pending message is the id stored under lastCoachMessageId, and showing it resets
 * that id to 0. The name button signs the player out, at once for an anonymous player and after a
 * confirmation popup for others.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TopBar : MonoBehaviour
{
    
    public CCText playerInfo;

    public CCText points;

    public CCText trophyCount;

    public CCText trainingLevel;

    public GameObject trophyIcon;

    public tk2dUIItem mailButton;

    public GameObject mailCount;

    public tk2dUIItem playerNameButton;

    /// <summary>
    /// Must be set before Start runs; when false the panel is hidden and no texts or listeners are
    /// set up, but mail checking still runs.
    /// </summary>
    public bool isTopBarEnabled = true;

    public GameObject panel;

    private App app;

    private OkContinue confirmationPopup;

    private PlayerAccount player;

    private bool isEmailAvailable;

    private CoachMessage coachMessage;
    
    public virtual void Start()
    {
        app = App.Instance();
        player = app.storeManager.accountStore.playerAccount;
        // Subscribed whatever isTopBarEnabled is, and removed in OnDestroy.
        app.storeManager.coachMessageService.newCoachMessageAvailable.add(new Action(checkForAvailableEmail));
        if (isTopBarEnabled)
        {
            int currentTrainingLevel = (int) app.storeManager.progressStore.getCurrentTrainingLevel();
            string playerText = null;
            // Training level 0 (Novice, tours still locked) shows training progress out of 7; any
            // other level shows tour rank, points and trophies.
            if (currentTrainingLevel != 0)
            {
                // These defaults, rank 64 and 0 points, stay when the tour stats list is null.
                int playerRank = 64;
                int playerPoints = 0;
                var resultList = app.storeManager.progressStore.getPlayerCurrentTourStats();
                if (resultList as object != null)
                {
                    // Only the first entry's rank and cumulative points are shown.
                    playerRank = resultList[0].rank;
                    playerPoints = resultList[0].cumlativePoints;
                }
                
                points.gameObject.SetActive(true);
                points.Text = String.Format("{0}: {1}", StringsStore.Get("POINTS"), playerPoints);
                trophyCount.gameObject.SetActive(true);
                trophyCount.Text = String.Format("{0}x", app.storeManager.settingsStore.retrieve("tourTrophiesCount"));
                trophyIcon.gameObject.SetActive(true);
                // Only a null lastName selects the display name; an empty lastName still takes the
                // first-and-last form, e.g. "First Last (12)".
                if (player.lastName != null)
                {
                    playerText = String.Format("{0} {1} ({2})", player.firstName, player.lastName, playerRank);
                }
                else
                {
                    playerText = String.Format("{0} ({1})", player.displayName, playerRank);
                }
            }
            else
            {
                trainingLevel.gameObject.SetActive(true);
                // Gives e.g. "<LEVEL text>: 3/7" using the count from getUserTrainingLevel.
                trainingLevel.Text = String.Format("{0}: {1}/7", StringsStore.Get("LEVEL"), getUserTrainingLevel());
                if (player.lastName != null)
                {
                    playerText = String.Format("{0} {1}", player.firstName, player.lastName);
                }
                else
                {
                    playerText = String.Format("{0}", player.displayName);
                }
            }
            
            playerInfo.Text = playerText;
            addButtonListeners();
        }
        
        panel.SetActive(isTopBarEnabled);
        // Runs even when the bar is disabled, so a forced coach message still pops up; mailCount
        // is switched on only in checkForAvailableEmail.
        checkForAvailableEmail();
    }
    
    private void addButtonListeners()
    {
        mailButton.OnClick += onMailButtonClicked;
        playerNameButton.OnClick += onPlayerNameButtonPressed;
    }
    
    private void removeButtonListeners()
    {
        mailButton.OnClick -= onMailButtonClicked;
        playerNameButton.OnClick -= onPlayerNameButtonPressed;
    }
    
    public virtual void checkForAvailableEmail()
    {
        double messageId = app.storeManager.settingsStore.retrieve("lastCoachMessageId");
        // Ids are stored as doubles, and 0 or less means nothing pending; id 5 is looked up as
        // Coach_message_5.
        isEmailAvailable = messageId > 0;
        if (isEmailAvailable)
        {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", messageId));
            // When no config message matches the id, nothing is shown and isEmailAvailable stays
            // true.
            if (coachMessage as object != null)
            {
                // A forced message opens at once and is used up; any other message only shows
                // mailCount and waits for the mail button.
                if (coachMessage.forced)
                {
                    app.storeManager.coachMessageService.showEmailPopup(coachMessage);
                    app.storeManager.settingsStore.store("lastCoachMessageId", (double) 0);
                    isEmailAvailable = false;
                }
                else
                {
                    mailCount.SetActive(true);
                }
            }
        }
    }
    
    private void onMailButtonClicked()
    {
        if (isEmailAvailable)
        {
            if (coachMessage as object != null)
            {
                mailCount.SetActive(false);
                app.storeManager.coachMessageService.showEmailPopup(coachMessage);
                app.storeManager.settingsStore.store("lastCoachMessageId", (double) 0);
                isEmailAvailable = false;
            }
        }
    }
    
    private void onPlayerNameButtonPressed()
    {
        // The listeners come off before acting and go back on when the network check fails or the
        // popup closes; a direct sign-out doesn't restore them.
        removeButtonListeners();
        if (!(true == NetAvailabiltyService.isAvailable))
        {
            app.messagePopup.show(StringsStore.Get("logoutError1"));
            app.netAvailabiltyService.checkIsNetworkReachable();
            addButtonListeners();
        }
        else
        {
            if (app.storeManager.accountStore.retrievePlayer().isAnonymous)
            {
                app.signOut();
            }
            else
            {
                showLogoutConfirmationPopup();
            }
        }
    }
    
    private void showLogoutConfirmationPopup()
    {
        // The popup is created and wired once, then reused on later presses.
        if (confirmationPopup == null)
        {
            confirmationPopup = OkContinue.create();
            confirmationPopup.ok.add(new Action(okButtonClicked));
            confirmationPopup.cancel.add(new Action(cancelButtonClicked));
            // Touching the background counts as a cancel.
            confirmationPopup.backgroundTouched.add(new Action(cancelButtonClicked));
        }
        
        string title = StringsStore.Get("logoutTitle");
        string message = StringsStore.Get("logoutMessage");
        string ok = StringsStore.Get("yes");
        string cancel = StringsStore.Get("no");
        confirmationPopup.show(title, message, ok, cancel);
    }
    
    private void okButtonClicked()
    {
        addButtonListeners();
        app.signOut();
    }
    
    private void cancelButtonClicked()
    {
        addButtonListeners();
    }
    
    private int getUserTrainingLevel()
    {
        // The cast throws if the stored player is not an STPlayer.
        bool isFemale = ((STPlayer) app.storeManager.accountStore.retrievePlayer()).avatar.female;
        var trainingMatchList = app.storeManager.playersStore.retrievePartialMatch("practice", (!isFemale) ? "youMale" : "youFemale");
        int tmpLevel = 1;
        BestResultPractice retrievePracticePointsObject = null;
        // Counts practice matches in list order, starting at 1 and adding one for each completed
        // match. The first match with no record or an incomplete record stops the count: with two
        // complete matches and an incomplete third, the result is 3. An intermediate timing match
        // sets the level to 7 before its own completion check, so if it is complete the count
        // becomes 8.
        for (int i = 0; i < trainingMatchList.Count; i++)
        {
            if (GameModes.isIntermediate(trainingMatchList[i].id) && GameModes.isTiming(trainingMatchList[i].id))
            {
                tmpLevel = 7;
            }
            
            retrievePracticePointsObject = app.storeManager.progressStore.retrievePractice(trainingMatchList[i].id);
            if (retrievePracticePointsObject as object == null || (!(retrievePracticePointsObject as object == null) && retrievePracticePointsObject.complete == false))
            {
                break;
            }
            
            tmpLevel++;
        }
        
        return tmpLevel;
    }
    
    public virtual void OnDestroy()
    {
        // app is used without a check, so this relies on Start having set it.
        if (!(app.storeManager as object == null) && !(app.storeManager.coachMessageService as object == null))
        {
            app.storeManager.coachMessageService.newCoachMessageAvailable.remove(new Action(checkForAvailableEmail));
        }
    }
}
