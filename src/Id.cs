using System;

/// <summary>
/// Custom constants functionality useful to the app.
/// </summary>
[Serializable]
public
class Id
{
    /// <summary>
    /// Identifier for the settings version..
    /// </summary>
    [NonSerialized]
    public const string settingsVersion = "version";

    /// <summary>
    /// Identifier for the device id.
    /// </summary>
    [NonSerialized]
    public const string deviceId = "deviceId";

    /// <summary>
    /// Identifier for the application language.
    /// </summary>
    [NonSerialized]
    public const string appLanguageIndex = "appLanguageIndex";

    /// <summary>
    /// Identifier for the sound volume.
    /// </summary>
    [NonSerialized]
    public const string soundVolume = "soundVolume";

    /// <summary>
    /// Identifier for the sound toggle.
    /// </summary>
    [NonSerialized]
    public const string soundToggle = "soundToggle";

    /// <summary>
    /// Identifier for the tutorial status.
    /// </summary>
    [NonSerialized]
    public const string tutorialCompleted = "tutorialCompleted";

    /// <summary>
    /// Identifier for the name updation.
    /// </summary>
    [NonSerialized]
    public const string nameUpdationCompleted = "nameUpdationCompleted";

    /// <summary>
    /// Identifier for the character customization.
    /// </summary>
    [NonSerialized]
    public const string customizationCompleted = "customizationCompleted";

    /// <summary>
    /// Identifier for the number of times app is opened.
    /// </summary>
    [NonSerialized]
    public const string timesOpened = "timesOpened";

    /// <summary>
    /// Identifier for the first match status.
    /// </summary>
    [NonSerialized]
    public const string firstMatchPlayed = "firstMatchPlayed";

    /// <summary>
    /// Identifier for the install date.
    /// </summary>
    [NonSerialized]
    public const string installDate = "installDate";

    /// <summary>
    /// Identifier for the 2012 slam trophy case.
    /// </summary>
    [NonSerialized]
    public const string show2012Slams = "show2012Slams";
    
    /// <summary>
    /// Identifier for the last played exhibition event.
    /// </summary>
    [NonSerialized]
    public const string lastPlayedExhibitionEvent = "exhibitionEvent";

    /// <summary>
    /// Identifier for the players downloaded status
    /// </summary>
    [NonSerialized]
    public const string playersDownloaded = "playersDownloaded";

    /// <summary>
    /// Identifier for the config downloaded status
    /// </summary>
    [NonSerialized]
    public const string configDownloaded = "configDownloaded";

    /// <summary>
    /// Identifier for the language downloaded status
    /// </summary>
    [NonSerialized]
    public const string languageDownloaded = "languageDownloaded";

    /// <summary>
    /// Identifier for the promos downloaded status
    /// </summary>
    [NonSerialized]
    public const string promosDownloaded = "promosDownloaded";

    /// <summary>
    /// Identifier for the men tours downloaded status
    /// </summary>
    [NonSerialized]
    public const string menToursDownloaded = "menToursDownloaded";

    /// <summary>
    /// Identifier for the women tours downloaded status
    /// </summary>
    [NonSerialized]
    public const string womenToursDownloaded = "womenToursDownloaded";

    /// <summary>
    /// Identifier for the exhibition downloaded status
    /// </summary>
    [NonSerialized]
    public const string exhibitionMatchesDownloaded = "exhibitionMatchesDownloaded";

    /// <summary>
    /// Identifier for the friends list downloaded status
    /// </summary>
    [NonSerialized]
    public const string friendsListDownloaded = "friendsListDownloaded";

    /// <summary>
    /// Identifier for the tour events fetch time stamp
    /// </summary>
    [NonSerialized]
    public const string tourEventsFetchTimeStamp = "tourEventsFetchTimeStamp";

    /// <summary>
    /// Identifier for the daily events fetch time stamp
    /// </summary>
    [NonSerialized]
    public const string dailyEventsFetchTimeStamp = "dailyEventsFetchTimeStamp";

    /// <summary>
    /// Identifier for the Live Event start time stamp
    /// </summary>
    [NonSerialized]
    public const string nextDailyStartTime = "nextDailyStartTime";

    /// <summary>
    /// Identifier for the live events fetch time stamp
    /// </summary>
    [NonSerialized]
    public const string liveEventsFetchTimeStamp = "liveEventsFetchTimeStamp";

    /// <summary>
    /// Identifier for the live event results fetch time stamp
    /// </summary>
    [NonSerialized]
    public const string liveEventResultsFetchTimeStamp = "liveEventResultsFetchTimeStamp";

    /// <summary>
    /// Identifier for the trophies fetch time stamp
    /// </summary>
    [NonSerialized]
    public const string trophiesFetchTimeStamp = "trophiesFetchTimeStamp";


    /// <summary>
    /// Identifier for the tour trophies count
    /// </summary>
    [NonSerialized]
    public const string tourTrophiesCount = "tourTrophiesCount";

    /// <summary>
    /// Identifier for the live trophies count
    /// </summary>
    [NonSerialized]
    public const string liveTrophiesCount = "livetrophiesCount";

    /// <summary>
    /// Identifier for the live matches won count
    /// </summary>
    [NonSerialized]
    public const string liveMatchesWonCount = "liveMatchesWonCount";

    /// <summary>
    /// Identifier for the past events scene page number
    /// </summary>
    [NonSerialized]
    public const string pastEventsScenePageNumber = "pastEventsScenePageNumber";

    /// <summary>
    /// Identifier for the replaying past event id in past events scene
    /// </summary>
    [NonSerialized]
    public const string eventIdReplayed = "eventIdReplayed";

    /// <summary>
    /// Identifier for the tour ranks fetch time stamp
    /// </summary>
    [NonSerialized]
    public const string tourRanksFetchTimeStamp = "tourRanksFetchTimeStamp";

    /// <summary>
    /// Identifier for the tour points updated status
    /// </summary>
    [NonSerialized]
    public const string tourPointsUpdated = "tourPointsUpdated";

    /// <summary>
    /// Identifier for the rating complete status
    /// </summary>
    [NonSerialized]
    public const string ratingComplete = "ratingComplete";

    /// <summary>
    /// Identifier for the last shown rating timestamp.
    /// </summary>
    [NonSerialized]
    public const string requestRatingIn = "requestRatingIn";
 
    /// <summary>
    /// Identifier for the number of times rating shown already.
    /// </summary>
    [NonSerialized]
    public const string timesRatingShown = "timesRatingShown";

    /// <summary>
    /// Identifier for the ratings downloaded status
    /// </summary>
    [NonSerialized]
    public const string ratingsDownloaded = "ratingsDownloaded";

    /// <summary>
    /// Identifier for the unpurchased rating shown status
    /// </summary>
    [NonSerialized]
    public const string unpurchasedRatingShown = "unpurchasedRatingShown";

    /// <summary>
    /// Identifier for the facebook login shown status
    /// </summary>
    [NonSerialized]
    public const string facebookLoginShown = "facebookLoginShown";
    
    /// <summary>
    /// Identifier for quick tutorial shown status
    /// </summary>
    [NonSerialized]
    public const string quickTutorialShown = "quickTutorialShown";

    /// <summary>
    /// Identifier for draw transition shown
    /// </summary>
    [NonSerialized]
    public const string drawTransitionShown = "drawTransitionShown";

    /// <summary>
    /// Identifier for the event result message shown
    /// </summary>
    [NonSerialized]
    public const string eventResultMessageShown = "eventResultMessageShown";

    /// <summary>
    /// Identifier for the number of matches played.
    /// </summary>
    [NonSerialized]
    public const string matchesPlayed = "matchesPlayed";

    /// <summary>
    /// Identifier for the number of matches won.
    /// </summary>
    [NonSerialized]
    public const string matchesWon = "matchesWon";

    /// <summary>
    /// Identifier for the number of matches lost.
    /// </summary>
    [NonSerialized]
    public const string matchesLost = "matchesLost";

    /// <summary>
    /// Identifier for the MainMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string mainMenuPosition = "mainMenuPosition";

