/*
 * Wraps UTNotifications to schedule local notifications, track the device push registration and
 * collect deep-link targets from received notifications. The constructor hooks the registration
 * and receive events on mobile only, then initialises the manager, which also cancels the four
 * listed local notification kinds. scheduledNotification looks up localized texts and fills
 * placeholders from the player account and, once training has started, from the current tour draw.
 * It attaches a deep-link payload that getNotifications later reads back from buffered received
 * notifications.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class PushNotificationManager
{
	/// <summary>
	/// Set only by the registration event, so it stays null until the platform reports an id, and
	/// off mobile no handler is attached.
	/// </summary>
	public string provider;
	public string token;
	
	private UTNotifications.Manager notificationsManager;
	private bool m_notificationsEnabled;
	private List<UTNotifications.ReceivedNotification> m_receivedNotifications;

	private App app;
	/// <summary>
	/// These placeholder values persist across schedules: getCurrentTourDetails overwrites them,
	/// and otherwise the last values, or the initial null and "N/A", are used.
	/// </summary>
	private string tourTitle;
	private string tourRound = "N/A";
	private string opponentLastName;
	private string notificationProfile = "stick_tennis_tour_profile";
	
	public PushNotificationManager(App appRef) 
	{
		app = appRef;
		notificationsManager = UTNotifications.Manager.Instance;
		m_receivedNotifications = new List<UTNotifications.ReceivedNotification>();
		if (StickTennis.isMobile()) {
			notificationsManager.OnSendRegistrationId += onRegisterationTokenReceived;
		  notificationsManager.OnNotificationsReceived += onNotificationsReceived;
		}
		initialize();
	}
	
	private void initialize()
	{
		// Initialize push notifications manager
    bool registered = notificationsManager.Initialize(true, 0, false);
    notificationsManager.SetBadge(0);
    m_notificationsEnabled = notificationsManager.NotificationsEnabled();
    cancelInvalidLocalNotifications();
	}
	
	private Dictionary<string, string> getNotificationData(LocalUTNotification notification)
	{
			Dictionary<string, string> data = new Dictionary<string, string>();	
			JSONClass userData = new JSONClass();
			// Only ActiveTournament opens the draw screen; every other kind falls back to the main
			// menu.
			switch (notification) {
				case LocalUTNotification.ActiveTournament:
				userData.Add("menuDeeplink", new JSONData("drawScreen"));
				break;
				
			default:
				userData.Add("menuDeeplink", new JSONData("mainMenu"));
				break;
			}
			// The payload is a JSON string under "data", such as {"menuDeeplink":"drawScreen"};
			// getNotifications parses this same shape back.
			data.Add("data", userData.ToString());
		return data;
	}
	
	public virtual void scheduledNotification(LocalUTNotification notification, int triggerInSeconds, int repeatAfterSeconds)
	{
		// The enum value doubles as the notification id, so each kind holds one slot, and
		// cancelling it first replaces any earlier schedule of that kind.
		int notificationId = System.Convert.ToInt32(notification);
		cancelNotification(notificationId);
		int currentTrainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel();
	
		// At training level 0 the tour lookup is skipped, and placeholders use whatever round,
		// event and opponent values were stored before.
		if (currentTrainingLevel != 0)
			getCurrentTourDetails();
	
		// String keys derive from the enum name, so FullEnergy reads FullEnergyNotificationTitle
		// and FullEnergyNotificationDescription.
		string title = StringsStore.Get(string.Format("{0}NotificationTitle", notification.ToString()));
		title = populateNotificationPlaceholders(title);
		string body = StringsStore.Get(string.Format("{0}NotificationDescription", notification.ToString()));
		body = populateNotificationPlaceholders(body);
		Dictionary<string, string> data = getNotificationData(notification);
		
		if (repeatAfterSeconds > 0) 
		{
			notificationsManager.ScheduleNotificationRepeating(triggerInSeconds, repeatAfterSeconds, title, body, notificationId, data, notificationProfile);
		}
		else {
			notificationsManager.ScheduleNotification(triggerInSeconds, title, body, notificationId, data, notificationProfile);
		}
	}
	
	protected virtual void onNotificationsReceived(IList<UTNotifications.ReceivedNotification> receivedNotifications)
	{
		m_receivedNotifications.AddRange(receivedNotifications);
	}

	protected virtual void onRegisterationTokenReceived(string providerName, string registrationId)
	{
		provider = providerName;
		token = registrationId;
	}
	
	
	// Library's Wrapper functions
	public virtual void setNotificationsEnabled(bool enabled) 
	{
		notificationsManager.SetNotificationsEnabled(enabled);
		m_notificationsEnabled = notificationsManager.NotificationsEnabled();
	}

	public virtual void incrementBadge() 
	{
		int currentBadgeNumber = notificationsManager.GetBadge();
		notificationsManager.SetBadge(currentBadgeNumber + 1);
	}

	public virtual void cancelNotification(int id) 
	{
		notificationsManager.CancelNotification(id);
	}

	public virtual void cancelAllNotifications() 
	{
		notificationsManager.CancelAllNotifications();
		notificationsManager.SetBadge(0);
		m_receivedNotifications.Clear();
	}

	public virtual void hideNotification(int id) 
	{
		notificationsManager.HideNotification(id);
	}

	public virtual void hideAllNotifications() 
	{
		notificationsManager.HideAllNotifications();
		m_receivedNotifications.Clear();
	}

	public virtual List<string> getNotifications()
	{
		// The buffer is cleared after any non-empty pass, even when entries fail to parse, so each
		// received notification is reported at most once.
		if (m_receivedNotifications != null && m_receivedNotifications.Count > 0) 
		{
			List<string> receivedNotificationsDeeplink = new List<string>();
			for (int i = 0; i < m_receivedNotifications.Count; i++) 
			{
				UTNotifications.ReceivedNotification receivedNotification = m_receivedNotifications[i];
				if (receivedNotification != null) 
				{
					var userData = receivedNotification.userData;
					if (userData != null) 
					{
						try
						{
							// Reads the payload written by getNotificationData, and a malformed
							// entry is logged and skipped; three received with one unparsable
							// yields two deep links.
							string deeplink = JSON.Parse(userData["data"])["menuDeeplink"];
							receivedNotificationsDeeplink.Add(deeplink);
						}
						catch (System.Exception e)
						{
							Debug.Log(string.Format("UTN: getNotifications: Notification data parsing failed with error: {0}", e.ToString()));
						}
					}
				}
			}
			m_receivedNotifications.Clear();
			// Returns null rather than an empty list when nothing yields a deep link.
			return receivedNotificationsDeeplink.Count > 0? receivedNotificationsDeeplink : null;
		}
		return null;
	}

	public virtual bool IsNotificationsEnabled() 
	{
		return m_notificationsEnabled;
	}
	
	public virtual void cancelInvalidLocalNotifications()
	{
		cancelNotification(System.Convert.ToInt32(LocalUTNotification.FullEnergy));
		cancelNotification(System.Convert.ToInt32(LocalUTNotification.ActiveTournament));
		cancelNotification(System.Convert.ToInt32(LocalUTNotification.GenericThreeTournaments));
		cancelNotification(System.Convert.ToInt32(LocalUTNotification.GenericFourTournaments));
	}
	
	private string populateNotificationPlaceholders(string notificationText)
	{
		PlayerAccount playerAccount = app.storeManager.accountStore.playerAccount;
		// With no last name, the display name fills both user placeholders. Otherwise the
		// character name is the first and last name joined by a space.
		string userLastName = (playerAccount.lastName == null)? playerAccount.displayName : playerAccount.lastName;
		string userCharName = (playerAccount.lastName == null)? playerAccount.displayName : string.Format("{0} {1}", playerAccount.firstName, playerAccount.lastName);

		if (notificationText.Contains("[USER LAST NAME]"))
			notificationText = notificationText.Replace("[USER LAST NAME]", userLastName);
		if (notificationText.Contains("[OPPONENT LAST NAME]"))
			notificationText = notificationText.Replace("[OPPONENT LAST NAME]", opponentLastName);
		if (notificationText.Contains("[ROUND]"))
			notificationText = notificationText.Replace("[ROUND]", tourRound);
		if (notificationText.Contains("[EVENT NAME]"))
			notificationText = notificationText.Replace("[EVENT NAME]", tourTitle);
		if (notificationText.Contains("[USER CHARACTER NAME]"))
			notificationText = notificationText.Replace("[USER CHARACTER NAME]", userCharName);
		return notificationText;
	}
	
	private void getCurrentTourDetails()
	{
		List<TournamentResult> result = app.storeManager.progressStore.getPlayerCurrentTourStats();
		int matchId = 0;
		int seasonId = 0;
		int rank = 64;
		SeedConfig opponent = null;
		
		if (result != null)
		{
			rank = result[0].rank;
			
			// Only the first result is read to pick the next tour. A tournamentId of 28 moves to
			// match 1 of the next season, and any other id moves to the next match of the same
			// season, so season 3 with tournament 5 looks up season 3, match "6". With no results,
			// match 1 of the current season is used.
			if (result[0].tournamentId == 28)
			{
				seasonId = result[0].seasonId + 1;
				matchId = 1;
			}
			else
			{
				seasonId = result[0].seasonId;
				matchId = result[0].tournamentId + 1;
			}			
		}
		else
		{
			seasonId = app.storeManager.tourService.getCurrentSeasonId();
			matchId = 1;
		}
		Tour tour = app.storeManager.tourStore.retrieveTour(seasonId, matchId.ToString());
		
		matchId = int.Parse(tour.matchId);
		tourTitle = tour.title;
		TourDrawStatus status = app.storeManager.tourStore.retrieveDrawStatus(tour);
		
		if(status != null)
		{
			tourRound = TourProgress.roundTitle(status.currentRound, status.totalRounds);
			
			// The loops below treat adjacent nodes of the current round as opponents.
			List<DrawNode> data = status.rounds[status.currentRound];
			int i = 0;
			
			// From R1 through QF, only the half holding the player is scanned, four nodes per step
			// as two pairs; 16 nodes in the lower half checks i = 8 and 12.
			if(status.currentRound >= TourProgress.Round.R1(status.totalRounds) && status.currentRound <= TourProgress.Round.QF(status.totalRounds))
			{
				int start = 0;
				int end = 0;
				
				if (status.isPlayerInUpperHalf)
				{
					start = 0;
					end = data.Count/2;
				}
				else
				{
					start = data.Count/2;
					end = data.Count;
				}
				for ( i = start; i < end; i +=4)
				{
					if (data[i].player.isYou)					{ opponent = data[i+1].player; break; }
					if (data[i+1].player.isYou)	{ opponent = data[i].player; break; }
					if (data[i+2].player.isYou)	{ opponent = data[i+3].player; break; }
					if (data[i+3].player.isYou)	{ opponent = data[i+2].player; break; }
				}
			}
			else
			{
				for ( i = 0; i < data.Count; i +=2)
				{
					if (data[i].player.isYou)					{ opponent = data[i+1].player; break; }
					if (data[i+1].player.isYou)	{ opponent = data[i].player; break; }
				}	
			}
		}
		// Falls back to "N/A" when there is no draw status or the player is not found in the
		// round.
		opponentLastName = (opponent != null) ? opponent.player.shortName : "N/A";
	}	
}
