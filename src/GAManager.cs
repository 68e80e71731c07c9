/*
 * Builds colon-separated GameAnalytics design event names, each prefixed with the player's
 * spending segment, and also sends error events and first-purchase business events. All members
 * are static. purchaseManager and app must be assigned before the segment, purchase and login
 * helpers can use them. Round numbers and score types are mapped to short labels before being
 * joined into the event string.
 */
using System;
using Boo.Lang;

using GameAnalyticsSDK;

public static class GAManager
{
	[NonSerialized]
	public static PurchaseManager purchaseManager;
	[NonSerialized]
	public static App app;

	/// <summary>
	/// Prefers an explicit segment from the purchase manager, then Unpaid or Paid by purchase
	/// history. With no purchase manager it is null, and concatenating null adds nothing, so event
	/// names then begin with a colon.
	/// </summary>
	private static string userSegment{
		get{
			if(purchaseManager != null){
				if(!string.IsNullOrEmpty(purchaseManager.userSegment))
				{
					return purchaseManager.userSegment;
				}
				else if(!purchaseManager.hasPurchasedAnything())
				{
					return "Unpaid";
				}else{
					return "Paid";
				}
			}
			return null;
		}
	}

	[NonSerialized]
	static string[] roundNames6 = new string[]{"1","2","3", "QF","SF","F", "F"};

	[NonSerialized]
	static string[] roundNames5 = new string[]{"1","2","QF","SF","F", "F"};

	public static void logTrainingProgress(string levelId, string state)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"Training"+":"+"Level"+"-"+levelId+":"+state);
	}
	
	public static void logTrainingProgress(string levelId, string state, float attempts)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"Training"+":"+"Level"+"-"+levelId+":"+state, attempts);
	}
	
	public static void logTourProgress(string matchId, int levelId, string state, int totalRounds)
	{
		// Example: segment Paid, match m1, levelId 3, six rounds and state start give
		// Paid:tournament-m1:round-QF:start.
		GameAnalytics.NewDesignEvent(userSegment +":"+"tournament"+"-"+matchId+":"+ "round" +"-"+ (totalRounds != 5 ? roundNames6[levelId] : roundNames5[levelId])+":"+state);
	}
	
	public static void logTourProgress(string matchId, int levelId, string state, float remainingTokens, int totalRounds){
		GameAnalytics.NewDesignEvent(userSegment +":"+"tournament"+"-"+matchId+":"+ "round" +"-"+ (totalRounds != 5 ? roundNames6[levelId] : roundNames5[levelId])+":"+ state, remainingTokens);		
	}
	
	public static void logSeasonProgress(int seasonId, string state, float remainingTokens)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"season"+"-"+seasonId.ToString()+":"+state, remainingTokens);
	}
	public static void logSeasonProgress(int seasonId, string state)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"season"+"-"+seasonId.ToString()+":"+state);
	}

	public static void logTournamentEvent(string matchId, string eventId)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"tournament"+"-"+matchId+":"+eventId);
	}
	
	public static void logTournamentRankEvent(int rank)
	{
		GameAnalytics.NewDesignEvent(userSegment+":"+"achievedRank"+rank.ToString());
	}	


	public static void logPurchase(string purchaseSource, string purchasedItemType, string inAppId)
	{
		// Only the first purchase is reported, and the localized amount is cast to int.
		if((bool)purchaseManager.isFirstPurchase())
	    	GameAnalytics.NewBusinessEventGooglePlay(
	    				purchaseManager.getLocalizedProductCurrency(inAppId),
	    				(int)purchaseManager.getLocalizedProductAmount(inAppId),
	    				purchasedItemType, inAppId, purchaseSource);
	}

	//challenge, exhibitio, daily
	public static void logEventsProgress(String matchId, GameType gameType, string state, string eventType)
	{
		string gameLength = string.Empty;
		// An unknown score type leaves the label empty. Example: gameLength 3, scoreType games and
		// event type Exhibition give Paid:Exhibition:3-Game:matchId:state.
		switch (gameType.scoreType) 
		{
		case "sets":
			gameLength = "Set";
			break;
		case "games":
			gameLength = "Game";
			break;
		case "points":
			gameLength = "Point";
			break;
		}
		GameAnalytics.NewDesignEvent(userSegment+":"+eventType+":"+gameType.gameLength+"-"+gameLength+":"+matchId+":"+state);
	}

	public static void logLiveProgress(String matchId, GameType gameType, string state)
	{
		logEventsProgress(matchId, gameType, state, "Challenge");
	}

	public static void logExhibitionProgress(String matchId, GameType gameType, string state)
	{
		logEventsProgress(matchId, gameType, state, "Exhibition");
	}

	public static void logDailyProgress(String matchId, GameType gameType, string state)
	{
		logEventsProgress(matchId, gameType, state, "Daily");
	}

	public static void logLoginEvent(string sourceScene, string service, string playerId)
	{
		string sceneName = string.Empty;
		// For these two account scenes, the source is replaced by app.getPreviousView(2) before
		// mapping.
		if(sourceScene == "GarteNoCreateAccount" || sourceScene == "Gartenologin")
			sourceScene = app.getPreviousView(2);
		switch (sourceScene) {
		case "AnonymousLogin":
			sceneName = "ClubHouse";
			break;
		case "Login":
			sceneName = "LaunchScene";
			break;
		case "RankingScene":
			sceneName = "RankingScene";
			break;
		case "FriendsScene":
			sceneName = "FriendsScene";
			break;
		case "Gartenologin":
			sceneName = "Gartenologin";
			break;
		case "GarteNoCreateAccount":
			sceneName = "GarteNoCreateAccount";
			break;
		// Scenes not listed send no event.
		default:
			return;
		}				
		GameAnalytics.NewDesignEvent(userSegment+":"+"Login"+":"+sceneName+":"+service);
	}

	public static void logError(string error)
	{
		GameAnalytics.NewErrorEvent(GA_Error.GAErrorSeverity.Error, error);
	}

	public static void logCriticalError(string error)
	{
		GameAnalytics.NewErrorEvent(GA_Error.GAErrorSeverity.Critical, error);
	}

	public static void logCriticalError(string url, string response, string error)
	{
		// A null response or error becomes an empty string, giving three labelled lines: URL,
		// RESPONSE and Error.
		string errorMessage = 
			string.Format("URL: {0}\nRESPONSE: {1}\nError: {2}", url, 
		              (response == null ? string.Empty : response),
		              (error == null ? string.Empty : error));

		GameAnalytics.NewErrorEvent(GA_Error.GAErrorSeverity.Critical, errorMessage);
	}

	public static void logError(string url, string response, string error)
	{
		string errorMessage = 
			string.Format("URL: {0}\nRESPONSE: {1}\nError: {2}", url, 
		              (response == null ? string.Empty : response),
		              (error == null ? string.Empty : error));
		
		GameAnalytics.NewErrorEvent(GA_Error.GAErrorSeverity.Error, errorMessage);
	}

	/// <summary>
	/// Both click events use the tournament prefix with a fixed action suffix.
	/// </summary>
	public static void logEnergyDrinkBuyClickEvent(string matchId)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"tournament"+"-"+matchId+":"+"purchaseEnergyDrink");
	}
	
	public static void logRewardedVideoWatchClickEvent(string matchId)
	{
		GameAnalytics.NewDesignEvent(userSegment +":"+"tournament"+"-"+matchId+":"+"rewardedVideoPlayed");
	}    
}