    /// <summary>
    /// Identifier for the WorldDomMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string worldDomMenuPosition = "worldDomMenuPosition";

    /// <summary>
    /// Identifier for the PracticeMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string practiceMenuPosition = "PracticeMenuPosition";

    /// <summary>
    /// Identifier for the Clubhouse position cached. 
    /// </summary>
    [NonSerialized]
    public const string clubMenuPosition = "clubMenuPosition";

    /// <summary>
    /// Identifier for the StoreMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string storeMenuPosition = "storeMenuPosition";

    /// <summary>
    /// Identifier for the LiveMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string liveMenuPosition = "liveMenuPosiiton";

    /// <summary>
    /// Identifier for the ShoesMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string shoesMenuPosition = "shoesMenuPosition";

    /// <summary>
    /// Identifier for the RacquetMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string racquetMenuPosition = "racquetMenuPosition";

    /// <summary>
    /// Identifier for the ClothesMenu position cached. 
    /// </summary>
    [NonSerialized]
    public const string clothesMenuPosition = "clothesMenuPosition";

    /// <summary>
    /// Identifier for the daily challenge new trophy count
    /// </summary>
    [NonSerialized]
    public const string dailyNewTrophyCount = "dailyNewTrophyCount";

    /// <summary>
    /// Identifier for the daily challenge new trophy best
    /// </summary>
    [NonSerialized]
    public const string dailyNewTrophyBest = "dailyNewTrophyBest";

    /// <summary>
    /// Identifier for the friend challenges last sync
    /// </summary>
    [NonSerialized]
    public const string friendChallengesLastSync = "friendChallengesLastSync";

    /// <summary>
    /// Identifier for the Slam Aus 2012 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamAus2012MenuPosition = "slamAus2012MenuPosition";

    /// <summary>
    /// Identifier for the Slam Fra 2012 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamFra2012MenuPosition = "slamFra2012MenuPosition";

    /// <summary>
    /// Identifier for the Slam Eng 2012 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamEng2012MenuPosition = "slamEng2012MenuPosition";

    /// <summary>
    /// Identifier for the Slam USA 2012 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamUsa2012MenuPosition = "slamUsa2012MenuPosition";

    /// <summary>
    /// Identifier for the Slam Aus Women 2013 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamAus2013WomenMenuPosition = "slamAus2013WomenMenuPosition";

    /// <summary>
    /// Identifier for the Slam Fra Women 2013 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamFra2013WomenMenuPosition = "slamFra2013WomenMenuPosition";

    /// <summary>
    /// Identifier for the Slam Eng Women 2013 Menu Position 
    /// </summary>
    [NonSerialized]
    public const string slamEng2013WomenMenuPosition = "slamEng2013WomenMenuPosition";

    /// <summary>
    /// Identifier for the Slam USA Women 2013 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamUsa2013WomenMenuPosition = "slamUsa2013WomenMenuPosition";

    /// <summary>
    /// Identifier for the Slam Aus Men 2013 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamAus2013MenMenuPosition = "slamAus2013MenMenuPosition";

    /// <summary>
    /// Identifier for the Slam Fra Men 2013 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamFra2013MenMenuPosition = "slamFra2013MenMenuPosition";

    /// <summary>
    /// Identifier for the Slam Eng Men 2013 Menu Position 
    /// </summary>
    [NonSerialized]
    public const string slamEng2013MenMenuPosition = "slamEng2013MenMenuPosition";

    /// <summary>
    /// Identifier for the Slam USA Men 2013 Menu Position
    /// </summary>
    [NonSerialized]
    public const string slamUsa2013MenMenuPosition = "slamUsa2013MenMenuPosition";

    /// <summary>
    /// Identifier for the Last Retention Local Notification Id.
    /// </summary>
    [NonSerialized]
    public const string lastRetentionLocalNotificationId = "lastRetentionLocalNotificationId";

    /// <summary>
    /// Identifier for the Last Friend Challenge Local Notification Id.
    /// </summary>
    [NonSerialized]
    public const string lastFriendChallengeLocalNotificationId = "lastFriendChallengeLocalNotificationId";

    /// <summary>
    /// Identifier for the Last Friend Challenge Id.
    /// </summary>
    [NonSerialized]
    public const string lastFriendChallengeId = "lastFriendChallengeId";
    
    /// <summary>
    /// Identifier for the ProStoreSlams menu position.
    /// </summary>
    [NonSerialized]
    public const string proStoreSlamsMenuPosition = "proStoreSlamsMenuPosition";

    /// <summary>
    /// Identifier for the ProStoreRacquets menu position.
    /// </summary>
    [NonSerialized]
    public const string proStoreRaquetsMenuPosition = "proStoreRaquetsMenuPosition";

    /// <summary>
    /// Identifier for the ProStoreWorldDom menu position.
    /// </summary>
    [NonSerialized]
    public const string proStoreWorldDomMenuPosition = "proStoreWorldDomMenuPosition";

    /// <summary>
    /// Identifier for the ProStoreBalls menu position.
    /// </summary>
    [NonSerialized]
    public const string proStoreBallsMenuPosition = "proStoreBallsMenuPosition";

    /// <summary>
    /// The lose match count.
    /// </summary>
    [NonSerialized]
    public const string matchLoseCount = "matchLoseCount";

    /// <summary>
    /// The win match count.
    /// </summary>
    [NonSerialized]
    public const string matchWinCount = "matchWinCount";

    /// <summary>
    /// The club menu visit count.
    /// </summary>
    [NonSerialized]
    public const string clubMenuVisitCount = "clubMenuVisitCount";

    /// <summary>
    /// The seasonNumber.
    /// </summary>
    [NonSerialized]
    public const string seasonNumber = "seasonNumber";

    /// <summary>
    /// Identifier for the available pro pack.
    /// </summary>
    [NonSerialized]
    public const string propackPromotion = "propackPromotion";
    
    /// <summary>
    /// Identifier for the available elite pack.
    /// </summary>
    [NonSerialized]
    public const string elitePackPromotion = "elitePackPromotion";

    /// <summary>
    /// Identifier for the available dominator pack.
    /// </summary>
    [NonSerialized]
    public const string dominatorPackPromotion = "dominatorPackPromotion";

    /// <summary>
    /// Identifier for the available beacher pack.
    /// </summary>
    [NonSerialized]
    public const string beacherPackPromotion = "beacherPackPromotion";

    /// <summary>
    /// Identifier for the number of times tournaments played.
    /// </summary>
    [NonSerialized]
    public const string challengePlayedCount = "challengePlayedCount";

    /// <summary>
    /// Identifier for the number of times promotion tournament played.
    /// </summary>
    [NonSerialized]
    public const string tournamentPlayedCount = "tournamentPlayedCount";
    
    /// <summary>
    /// Identifier to show the promotion ad.;
    /// </summary>
    [NonSerialized]
    public const string showPromotionAd = "showPromotionAd";

    /// <summary>
    /// Identifier for the exhibition match count.
    /// </summary>
    [NonSerialized]
    public const string exhibitionMatchCount = "exhibitionMatchCount";
    
    /// <summary>
    /// Identifier for the daily challenge match count.
    /// </summary>
    [NonSerialized]
    public const string dailyChallengeMatchCount = "dailyChallengeMatchCount";

    /// <summary>
    /// Identifier for buildURL.
    /// </summary>
    [NonSerialized]
    public const string buildURL = "buildURL";

    /// <summary>
    /// Identifier for min version training.
    /// </summary>
    [NonSerialized]
    public const string minVersionTraining = "minVersionTraining";

    /// <summary>
    /// Identifier for min version live.
    /// </summary>
    [NonSerialized]
    public const string minVersionLive = "minVersionLive";

    /// <summary>
    /// Identifier for min version tour.
    /// </summary>
    [NonSerialized]
    public const string minVersionTour = "minVersionTour";

    /// <summary>
    /// Identifier for user energy.
    /// </summary>
    [NonSerialized]
    public const string userEnergy = "userEnergy";

    /// <summary>
    /// Identifier for energy deplete factor.
    /// </summary>
    [NonSerialized]
    public const string energyDepleteFactor = "energyDepleteFactor";

