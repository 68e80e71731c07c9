/*
 * Decides which coach messages to show from one-shot flags in the settings store, player progress
 * and tournament rank. Each message becomes either an email popup or a newCoachMessageAvailable
 * notification. Most checks act only when a flag reads 1, then store 0 so they do not repeat.
 * Message ids are "Coach_message_" plus a CoachMessages value converted to double, looked up in
 * the config store. showEmailPopup maps store actions, drops login prompts for signed-in players,
 * fills placeholders and opens the popup with the current coach's name.
 */
using System;

[System.Serializable]
public class CoachMessageService
{
  public Signal0 newCoachMessageAvailable;

  private App app;

  public CoachMessageService(App app)
  {
    newCoachMessageAvailable = new Signal0();
    this.app = app;
  }

  /// <summary>
  /// Records the id only; no listener is told.
  /// </summary>
  public virtual void updateCoachMessageId(double updatedMessageId)
  {
    var app = this.app;
    app.storeManager.settingsStore.store("lastCoachMessageId", updatedMessageId);
  }

  /// <summary>
  /// Stores the id before dispatching, so listeners that read lastCoachMessageId see the new value.
  /// </summary>
  public virtual void updateCoachMessageIdAndDispatchListeners(double updatedMessageId)
  {
    var app = this.app;
    app.storeManager.settingsStore.store("lastCoachMessageId", updatedMessageId);
    newCoachMessageAvailable.dispatch();
  }
  
