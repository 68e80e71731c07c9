using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Defaults
{
	/// <summary>
	/// Defaults read when a setting is missing. Each is evaluated once, when the class is first
	/// used, so installDate records that moment rather than each lookup.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable settings = new Hash {

		{ "version", 0 },
		{ "soundVolume", 1 },
		{ "soundToggle", 1 },
		{ "tutorialCompleted", 0 },
		{ "timesOpened", 0 },
		{ "firstMatchPlayed", 0 },
		{ "installDate", timestamp.now() },
		{ "show2012Slams", 0 },

		{ "playersDownloaded", timestamp.forDate(AppConfig.buildDate) },
		{ "configDownloaded", timestamp.forDate(AppConfig.buildDate) },
		{ "promosDownloaded", 0 },
		{ "menToursDownloaded",  0},
		{ "womenToursDownloaded",  0},
		
		{ "ratingComplete", 0 }, //  0 - Not Rated, 1 - Rated
		{ "requestRatingIn", 0 }, // Time in seconds to request in-app rating
		{ "timesRatingShown", 0 }, // Times the rating has been shown
		{ "matchesWon", 0 }, // Matches Won at Daily - Only for request store review
		{ "matchesLost", 0 }, // Matches Lost at Daily - Only for request store review
		{ "matchWinCount", 0 },
		{ "matchLoseCount", 0 },
		
		{ "unpurchasedRatingShown", 0 }, // 0 - rating not shown yet, 1 - rating has been shown after unpurchased item 
		{ "facebookLoginShown", 0 }, // 0 - not shown yet, 1 - facebook login has been shown 
		{ "quickTutorialShown", 0 }, // 0 - not shown yet, 1 - quick tutorial has been shown 
		{ "rewardVideoCoachInteractionShown", 0 }, // 0 - hasn't shown, 1 - has shown 
		{ "isRewardVideoShown", 0 }, // 0 - hasn't shown, 1 - has shown 
		{ "mainMenuPosition", 1 },
		{ "worldDomMenuPosition", 0 }, // 0 - Not ever clicked, 1 - Clicked
		{ "PracticeMenuPosition", 0 }, // 0 - Not ever clicked, 1 - Clicked
		{ "clubMenuPosition", 1 }, // 0 - Not ever clicked, 1 - Clicked
		{ "storeMenuPosition", 0 }, // 0 - Not ever clicked, 1 - Clicked
		{ "dailyNewTrophyCount", 0 },
		{ "dailyNewTrophyBest", 0 }, // best potential daily ranking
		
		{ "friendChallengesLastSync", 0 }, // Last sync time with backend for friend challenges
		{ "slamAus2012MenuPosition", 0 },
		{ "slamFra2012MenuPosition", 0 },
		{ "slamEng2012MenuPosition", 0 },
		{ "slamUsa2012MenuPosition", 0 },
		
		{ "slamAus2013WomenMenuPosition", -1 },
		{ "slamFra2013WomenMenuPosition", -1 },
		{ "slamEng2013WomenMenuPosition", -1 },
		{ "slamUsa2013WomenMenuPosition", -1 },
		{ "slamAus2013MenMenuPosition", -1 },
		{ "slamFra2013MenMenuPosition", -1 },
		{ "slamEng2013MenMenuPosition", -1 },
		{ "slamUsa2013MenMenuPosition", -1 },
		{ "shoesMenuPosition", 3 },
		{ "racquetMenuPosition", 7 },
		
		{ "lastRetentionLocalNotificationId", 0 },
		{ "lastFriendChallengeLocalNotificationId", 0 },
		{ "lastFriendChallengeId", 0 },
		
		{ "proStoreSlamsMenuPosition", 0 },
		{ "proStoreRaquetsMenuPosition", 0 },
		{ "proStoreWorldDomMenuPosition", 0 },
		{ "proStoreBallsMenuPosition", 0 },
			
		{ "TokensForTournament", 0 },
		{ "WildCardsForTournament", 0 },
		{ "TokenSyncRequired", 0 },
		{ "WildCardSyncRequired", 0 },
		
		{ "pushNotificationStatus", 1 }, // 0 off , 1 on
		{ "pushNotificationSyncRequired", 0 }, // 0 Not required, 1 required
		
		{ "tokensAndWildCardCompensated", 0 },
		{ "tokensAndWildCardCompensationRequested", 0 },

		{ "resetTourSyncRequired", 0}, // local variable to check if to sync
		
		{ "energyDrinkKey", 0 },
		{ "isEnergyDrinksSyncRequired", 0 },
		
		{ "isCoachSyncRequired", 0 },

		{ "exhibitionMatchCount", 0 },
		{ "dailyChallengeMatchCount", 0 },
		
		// used only for default avatar case
		{ "propackPromotion", 0}, // 0 = normal promotor, 1 = Reversed
		{ "elitePackPromotion", 0}, // 0 = normal promotor, 1 = Reversed
		{ "dominatorPackPromotion", 0}, // 0 = normal promotor, 1 = Reversed
		{ "beacherPackPromotion", 0}, // 0 = normal promotor, 1 = Reversed
		
		{ "challengePlayedCount", 0 },
		{ "tournamentPlayedCount", 0 },
		{ "showPromotionAd", 0 },
		
		{ "nameUpdationCompleted", 0 },
		{ "customizationCompleted", 1 },
		{ "unlockInitial7TrainingLevel", 1 },
		{ "lastCoachMessageId", 0 },
		{ "welcomeMessageShown", 0 },
		{ "userEnergy", 100 },
		{ "lastEnergyRegenerateTimeStamp", 0 },
		{ "energyRegenerateRemainingTimeBeforeEnteringTour", 0 },
		{ "firstCoachAvailableEmailWait", 2 },
		{ "coachAvailableEmailWait", 0 },
		{ "shouldShowTrainingCompleteMessage", 0 },
		{ "shouldCheckRankChangeMessage", 0 },
		{ "shouldCheckForLowEnergyMessage", 0 },
		{ "shouldShowSeasonCompleteMessage", 0 },
		{ "shouldShowDailyChallengeMessage", 1 },

		{ "lostMatchesCounterForRacquetUpsellMessage", 5 },
		{ "lostMatchesCounterForShoesUpsellMessage", 7 },
		{ "wonMatchesCounterForLoginMessage", 5 },
	
		{ "shouldShowResetGameMessage", 0 },

		{ "canShowRatingPromptAfterSecondRound", 0 },
		{ "shouldShowRatingPromptForRankAchieved20", 1 },
		{ "shouldShowRatingPromptForRankAchieved10", 1 },
		{ "shouldShowRatingPromptForRankAchieved1", 1 },
		
		{ "toursPlayedCountForPushNotifications", 0 },
		{ "shouldClearOldPromos", 1 },
		{ "appLanguageIndex", 0 },
	};
	
	/// <summary>
	/// String-valued defaults are kept apart from the numeric settings above.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable textSettings = new Hash {
		{ "buildURL", String.Empty },
	};
	
	/// <summary>
	/// Purchase and daily-run counters default to 0, meaning nothing given or run yet.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable purchaseSettings = new Hash {
		// Purchased Balls Related
		{ "lastBallTime", 0 },
		{ "currentBallCap", 0 },
		
		// Gift Ball Related
	    { "worldDomWelcomeBonusGiven", 0 },
		{ "slamsWelcomeBonusGiven", 0 },
		{ "facebookLoginBonusGiven", 0 },
		{ "friendsChallengePurchasedBonusGiven", 0 },
		
		// Daily Challenge Related
		{ "dailyChallengeLastRunDay", 0 },
		{ "dailyChallengeRunCount", 0 },
	};
	
	/// <summary>
	/// playerGender starts empty. DailyStore filters every query by this value, so challenges
	/// stored before a gender is chosen are kept under the empty gender.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable accountSettings = new Hash {
		{ "displayName", "Anonymous" },
		{ "firstName", String.Empty },
		{ "lastName", String.Empty },
		{ "playerId", String.Empty },
		{ "trophy", "http://link/to/image.png" },
		{ "playerGender", String.Empty },
	};
	
	/// <summary>
	/// Colours are six hex digits without a leading '#'. Other values are names looked up
	/// elsewhere, and backhandHands is text, not a number.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable avatarSettings = new Hash {
		{ "handed", "right" },
		{ "backhandHands", "2" },
		{ "hairStyle", "medium" },
		{ "headGear", "none" },
		{ "skinColour", "F4B475" },
		{ "hairColour", "A47235" },
		{ "hatColour", "FFFFFF" },
		{ "kitColour", "FFFFFF" },
		{ "kitSecondaryColour", "BC4251" },
		{ "racquet", "standard" },
		{ "shoes", "stickBasic" },
		{ "clothes", "M_F_standard" },
	};
}