    /// <summary>
    /// Identifier for energy regenerate factor.
    /// </summary>
    [NonSerialized]
    public const string energyRegenerateFactor = "energyRegenerateFactor";

    /// <summary>
    /// Identifier for energy regenerate wait time.
    /// </summary>
    [NonSerialized]
    public const string energyRegenerateWaitTime = "energyRegenerateWaitTime";

    /// <summary>
    /// Identifier for min recommended energy to play tour.
    /// </summary>
    [NonSerialized]
    public const string minRecommendedEnergyToPlayTour = "minRecommendedEnergyToPlayTour";

    /// <summary>
    /// Identifier for last energy regenerate timestamp.
    /// </summary>
    [NonSerialized]
    public const string lastEnergyRegenerateTimeStamp = "lastEnergyRegenerateTimeStamp";

    /// <summary>
    /// Identifier for remaining energy regenerate time before entering tour in secs.
    /// </summary>
    [NonSerialized]
    public const string energyRegenerateRemainingTimeBeforeEnteringTour = "energyRegenerateRemainingTimeBeforeEnteringTour";

    /// <summary>
    /// Identifier for first coach available email wait time.
    /// </summary>
    [NonSerialized]
    public const string firstCoachAvailableEmailWait = "firstCoachAvailableEmailWait";

    /// <summary>
    /// Identifier for coach available email wait time.
    /// </summary>
    [NonSerialized]
    public const string coachAvailableEmailWait = "coachAvailableEmailWait";

    /// <summary>
    /// Coach identifiers.
    /// </summary>
    [NonSerialized]
    public const string standardCoachId = "Standard";
    /// <summary>
    /// The coach ids are matched as exact strings, so the hyphen and the capital letters in
    /// "Semi-pro" are part of the id. Changing any of these values breaks the match with ids
    /// already stored under the old spelling.
    /// </summary>
    [NonSerialized]
    public const string semiProCoachId = "Semi-pro";
    /// <summary>
    /// The same exact-string rule applies to "Pro". Being a const, this value is copied into every
    /// caller at compile time, so any assembly that uses it has to be rebuilt after a change.
    /// </summary>
    [NonSerialized]
    public const string proCoachId = "Pro";
    /// <summary>
    /// "Expert" follows the same exact-string rule as the other coach ids.
    /// </summary>
    [NonSerialized]
    public const string expertCoachId = "Expert";
    /// <summary>
    /// Wait time for seconds after forfeiting a tour.
    /// </summary>
    [NonSerialized]
    public const string forfeitWaitTimeForInterstitialsSecs = "forfeitWaitTimeForInterstitialsSecs";

    /// <summary>
    /// The tours played count for push notifications.
    /// </summary>
    [NonSerialized]
    public const string toursPlayedCountForPushNotifications = "toursPlayedCountForPushNotifications";

    /// <summary>
    /// Notification wait time in days some time after 3 active tournaments.
    /// </summary>
    [NonSerialized]
    public const string activeTournamentNotificationWaitTimeDays = "activeTournamentNotificationWaitTimeDays";

    /// <summary>
    /// Energy full notification wait time in days for repeat notification.
    /// </summary>
    [NonSerialized]
    public const string energyFullNotificationRepeatWaitTimeDays = "energyFullNotificationRepeatWaitTimeDays";

    /// <summary>
    /// Notification wait time in days some time after 3 active tournaments.
    /// </summary>
    [NonSerialized]
    public const string threeTournamentsNotificationWaitTimeDays = "threeTournamentsNotificationWaitTimeDays";

    /// <summary>
    /// Notification wait time in days some time after 4 active tournaments.
    /// </summary>
    [NonSerialized]
    public const string fourTournamentsNotificationWaitTimeDays = "fourTournamentsNotificationWaitTimeDays";

    
    /// <summary>
    /// The pn menu deeplink.
    /// </summary>
    [NonSerialized]
    public const string pnMenuDeeplink = "menuDeeplink";

    /// <summary>
    /// The PushNotification matchId.
    /// </summary>
    [NonSerialized]
    public const string pnMatchId = "matchId";

    /// <summary>
    /// The push notification status.
    /// </summary>
    [NonSerialized]
    public const string pushNotificationStatus = "pushNotificationStatus";

    /// <summary>
    /// The push notification sync required.
    /// </summary>
    [NonSerialized]
    public const string pushNotificationSyncRequired = "pushNotificationSyncRequired";

    /// <summary>
    /// Identifier to check last coach messageId.
    /// </summary>
    [NonSerialized]
    public const string lastCoachMessageId = "lastCoachMessageId";

    /// <summary>
    /// Identifier to check welcome message is shown or not.
    /// </summary>
    [NonSerialized]
    public const string welcomeMessageShown = "welcomeMessageShown";

    /// <summary>
    /// Flag to know whether to show reset game or not.
    /// </summary>
    [NonSerialized]
    public const string shouldShowResetGameMessage = "shouldShowResetGameMessage";

    /// <summary>
    /// Flag to know whether to show training complete or not.
    /// </summary>
    [NonSerialized]
    public const string shouldShowTrainingCompleteMessage = "shouldShowTrainingCompleteMessage";

    /// <summary>
    /// Flag to know whether to show rank change or not.
    /// </summary>
    [NonSerialized]
    public const string shouldCheckRankChangeMessage = "shouldCheckRankChangeMessage";

    /// <summary>
    /// Identifier to check whether low energy message to be shown or not
    /// </summary>
    [NonSerialized]
    public const string shouldCheckForLowEnergyMessage = "shouldCheckForLowEnergyMessage";

    /// <summary>
    /// Flag to check whether season complete message is shown or not.
    /// </summary>
    [NonSerialized]
    public const string shouldShowSeasonCompleteMessage = "shouldShowSeasonCompleteMessage";

    /// <summary>
    /// Flag to check whether daily is failed or not.
    /// </summary>
    [NonSerialized]
    public const string shouldShowDailyChallengeMessage = "shouldShowDailyChallengeMessage";

    /// <summary>
    /// The racquet upsell loss counter
    /// </summary>
    [NonSerialized]
    public const string lostMatchesCounterForRacquetUpsellMessage = "lostMatchesCounterForRacquetUpsellMessage";

    /// <summary>
    /// The shoes upsell loss counter
    /// </summary>
    [NonSerialized]
    public const string lostMatchesCounterForShoesUpsellMessage = "lostMatchesCounterForShoesUpsellMessage";

    /// <summary>
    /// Login reward wins counter
    /// </summary>
    [NonSerialized]
    public const string wonMatchesCounterForLoginMessage = "wonMatchesCounterForLoginMessage";

    /// <summary>
    /// The rating prompt after second round if the config allows
    /// </summary>
    [NonSerialized]
    public const string canShowRatingPromptAfterSecondRound = "canShowRatingPromptAfterSecondRound";

    /// <summary>
    /// The should show rating prompt for rank achieved 20.
    /// </summary>
    [NonSerialized]
    public const string shouldShowRatingPromptForRankAchieved20 = "shouldShowRatingPromptForRankAchieved20";

    /// <summary>
    /// The should show rating prompt for rank achieved 10.
    /// </summary>
    [NonSerialized]
    public const string shouldShowRatingPromptForRankAchieved10 = "shouldShowRatingPromptForRankAchieved10";

    /// <summary>
    /// The should show rating prompt for rank achieved 1.
    /// </summary>
    [NonSerialized]
    public const string shouldShowRatingPromptForRankAchieved1 = "shouldShowRatingPromptForRankAchieved1";

    /// <summary>
    /// The reward video request timeout in seconds.
    /// </summary>
    [NonSerialized]
    public const string rewardVideoRequestTimeoutSecs = "rewardVideoRequestTimeoutSecs";

    /// <summary>
    /// The reward video energy regenerate factor.
    /// </summary>
    [NonSerialized]
    public const string rewardVideoEnergyRegenerateFactor = "rewardVideoEnergyRegenerateFactor";