  public virtual void checkForTrainingCompleteMessage()
  {
    var app = this.app;
    if (app.storeManager.settingsStore.retrieve("shouldShowTrainingCompleteMessage") == 1)
    {
      var configStore = app.storeManager.configStore;
      var message_1 = string.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.EndInitialTrainingNewUser));
      var coachMessage = configStore.retrieveCoachMessageByMessageId(message_1);
      showEmailPopup(coachMessage);
      //award energy drink
      var message_2 = string.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.FreeEnergyDrink));
      var coachMessage2 = configStore.retrieveCoachMessageByMessageId(message_2);
      showEmailPopup(coachMessage2);
      // One energy drink is awarded after both popups are requested.
      app.storeManager.energyManagerService.AwardEnergyDrinks(1);
      app.storeManager.settingsStore.store("shouldShowTrainingCompleteMessage", 0);
    }
  }

  public virtual void checkForWelcomeMessage()
  {
    var app = this.app;
    if (app.storeManager.settingsStore.retrieve("shouldShowResetGameMessage") == 1)
    {
      // A reset player past Novice gets the reset message; a novice reset instead arms the
      // training-complete message for later.
      var currentTrainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel();
      if (currentTrainingLevel != (int)ProgressStore.TrainingLevel.Novice)
      {
        var coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.UserReset)));
        showEmailPopup(coachMessage);
      }
      else
        app.storeManager.settingsStore.store("shouldShowTrainingCompleteMessage", 1);
      app.storeManager.settingsStore.store("shouldShowResetGameMessage", 0);
      // Marking the welcome as shown keeps the first-run branch below from also firing later.
      app.storeManager.settingsStore.store("welcomeMessageShown", 1);
    }
    else if (app.storeManager.settingsStore.retrieve("welcomeMessageShown") == 0)
    {
      var trainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel();
      CoachMessage coachMessage = null;

      if (trainingLevel != (int)ProgressStore.TrainingLevel.Novice)
      {
        coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.WelcomeMessageExistingUser)));
        showEmailPopup(coachMessage);
      }
      else
      {
        coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.WelcomeMessageNewUser)));
        showEmailPopup(coachMessage);
        // New players get the training-complete message armed for checkForTrainingCompleteMessage.
        app.storeManager.settingsStore.store("shouldShowTrainingCompleteMessage", 1);
      }
      app.storeManager.settingsStore.store("welcomeMessageShown", 1);
    }
  }

  public virtual void checkForPromotionalVideoMessage()
  {
    var app = this.app;
    // Shows whenever the app flag is set; this method stores the shown marker but does not clear
    // processRewardVideoCoachInteraction.
    if (app.processRewardVideoCoachInteraction)
    {
      var coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.RewardedVideoAvailable)));
      showEmailPopup(coachMessage);
      app.storeManager.settingsStore.store("rewardVideoCoachInteractionShown", 1);
    }
  }

  /// <summary>
  /// Thresholds are tested from best rank down, and at most one prompt flag is used per call. Rank
  /// 5 with the rank-10 flag at 0 but the rank-20 flag at 1 uses the rank-20 flag, since 5 &lt;=
  /// 20.
  /// </summary>
  private void checkForRatingPopup(int currentUserRank)
  {
    var showRatingPrompt = false;

    // Rank 1 with its own flag at 0 falls through to the rank-10 test.
    if (currentUserRank == 1 && app.storeManager.settingsStore.retrieve("shouldShowRatingPromptForRankAchieved1") == 1)
    {
      showRatingPrompt = true;
      app.storeManager.settingsStore.store("shouldShowRatingPromptForRankAchieved1", 0);
    }
    else if (currentUserRank <= 10 && app.storeManager.settingsStore.retrieve("shouldShowRatingPromptForRankAchieved10") == 1)
    {
      showRatingPrompt = true;
      app.storeManager.settingsStore.store("shouldShowRatingPromptForRankAchieved10", 0);
    }
    else if (currentUserRank <= 20 && app.storeManager.settingsStore.retrieve("shouldShowRatingPromptForRankAchieved20") == 1)
    {
      showRatingPrompt = true;
      app.storeManager.settingsStore.store("shouldShowRatingPromptForRankAchieved20", 0);
    }

    if (showRatingPrompt)
      app.checkAndDisplayRatingPrompt();
  }

  public virtual void checkForRankChangeMessage()
  {
    var app = this.app;
    if (app.storeManager.settingsStore.retrieve("shouldCheckRankChangeMessage") == 1)
    {
      // Index 0 is read as the current standing and index 1 as the previous one.
      var activeTournaments = app.storeManager.progressStore.getPlayerCurrentTourStats();

      // With fewer than two entries the flag is not cleared, so the check runs again next time.
      if (activeTournaments != null && activeTournaments.Count > 1)
      {
        var userCurrentRank = activeTournaments[0].rank;
        var userPreviousRank = activeTournaments[1].rank;
        CoachMessage coachMessage = null;

        // A smaller rank number is better, so this branch handles improvement.
        if (userCurrentRank < userPreviousRank)
        {
          // The rating prompt is offered only when the network is available.
          if (NetAvailabiltyService.isAvailable)
            checkForRatingPopup(userCurrentRank);

          if (userCurrentRank == 1)
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.AchievedTopRank)));
            showEmailPopup(coachMessage);
          }
          else if (userCurrentRank <= 32 && userPreviousRank > 32)
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.AccessTour32)));
            showEmailPopup(coachMessage);
          }
          else if (userCurrentRank <= 45 && userPreviousRank > 45)
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.AccessTour45)));
            showEmailPopup(coachMessage);
          }
          else
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.RankingIncrease)));
            showEmailPopup(coachMessage);
          }
        }
        else if (userCurrentRank > userPreviousRank)
        {
          // Dropping past 45 is tested first: 30→50 gives LossAccessTour45, while 30→40 gives
          // LossAccessTour32.
          if (userCurrentRank > 45 && userPreviousRank <= 45)
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.LossAccessTour45)));
            showEmailPopup(coachMessage);
          }
          else if (userCurrentRank > 32 && userPreviousRank <= 32)
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.LossAccessTour32)));
            showEmailPopup(coachMessage);
          }
          else
          {
            coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", Convert.ToDouble(CoachMessages.RankingDecrease)));
            showEmailPopup(coachMessage);
          }
        }
        // Equal ranks show nothing but still clear the flag.
        app.storeManager.settingsStore.store("shouldCheckRankChangeMessage", 0);
      }
    }
  }

  public virtual void checkForLowEnergyMessage()
  {
    var app = this.app;
    if (app.storeManager.settingsStore.retrieve("shouldCheckForLowEnergyMessage") == 1)
    {
      double currentUserEnergy = app.storeManager.energyManagerService.getCurrentUserEnergy();

      // The negated test also fires when energy is NaN, not only below 50.
      if (!(currentUserEnergy >= 50))
        updateCoachMessageIdAndDispatchListeners(Convert.ToDouble(CoachMessages.EnergyDrinksAvailable));

      app.storeManager.settingsStore.store("shouldCheckForLowEnergyMessage", 0);
    }
  }

  public virtual void checkForSeasonCompleteMessage()
  {
    var app = this.app;
    if (app.storeManager.settingsStore.retrieve("shouldShowSeasonCompleteMessage") == 1)
    {
      var configStore = app.storeManager.configStore;
      // Concatenation builds the same id form that string.Format gives in the other checks.
      var message = "Coach_message_" + Convert.ToDouble(CoachMessages.NewSeasonMessage);
      var coachMessage = configStore.retrieveCoachMessageByMessageId(message);
      showEmailPopup(coachMessage);
      app.storeManager.settingsStore.store("shouldShowSeasonCompleteMessage", 0);
    }
  }

  public virtual void checkForDailyChallengeMessage()
  {
    var app = this.app;
    // Novice players are skipped; the flag stays armed until a daily event is active.
    if (app.storeManager.progressStore.getCurrentTrainingLevel() != ProgressStore.TrainingLevel.Novice)
    {
      var dailyChallenge = app.storeManager.dailyService.getActiveDailyEvent();

      if (dailyChallenge != null && app.storeManager.settingsStore.retrieve("shouldShowDailyChallengeMessage") == 1)
      {
        updateCoachMessageIdAndDispatchListeners(Convert.ToDouble(CoachMessages.DailyChallengeAvailable));
        app.storeManager.settingsStore.store("shouldShowDailyChallengeMessage", 0);
      }
    }
  }

  public virtual void showEmailPopup(CoachMessage coachMessage)
  {
    var sendEmail = true;
    var playerAccount = app.storeManager.accountStore.playerAccount;

    // A null message, for any reason, shows nothing.
    if (coachMessage != null)
    {
      var action = coachMessage.action;
      // An empty action is passed to the popup as null.
      if (String.IsNullOrEmpty(action))
        action = null;
      if (action != null)
        if (action.Equals("STORE"))
        {
          // Only these three ids get a specific store; any other STORE message keeps "STORE".
          if (coachMessage.id.Equals("EnergyDrinksAvailable"))
            action = "ENERGY_STORE";
          else if (coachMessage.id.Equals("RacquetRacquetUpsell"))
            action = "RACQUET_STORE";
          else if (coachMessage.id.Equals("RacquetShoesUpsell"))
            action = "SHOE_STORE";
        }
        else if (action.Equals("LOGIN"))
          if (!app.storeManager.accountStore.retrievePlayer().isAnonymous)
            return;
      
      var messageContent = StringsStore.Get(coachMessage.id);

      if (coachMessage.id.Equals("RankingIncrease") || coachMessage.id.Equals("RankingDecrease"))
      {
        var activeTournaments = app.storeManager.progressStore.getPlayerCurrentTourStats();
        // These ids read rank at index 0, so the tour stats list must be non-empty here.
        var userCurrentRank = activeTournaments[0].rank;
        messageContent = messageContent.Replace("%%NUM%%", userCurrentRank.ToString());
      }
      else if (coachMessage.id.Equals("DailyChallengeAvailable"))
      {
        var dailyChallenge = app.storeManager.dailyService.getActiveDailyEvent();
        if (dailyChallenge != null)
          messageContent = messageContent.Replace("[PLAYER NAME]", dailyChallenge.opponent.fullName);
        else
          sendEmail = false;
      }

      var playerName = playerAccount.displayName;

      // The display name is replaced by "first last" whenever lastName is non-null, even if
      // firstName is null.
      if (playerAccount.lastName != null)
        playerName = string.Format("{0} {1}", playerAccount.firstName, playerAccount.lastName);

      var coach = app.storeManager.coachService.getCurrentCoach();

      if (sendEmail)
      {
        EmailMessagePopup.create(coach.name, playerName, messageContent, action);
      }
    }
  }
}