    /// <summary>
    /// Identifier whether the reward video coach interaction is shown or not.
    /// </summary>
    [NonSerialized]
    public const string rewardVideoCoachInteractionShown = "rewardVideoCoachInteractionShown";

    /// <summary>
    /// Identifier whether the reward video is already shown or not.
    /// </summary>
    [NonSerialized]
    public const string isRewardVideoShown = "isRewardVideoShown";

    /// <summary>
    /// Identifier whether the training progress screen 1 is shown or not.
    /// </summary>
    [NonSerialized]
    public const string trainingProgress1Shown = "trainingProgress1Shown";

    /// <summary>
    /// Identifier whether the training progress screen 2 is shown or not.
    /// </summary>
    [NonSerialized]
    public const string trainingProgress2Shown = "trainingProgress2Shown";

    /// <summary>
    /// Identifier whether the training progress screen 3 is shown or not.
    /// </summary>
    [NonSerialized]
    public const string trainingProgress3Shown = "trainingProgress3Shown";

    /// <summary>
    /// Identifier to know whether to show attribute enhancing tranining level or not.
    /// </summary>
    [NonSerialized]
    public const string showAttributeEnhancingTrainingLevel = "showAttributeEnhancingTrainingLevel";

    /// <summary>
    /// Identifier to know and unlock initial 7 training levels.
    /// </summary>
    [NonSerialized]
    public const string unlockInitial7TrainingLevel = "unlockInitial7TrainingLevel";

    /// <summary>
    /// The last ball time in training.
    /// </summary>
    [NonSerialized]
    public const string lastBallTime = "lastBallTime";

    /// <summary>
    /// The ball cap in training count.
    /// </summary>
    [NonSerialized]
    public const string currentBallCap = "currentBallCap";

    /// <summary>
    /// Identifier whether welcome bonus given or not for world dom tour
    /// </summary>
    [NonSerialized]
    public const string worldDomWelcomeBonusGiven = "worldDomWelcomeBonusGiven";

    /// <summary>
    /// Identifier whether welcome bonus given or not for slams tour
    /// </summary>
    [NonSerialized]
    public const string slamsWelcomeBonusGiven = "slamsWelcomeBonusGiven";

    /// <summary>
    /// Identifier whether facebook login bonus given or not for 5 wins
    /// </summary>
    [NonSerialized]
    public const string facebookLoginBonusGiven = "facebookLoginBonusGiven";

    /// <summary>
    /// Identifier whether friend challenge purchased bonus given or not shown
    /// </summary>
    [NonSerialized]
    public const string friendsChallengePurchasedBonusGiven = "friendsChallengePurchasedBonusGiven";

    /// <summary>
    /// Identifier the last run day of daily challenge
    /// </summary>
    [NonSerialized]
    public const string dailyChallengeLastRunDay = "dailyChallengeLastRunDay";

    /// <summary>
    /// Identifier to check the daily challenge run count for the last run day
    /// </summary>
    [NonSerialized]
    public const string dailyChallengeRunCount = "dailyChallengeRunCount";

    /// <summary>
    /// Identifiers for the racquet items.
    /// </summary>
    [NonSerialized]
    public const string racquetStandard = "standard";
    /// <summary>
    /// The racquet id is stored exactly as "sI135", with a lowercase s and an uppercase I.
    /// Case-sensitive comparisons only match this exact casing.
    /// </summary>
    [NonSerialized]
    public const string racquetSI135 = "sI135";
    /// <summary>
    /// The racquet ids form one flat set of distinct strings, and each value must stay unique among
    /// them.
    /// </summary>
    [NonSerialized]
    public const string racquetCheetah = "cheetah";
    /// <summary>
    /// This id is camel-cased like the other racquet ids, and any lookup keyed on it has to use the
    /// same casing.
    /// </summary>
    [NonSerialized]
    public const string racquetProPower = "proPower";
    /// <summary>
    /// "proAccura" and "proPower" share the "pro" prefix. Telling them apart needs a full-string
    /// match, not a prefix test.
    /// </summary>
    [NonSerialized]
    public const string racquetProAccura = "proAccura";
    /// <summary>
    /// Ids are compared as whole strings, so "ultimaGS5" is a separate item from the "ultimaX900"
    /// ids.
    /// </summary>
    [NonSerialized]
    public const string racquetUltimaGS5 = "ultimaGS5";
    /// <summary>
    /// "ultimaX900" is a prefix of "ultimaX900R". A StartsWith or Contains test for this id would
    /// also match the next racquet.
    /// </summary>
    [NonSerialized]
    public const string racquetUltimaX900 = "ultimaX900";
    /// <summary>
    /// This id differs from "ultimaX900" only by its trailing R, so the two can only be told apart
    /// by comparing the whole string.
    /// </summary>
    [NonSerialized]
    public const string racquetUltimaX900R = "ultimaX900R";

    /// <summary>
    /// Identifiers for the shoe items
    /// </summary>
    [NonSerialized]
    public const string shoeStickBasic = "stickBasic";
    /// <summary>
    /// All shoe ids share the "stick" prefix. They are only distinguishable by their full value.
    /// </summary>
    [NonSerialized]
    public const string shoeStickReact = "stickReact";
    /// <summary>
    /// This shoe id has the same "stick" prefix as the others and must stay unique within the set.
    /// </summary>
    [NonSerialized]
    public const string shoeStickSpeed = "stickSpeed";
    /// <summary>
    /// "stickResponders" is the last shoe id, and it follows the same full-string matching rule as
    /// the other shoe ids.
    /// </summary>
    [NonSerialized]
    public const string shoeStickResponders = "stickResponders";

    /// <summary>
    /// Identifiers for the item
    /// </summary>
    [NonSerialized]
    public const string clothesStandard = "M_F_standard";

    /// <summary>
    /// Identifier to check whether training is played atleast once or not.
    /// </summary>
    [NonSerialized]
    public const string hasPlayedTraining = "hasPlayedTraining";

    /// <summary>
    /// Identifier to check whether tour is played atleast once or not.
    /// </summary>
    [NonSerialized]
    public const string hasPlayedTour = "hasPlayedTour";

    /// <summary>
    /// Identifier to check whether live is played atleast once or not.
    /// </summary>
    [NonSerialized]
    public const string hasPlayedLive = "hasPlayedLive";

    /// <summary>
    /// Identifier to check whether exhibition is played atleast once or not.
    /// </summary>
    [NonSerialized]
    public const string hasPlayedExhibition = "hasPlayedExhibition";

    /// <summary>
    /// Identifier to check whether daily is played atleast once or not.
    /// </summary>
    [NonSerialized]
    public const string hasPlayedDaily = "hasPlayedDaily";

    /// <summary>
    /// Identifier for player display name.
    /// </summary>
    [NonSerialized]
    public const string displayName = "displayName";

    /// <summary>
    /// Identifier for player first name.
    /// </summary>
    [NonSerialized]
    public const string firstName = "firstName";

    /// <summary>
    /// Identifier for player last name.
    /// </summary>
    [NonSerialized]
    public const string lastName = "lastName";

    /// <summary>
    /// Identifier for player's unique id
    /// </summary>
    [NonSerialized]
    public const string playerId = "playerId";

    /// <summary>
    /// Identifier for player trophy.
    /// </summary>
    [NonSerialized]
    public const string trophy = "trophy";

    /// <summary>
    /// Identifier for player gender.
    /// </summary>
    [NonSerialized]
    public const string playerGender = "playerGender";

    /// <summary>
    /// Identifier for player sex.
    /// </summary>
    [NonSerialized]
    public const string sex = "sex";

    /// <summary>
    /// Identifier for player handedness.
    /// </summary>
    [NonSerialized]
    public const string handed = "handed";

    /// <summary>
    /// Identifier for player, if he holds the racquet in two hands.
    /// </summary>
    [NonSerialized]
    public const string backhandHands = "backhandHands";

    /// <summary>
    /// Identifier for player's hairstyle id.
    /// </summary>
    [NonSerialized]
    public const string hairStyle = "hairStyle";

    /// <summary>
    /// Identifier for player's head gear id.
    /// </summary>
    [NonSerialized]
    public const string headGear = "headGear";

    /// <summary>
    /// Identifier for player's skin colour id.
    /// </summary>
    [NonSerialized]
    public const string skinColour = "skinColour";

    /// <summary>
    /// Identifier for player's hair colour id.
    /// </summary>
    [NonSerialized]
    public const string hairColour = "hairColour";

    /// <summary>
    /// Identifier for player's head gear colour id.
    /// </summary>
    [NonSerialized]
    public const string hatColour = "hatColour";

    /// <summary>
    /// Identifier for player's clothes colour id.
    /// </summary>
    [NonSerialized]
    public const string kitColour = "kitColour";

    /// <summary>
    /// Identifier for player's clothes secondary colour id.
    /// </summary>
    [NonSerialized]
    public const string kitSecondaryColour = "kitSecondaryColour";

    /// <summary>
    /// Identifier for player's racquet id.
    /// </summary>
    [NonSerialized]
    public const string racquet = "racquet";

    /// <summary>
    /// Identifier for player's shoes id.
    /// </summary>
    [NonSerialized]
    public const string shoes = "shoes";

    /// <summary>
    /// Identifier for player's clothes id.
    /// </summary>
    [NonSerialized]
    public const string clothes = "clothes";

    /// <summary>
    /// Identifier for player's ranking table type.
    /// </summary>
    [NonSerialized]
    public const string typeRankingTable = "type";

    /// <summary>
    /// Identifier for player's ranking table display name.
    /// </summary>
    [NonSerialized]
    public const string displayNameRankingTable = "displayName";

    /// <summary>
    /// Identifier for player's ranking table unique id.
    /// </summary>
    [NonSerialized]
    public const string playerIdRankingTable = "playerid";

    /// <summary>
    /// Identifier for player's ranking table rank.
    /// </summary>
    [NonSerialized]
    public const string rankRankingTable = "rank";

    /// <summary>
    /// Identifier for player's ranking table points.
    /// </summary>
    [NonSerialized]
    public const string pointsRankingTable = "points";

    /// <summary>
    /// Identifier for player's ranking table region.
    /// </summary>
    [NonSerialized]
    public const string regionRankingTable = "regionName";

    /// <summary>
    /// Identifier for player's ranking table week.
    /// </summary>
    [NonSerialized]
    public const string weekRankingTable = "week";

    /// <summary>
    /// Identifier for player's current rank.
    /// </summary>
    [NonSerialized]
    public const string currentRank = "current";

    /// <summary>
    /// Identifier for player's previous rank.
    /// </summary>
    [NonSerialized]
    public const string previousRank = "previous";
    
    /// <summary>
    /// No qualifier.
    /// </summary>
    [NonSerialized]
    public const int qualifierNone = 0;
    
    /// <summary>
    /// First qualifier.
    /// </summary>
    [NonSerialized]
    public const int qualifier1 = 1;
    
    /// <summary>
    /// Second qualifier.
    /// </summary>
    [NonSerialized]
    public const int qualifier2 = 2;

    /// <summary>
    /// "following" is a prefix-free sibling of "followers". The two differ only in their endings,
    /// so each must be matched in full.
    /// </summary>
    [NonSerialized]
    public const string following = "following";
    /// <summary>
    /// This key differs from "following" only in its last letters.
    /// </summary>
    [NonSerialized]
    public const string followers = "followers";

    /// <summary>
    /// Identifier for flurry parameter "Game Mode".
    /// </summary>
    [NonSerialized]
    public const string flurryGameMode = "Game Mode";

    /// <summary>
    /// Identifier for flurry parameter "Item".
    /// </summary>
    [NonSerialized]
    public const string flurryItem = "Item";

    /// <summary>
    /// Identifier for flurry parameter "clubhouse".
    /// </summary>
    [NonSerialized]
    public const string flurryClubHouse = "clubhouse";

    /// <summary>
    /// Identifier for flurry parameter "SideMenu".
    /// </summary>
    [NonSerialized]
    public const string flurrySideMenu = "SideMenu";

    /// <summary>
    /// Identifier for flurry parameter "training".
    /// </summary>
    [NonSerialized]
    public const string flurryTraining = "training";

    /// <summary>
    /// Identifier for flurry parameter "main_menu".
    /// </summary>
    [NonSerialized]
    public const string flurryMainMenu = "main menu";

    /// <summary>
    /// Identifier for flurry parameter "changeName screen".
    /// </summary>
    [NonSerialized]
    public const string flurryChangeNameScreen = "changeName";

    /// <summary>
    /// Identifier for flurry parameter "live".
    /// </summary>
    [NonSerialized]
    public const string flurryLive = "live";

    /// <summary>
    /// Identifier for flurry paramater "daily".
    /// </summary>
    [NonSerialized]
    public const string flurryDaily = "daily";

    /// <summary>
    /// Identifier for flurry parameter "exhibition".
    /// </summary>
    [NonSerialized]
    public const string flurryExhibition = "exhibition";

    /// <summary>
    /// Identifier for flurry parameter "tour".
    /// </summary>
    [NonSerialized]
    public const string flurryTour = "tour";
    
    /// <summary>
    /// Identifier for flurry paramater "Service".
    /// </summary>
    [NonSerialized]
    public const string flurryService = "Service";

    /// <summary>
    /// Identifier for flurry paramater "Days since install".
    /// </summary>
    [NonSerialized]
    public const string flurryDaysSinceInstall = "Days since install";

    /// <summary>
    /// Identifier for flurry paramater "Minutes in session".
    /// </summary>
    [NonSerialized]
    public const string flurryMinutesInSession = "Minutes in session";

    /// <summary>
    /// Identifier for flurry paramater "Error".
    /// </summary>
    [NonSerialized]
    public const string flurryError = "Error";

    /// <summary>
    /// Identifier for flurry paramater "How".
    /// </summary>
    [NonSerialized]
    public const string flurryHow = "How";

    /// <summary>
    /// Identifier for flurry paramater "Result".
    /// </summary>
    [NonSerialized]
    public const string flurryResult = "Result";

    /// <summary>
    /// Identifier for flurry paramater "Action".
    /// </summary>
    [NonSerialized]
    public const string flurryAction = "Action";

    /// <summary>
    /// Identifier for flurry paramater "started".
    /// </summary>
    [NonSerialized]
    public const string flurryStarted = "started";

    /// <summary>
    /// Identifier for flurry paramater "restarted".
    /// </summary>
    [NonSerialized]
    public const string flurryReStarted = "restarted";

    /// <summary>
    /// Identifier for flurry paramater "forfeited".
    /// </summary>
    [NonSerialized]
    public const string flurryForfeited = "forfeited";

    /// <summary>
    /// Identifier for flurry paramater "failed".
    /// </summary>
    [NonSerialized]
    public const string flurryFailed = "failed";

    /// <summary>
    /// Identifier for flurry paramater "game completed first time".
    /// </summary>
    [NonSerialized]
    public const string flurryCompletedFirstTime = "completed first time";

    /// <summary>
    /// Identifier for flurry paramater "completed".
    /// </summary>
    [NonSerialized]
    public const string flurryCompleted = "completed";

    /// <summary>
    /// Identifier for flurry paramater "Tour".
    /// </summary>
    [NonSerialized]
    public const string flurryTourSelection = "Tour";

    /// <summary>
    /// Identifier for flurry paramater "Mens".
    /// </summary>
    [NonSerialized]
    public const string flurryMens = "Mens";

    /// <summary>
    /// Identifier for flurry paramater "Womens".
    /// </summary>
    [NonSerialized]
    public const string flurryWomens = "Womens";

    /// <summary>
    /// Identifier for flurry paramater "Tournament".
    /// </summary>
    [NonSerialized]
    public const string flurryTournament = "Tournament";

    /// <summary>
    /// Identifier for flurry paramater "Duration".
    /// </summary>
    [NonSerialized]
    public const string flurryDuration = "Duration";

    /// <summary>
    /// Identifier for flurry paramater "Level duration".
    /// </summary>
    [NonSerialized]
    public const string flurryLevelDuration = "Level duration";

    /// <summary>
    /// Identifier for flurry parameter "Event".
    /// </summary>
    [NonSerialized]
    public const string flurryEvent = "Event";

    /// <summary>
    /// Identifier for flurry parameter "Campaign".
    /// </summary>
    [NonSerialized]
    public const string flurryCampaign = "Campaign";
    
    /// <summary>
    /// Identifier for flurry parameter "login cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryLoginCancelled = "login cancelled";

    /// <summary>
    /// Identifier for flurry parameter "win".
    /// </summary>
    [NonSerialized]
    public const string flurryWin = "win";

    /// <summary>
    /// Identifier for flurry parameter "loose".
    /// </summary>
    [NonSerialized]
    public const string flurryLose = "lose";

    /// <summary>
    /// Identifier for flurry parameter "Tokens".
    /// </summary>
    [NonSerialized]
    public const string flurryToken = "Tokens";

    /// <summary>
    /// Identifier for flurry parameter "Season".
    /// </summary>
    [NonSerialized]
    public const string flurrySeason = "Season";

    /// <summary>
    /// Identifier for flurry parameter "Upsell".
    /// </summary>
    [NonSerialized]
    public const string flurryUpsell = "Upsell";

    /// <summary>
    /// Identifier for flurry paramater "Ad_banner_tapped".
    /// </summary>
    [NonSerialized]
    public const string flurryAd_banner_tapped = "Ad_banner_tapped";

    /// <summary>
    /// Identifier for flurry paramater "IAP_restored".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_restored = "IAP_restored";

    /// <summary>
    /// Identifier for flurry paramater "IAP_tapped".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_tapped = "IAP_tapped";

    /// <summary>
    /// Identifier for flurry paramater "IAP_promotion_{0}_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_promotion_initiated = "IAP_promotion_{0}_initiated";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_promotion_{0}_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_promotion_confirmed = "IAP_promotion_{0}_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_promotion_{0}_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_promotion_cancelled = "IAP_promotion_{0}_cancelled";

    /// <summary>
    /// Identifier for flurry paramater "IAP_wildcard_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_wildcard_initiated = "IAP_wildcard_initiated";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_wildcard_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_wildcard_confirmed = "IAP_wildcard_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_wildcard_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_wildcard_cancelled = "IAP_wildcard_cancelled";

    /// <summary>
    /// Identifier for flurry paramater "IAP_racquets_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_racquets_initiated = "IAP_racquets_initiated";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_racquets_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_racquets_confirmed = "IAP_racquets_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_racquets_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_racquets_cancelled = "IAP_racquets_cancelled";

    /// <summary>
    /// Identifier for flurry paramater "IAP_shoes_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_shoes_initiated = "IAP_shoes_initiated";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_shoes_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_shoes_confirmed = "IAP_shoes_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_shoes_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_shoes_cancelled = "IAP_shoes_cancelled";

    /// <summary>
    /// Identifier for flurry paramater "IAP_energy_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_energy_initiated = "IAP_energy_initiated";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_energy_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_energy_confirmed = "IAP_energy_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_energy_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_energy_cancelled = "IAP_energy_cancelled";

    /// <summary>
    /// Identifier for flurry paramater "IAP_coach_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_coach_initiated = "IAP_coach_initiated";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_coach_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_coach_confirmed = "IAP_coach_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_coach_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_coach_cancelled = "IAP_coach_cancelled";

    /// <summary>
    /// Identifier for flurry paramater "IAP_clothes_tried".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_clothes_tried = "IAP_clothes_tried";

    /// <summary>
    /// Identifier for flurry paramater "IAP_clothes_initiated".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_clothes_initiated = "IAP_clothes_initiated";

    /// <summary>
    /// Identifier for flurry paramater "IAP_clothes_confirmed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_clothes_confirmed = "IAP_clothes_confirmed";
    
    /// <summary>
    /// Identifier for flurry paramater "IAP_clothes_cancelled".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_clothes_cancelled = "IAP_clothes_cancelled";
   
    /// <summary>
    /// Identifier for flurry paramater "IAP_failed".
    /// </summary>
    [NonSerialized]
    public const string flurryIAP_failed = "IAP_failed";

    /// <summary>
    /// Identifier for flurry paramater "Logged_in".
    /// </summary>
    [NonSerialized]
    public const string flurryLogged_in = "Logged_in";

    /// <summary>
    /// Identifier for flurry parameter "Logged_out".
    /// </summary>
    [NonSerialized]
    public const string flurryLogged_out = "Logged_out";

    /// <summary>
    /// Identifier for flurry parameter "Created_GarteNo_account".
    /// </summary>
    [NonSerialized]
    public const string flurryCreated_GarteNo_account = "Created_GarteNo_account";

    /// <summary>
    /// Identifier for flurry parameter "Login_error".
    /// </summary>
    [NonSerialized]
    public const string flurryLogin_error = "Login_error";

    /// <summary>
    /// This event name keeps the underscore-joined, capitalised style of the other account event
    /// names. The analytics service records it under exactly this string.
    /// </summary>
    [NonSerialized]
    public const string flurryAnonymous_User = "Anonymous_User";

    /// <summary>
    /// Identifier for flurry paramater "Twitter_share_match.
    /// </summary>
    [NonSerialized]
    public const string flurryTwitter_share_match = "Twitter_share_match";
    
    /// <summary>
    /// Identifier for flurry paramater "FB_share_match".
    /// </summary>
    [NonSerialized]
    public const string flurryFB_share_match = "FB_share_match";

    /// <summary>
    /// Identifier for flurry paramater "FB_share_trophy".
    /// </summary>
    [NonSerialized]
    public const string flurryFB_share_trophy = "FB_share_trophy";

    /// <summary>
    /// Identifier for flurry paramater "Twitter_share_trophy".
    /// </summary>
    [NonSerialized]
    public const string flurryTwitter_share_trophy = "Twitter_share_trophy";

    /// <summary>
    /// Identifier for flurry paramater "Training_Level_{0}_Play".
    /// </summary>
    [NonSerialized]
    public const string flurryTraining_Level_Play = "Training_Level_{0}_Play";

    /// <summary>
    /// Identifier for flurry paramater "Training_Level_{0}_End".
    /// </summary>
    [NonSerialized]
    public const string flurryTraining_Level_End = "Training_Level_{0}_End";

    /// <summary>
    /// Identifier for flurry paramater "Tour_chosen".
    /// </summary>
    [NonSerialized]
    public const string flurryTour_chosen = "Tour_chosen";

    /// <summary>
    /// Identifier for flurry paramater "Tour_changed".
    /// </summary>
    [NonSerialized]
    public const string flurryTour_changed = "Tour_changed";

    /// <summary>
    /// Identifier for flurry paramater "Tournament_started".
    /// </summary>
    [NonSerialized]
    public const string flurryTournament_started = "Tournament_started";

    /// <summary>
    /// Identifier for flurry paramater "Tournament_forfeited".
    /// </summary>
    [NonSerialized]
    public const string flurryTournament_forfeited = "Tournament_forfeited";

    /// <summary>
    /// Identifier for flurry paramater "Tournament_completed".
    /// </summary>
    [NonSerialized]
    public const string flurryTournament_completed = "Tournament_completed";

    /// <summary>
    /// Identifier for flurry paramater "Tournament_failed".
    /// </summary>
    [NonSerialized]
    public const string flurryTournament_failed = "Tournament_failed";

    /// <summary>
    /// Identifier for flurry paramater "First_mode_played".
    /// </summary>
    [NonSerialized]
    public const string flurryFirst_mode_played = "First_mode_played";

    /// <summary>
    /// Identifier for flurry paramater "Live_started".
    /// </summary>
    [NonSerialized]
    public const string flurryLive_started = "Live_started";

    /// <summary>
    /// Identifier for flurry paramater "Live_forfeited".
    /// </summary>
    [NonSerialized]
    public const string flurryLive_forfeited = "Live_forfeited";

    /// <summary>
    /// Identifier for flurry paramater "Live_completed".
    /// </summary>
    [NonSerialized]
    public const string flurryLive_completed = "Live_completed";

    /// <summary>
    /// Identifier for flurry parameter "Live_failed".
    /// </summary>
    [NonSerialized]
    public const string flurryLive_failed = "Live_failed";

    /// <summary>
    /// Identifier for flurry paramter "Exhibition_started".
    /// </summary>
    [NonSerialized]
    public const string flurryExhibition_started = "Exhibition_started";

    /// <summary>
    /// Identifier for flurry paramter "Exhibition_forfeited".
    /// </summary>
    [NonSerialized]
    public const string flurryExhibition_forfeited = "Exhibition_forfeited";

    /// <summary>
    /// Identifier for flurry paramter "Exhibition_completed".
    /// </summary>
    [NonSerialized]
    public const string flurryExhibition_completed = "Exhibition_completed";

    /// <summary>
    /// Identifier for flurry paramter "Exhibition_failed".
    /// </summary>
    [NonSerialized]
    public const string flurryExhibition_failed = "Exhibition_failed";

    /// <summary>
    /// Identifier for flurry paramter "Daily_started".
    /// </summary>
    [NonSerialized]
    public const string flurryDaily_started = "Daily_started";

    /// <summary>
    /// Identifier for flurry paramter "Daily_forfeited".
    /// </summary>
    [NonSerialized]
    public const string flurryDaily_forfeited = "Daily_forfeited";

    /// <summary>
    /// Identifier for flurry paramter "Daily_completed".
    /// </summary>
    [NonSerialized]
    public const string flurryDaily_completed = "Daily_completed";

    /// <summary>
    /// Identifier for flurry paramter "Daily_failed".
    /// </summary>
    [NonSerialized]
    public const string flurryDaily_failed = "Daily_failed";

    /// <summary>
    /// Identifier for flurry paramter "Cross_promo_tile_shown".
    /// </summary>
    [NonSerialized]
    public const string flurryCross_promo_tile_shown = "Cross_promo_tile_shown";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Request_BlockedRamping".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Request_BlockedRamping = "MoPub_{0}_Interstitial_Request_BlockedRamping";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Request_NoInternet".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Request_NoInternet = "MoPub_{0}_Interstitial_Request_NoInternet";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Request_TimeoutUsed".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Request_TimeoutUsed = "MoPub_{0}_Interstitial_Request_TimeoutUsed";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Request_TimeoutExpired".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Request_TimeoutExpired = "MoPub_{0}_Interstitial_Request_TimeoutExpired";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Request_Failed".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Request_Failed = "MoPub_{0}_Interstitial_Request_Failed";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Request_NotUsedAppQuit".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Request_NotUsedAppQuit = "MoPub_{0}_Interstitial_Request_NotUsedAppQuit";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Expired".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Expired = "MoPub_{0}_Interstitial_Expired";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Show_Success".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Show_Success = "MoPub_{0}_Interstitial_Show_Success";

    /// <summary>
    /// Identifier for flurry paramter "MoPub_Interstitial_Show_Failed".
    /// </summary>
    [NonSerialized]
    public const string flurryMoPub_Interstitial_Show_Failed = "MoPub_{0}_Interstitial_Show_Failed";

    /// <summary>
    /// Identifier for flurry paramter "Paid".
    /// </summary>
    [NonSerialized]
    public const string flurryPaid = "Paid";

    /// <summary>
    /// Identifier for flurry paramter "Free".
    /// </summary>
    [NonSerialized]
    public const string flurryFree = "Free";

    /// <summary>
    /// Identifier for flurry paramter "Season_start".
    /// </summary>
    [NonSerialized]
    public const string flurrySeasonStart = "Season_start";

    /// <summary>
    /// Identifier for flurry paramter "Season_end".
    /// </summary>
    [NonSerialized]
    public const string flurrySeasonEnd = "Season_end";

    /// <summary>
    /// Identifier for flurry paramter "Purchase_wildcard_or_earn_tokens_shown".
    /// </summary>
    [NonSerialized]
    public const string flurryPurchaseWildcardOrEarnTokensShown = "Purchase_wildcard_or_earn_tokens_shown";

    /// <summary>
    /// Identifier for flurry paramter "Consume_wildcard_shown".
    /// </summary>
    [NonSerialized]
    public const string flurryConsumeWildcardShown = "Consume_wildcard_shown";

    /// <summary>
    /// Identifier for flurry paramter "Achieved_rank".
    /// </summary>
    [NonSerialized]
    public const string flurryAchievedRank = "Achieved_rank";

    /// <summary>
    /// Identifier for flurry paramter "rank".
    /// </summary>
    [NonSerialized]
    public const string flurryRank = "rank";

    /// <summary>
    /// Identifier for the current tour week.
    /// </summary>
    [NonSerialized]
    public const string currentTourWeek = "currentTourWeek";

    /// <summary>
    /// Identifier for the last fetched tours rank week.
    /// </summary>
    [NonSerialized]
    public const string lastFetchedTourRankWeek = "lastFetchedTourRankWeek";

    /// <summary>
    /// Identifier for the last fetched localized rank week.
    /// </summary>
    [NonSerialized]
    public const string lastFetchedLocalizedRankWeek = "lastFetchedLocalizedRankWeek";

    /// <summary>
    /// Identifier for the last viewed rank week overlay.
    /// </summary>
    [NonSerialized]
    public const string lastViewedRankWeekOverlay = "lastViewedRankWeekOverlay";

    /// <summary>
    /// The weekly rank keys are separate stored values. This one is read and written independently
    /// of the fetched-week and viewed-week keys above it.
    /// </summary>
    [NonSerialized]
    public const string lastUpdatedWeeklyRank = "lastUpdatedWeeklyRank";

    /// <summary>
    /// Identifier for GPG login id.
    /// </summary>
    [NonSerialized]
    public const string gpgLoginId = "gpgLoginId";

    /// <summary>
    /// Identifier for GPG login name.
    /// </summary>
    [NonSerialized]
    public const string gpgLoginName = "gpgLoginName";

    /// <summary>
    /// Identifier for Apple GC login id.
    /// </summary>
    [NonSerialized]
    public const string gcLoginId = "gcLoginId";

    /// <summary>
    /// Identifier for Apple GC login name.
    /// </summary>
    [NonSerialized]
    public const string gcLoginName = "gcLoginName";

    #region Google Analytics events
    /// <summary>
    /// Identifier for GA events separator.
    /// </summary>
    [NonSerialized]
    public const string gaSeparator = ":";

    /// <summary>
    /// Identifier for GA events "Paid".
    /// </summary>
    [NonSerialized]
    public const string gaPaid = "Paid";

    /// <summary>
    /// Identifier for GA events "Unpaid".
    /// </summary>
    [NonSerialized]
    public const string gaUnpaid = "Unpaid";

    /// <summary>
    /// Identifier for GA parameter "InApp".
    /// </summary>
    [NonSerialized]
    public const string gaInAppEvent = "InApp";

    /// <summary>
    /// Identifier for GA parameter "gaMode".
    /// </summary>
    [NonSerialized]
    public const string gaMode = "gaMode";

    /// <summary>
    /// Identifier for GA parameter "PreMatch".
    /// </summary>
    [NonSerialized]
    public const string gaPreMatch = "PreMatch";
    /// <summary>
    /// Identifier for GA parameter "ClubHouse".
    /// </summary>
    [NonSerialized]
    public const string gaClubHouse = "ClubHouse";
    /// <summary>
    /// Identifier for GA parameter "SideMenu".
    /// </summary>
    [NonSerialized]
    public const string gaSideMenu = "SideMenu";
    /// <summary>
    /// Identifier for GA parameter "MainMenu".
    /// </summary>
    [NonSerialized]
    public const string gaMainMenu = "MainMenu";
    /// <summary>
    /// Identifier for GA parameter "ChangeName".
    /// </summary>
    [NonSerialized]
    public const string gaChangeNameScreen = "ChangeName";
    /// <summary>
    /// Identifier for GA parameter "TrainingMenu".
    /// </summary>
    [NonSerialized]
    public const string gaTrainingMenu = "TrainingMenu";
    /// <summary>
    /// Identifier for GA parameter "WildCard".
    /// </summary>
    [NonSerialized]
    public const string gaWildCard = "WildCard";

    /// <summary>
    /// Identifier for GA parameter "Clothes".
    /// </summary>
    [NonSerialized]
    public const string gaClothes = "Clothes";

    /// <summary>
    /// Identifier for GA parameter "Racquet".
    /// </summary>
    [NonSerialized]
    public const string gaRacquet = "Racquet";

    /// <summary>
    /// Identifier for GA parameter "Energy".
    /// </summary>
    [NonSerialized]
    public const string gaEnergy = "Energy";

    /// <summary>
    /// Identifier for GA parameter "EnergyDrink".
    /// </summary>
    [NonSerialized]
    public const string gaEnergyDrink = "EnergyDrink";

    /// <summary>
    /// Identifier for GA parameter "Coach".
    /// </summary>
    [NonSerialized]
    public const string gaCoach = "Coach";
    
    /// <summary>
    /// Identifier for GA parameter "Promotion".
    /// </summary>
    [NonSerialized]
    public const string gaPromotion = "Promotion";

    /// <summary>
    /// Identifier for GA parameter "Shoes".
    /// </summary>
    [NonSerialized]
    public const string gaShoes = "Shoes";

    /// <summary>
    /// Identifier for GA parameter "Training".
    /// </summary>
    [NonSerialized]
    public const string gaTraining = "Training";

    /// <summary>
    /// Identifier for GA parameter "Level".
    /// </summary>
    [NonSerialized]
    public const string gaLevel = "Level";
    
    /// <summary>
    /// Identifier for GA parameter "round".
    /// </summary>
    [NonSerialized]
    public const string gaRound = "round";

    /// <summary>
    /// Identifier for GA parameter "start".
    /// </summary>
    [NonSerialized]
    public const string gaStart = "start";
    
    /// <summary>
    /// Identifier for GA parameter "end".
    /// </summary>
    [NonSerialized]
    public const string gaEnd = "end";
    
    /// <summary>
    /// Identifier for GA parameter "forfeit".
    /// </summary>
    [NonSerialized]
    public const string gaForfeit = "forfeit";
    
    /// <summary>
    /// Identifier for GA parameter "fail".
    /// </summary>
    [NonSerialized]
    public const string gaFail = "fail";
    
    /// <summary>
    /// Identifier for GA parameter "tournament".
    /// </summary>
    [NonSerialized]
    public const string gaTour = "tournament";
    
    /// <summary>
    /// Identifier for GA parameter "Challenge".
    /// </summary>
    [NonSerialized]
    public const string gaLive = "Challenge";
    
    /// <summary>
    /// Identifier for GA parameter "Anonymous".
    /// </summary>
    [NonSerialized]
    public const string gaAnonymous = "Anonymous";

    /// <summary>
    /// Identifier for GA parameter "season".
    /// </summary>
    [NonSerialized]
    public const string gaSeason = "season";
    
    /// <summary>
    /// Identifier for GA parameter "purchaseWildcardOrTokens".
    /// </summary>
    [NonSerialized]
    public const string gaPurchaseWildcardOrTokens = "purchaseWildcardOrTokens";
    
    /// <summary>
    /// Identifier for GA parameter "consumeWildCardShown".
    /// </summary>
    [NonSerialized]
    public const string gaConsumeWildCardShown = "consumeWildCardShown";
    
    /// <summary>
    /// Identifier for GA parameter "purchaseEnergyDrink" shown.
    /// </summary>
    [NonSerialized]
    public const string gaPurchaseEnergyDrink = "purchaseEnergyDrink";
    
    /// <summary>
    /// Identifier for GA parameter "rewardedVideoPlayed" shown.
    /// </summary>
    [NonSerialized]
    public const string gaRewardedVideoPlayed = "rewardedVideoPlayed";

    /// <summary>
    /// Identifier for GA paramater "Upsell".
    /// </summary>
    [NonSerialized]
    public const string gaUpsell = "Upsell";

    /// <summary>
    /// Identifier for GA paramater "Exhibition".
    /// </summary>
    [NonSerialized]
    public const string gaExhibition = "Exhibition";

    /// <summary>
    /// Identifier for GA paramater "Daily".
    /// </summary>
    [NonSerialized]
    public const string gaDaily = "Daily";


    #endregion

    /// <summary>
    /// Identifier for the tokens.
    /// </summary>
    [NonSerialized]
    public const string tokenKey = "TokensForTournament";

    /// <summary>
    /// Identifier for the wildcard.
    /// </summary>
    [NonSerialized]
    public const string wildCardKey = "WildCardsForTournament";

    /// <summary>
    /// Check whether token sync is required or not.
    /// </summary>
    [NonSerialized]
    public const string tokenSyncRequired = "TokenSyncRequired";

    /// <summary>
    /// Check whether wildcard sync is required or not.
    /// </summary>
    [NonSerialized]
    public const string wildCardSyncRequired = "WildCardSyncRequired";

    /// <summary>
    /// Identifier for whether the tokens and wildcard resetted or not.
    /// </summary>
    [NonSerialized]
    public const string tokensAndWildCardCompensated = "tokensAndWildCardCompensated";

    /// <summary>
    /// Identifier for whether the tokens and wildcard compensation requested or not.
    /// </summary>
    [NonSerialized]
    public const string tokensAndWildCardCompensationRequested = "tokensAndWildCardCompensationRequested";

    /// <summary>
    /// Identifier for whether the token, wildcard, energy got reset or not.
    /// </summary>
    [NonSerialized]
    public const string resetTourSyncRequired = "resetTourSyncRequired";

    /// <summary>
    /// Identifier for checking whether the user machted opponents used in rounded tours.
    /// </summary>
    [NonSerialized]
    public const string opponentsUsedIn5RoundedTours = "opponentsUsedIn5RoundedTours";

    /// <summary>
    /// Identifier for the energy drinks.
    /// </summary>
    [NonSerialized]
    public const string energyDrinkKey = "energyDrinkKey";

    /// <summary>
    /// IsEnergyDrinksSyncRequired flag.
    /// </summary>
    [NonSerialized]
    public const string isEnergyDrinksSyncRequired = "isEnergyDrinksSyncRequired";

    /// <summary>
    /// IsCoachSyncRequired flag.
    /// </summary>
    [NonSerialized]
    public const string isCoachSyncRequired = "isCoachSyncRequired";

    /// <summary>
    /// Identifier to check whether the facebook logout is in progress or not.
    /// </summary>
    [NonSerialized]
    public const string facebookLogoutInProgress = "facebookLogoutInProgress";

    /// <summary>
    /// Identifier whether logged into facebook or not.
    /// </summary>
    [NonSerialized]
    public const string isFacebookLogin = "isFacebookLogin";

    /// <summary>
    /// Identifier for daily challenges type.
    /// </summary>
    [NonSerialized]
    public const string daily = "daily";

    /// <summary>
    /// Identifier for exhibition type.
    /// </summary>
    [NonSerialized]
    public const string exhibition = "exhibition";

    /// <summary>
    /// Identifier for the reset in progress.
    /// </summary>
    [NonSerialized]
    public const string resetInProgress = "resetInProgress";

    /// <summary>
    /// Identifier for the userBuildVersion
    /// </summary>
    [NonSerialized]
    public const string userBuildVersion = "userBuildVersion";

    /// <summary>
    /// Identifier for the userBuildVersionSyncRequired
    /// </summary>
    [NonSerialized]
    public const string userBuildVersionSyncRequired = "userBuildVersionSyncRequired";

    /// <summary>
    /// Identifier for the current app version installed
    /// </summary>
    [NonSerialized]
    public const string installedVersion = "installedVersion";

    /// <summary>
    /// Identifier for the version parameter in lang dbs.
    /// </summary>
    [NonSerialized]
    public const string langDbsVersion = "langDbsVersion";

    /// <summary>
    /// Identifier whether to clear old promos, daily ..etc or not.
    /// </summary>
    [NonSerialized]
    public const string shouldClearOldPromos = "shouldClearOldPromos";
}
