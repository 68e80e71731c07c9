// Stand-in for the UTNotifications plug-in's manager. No device shows notifications here: it keeps
// what it is told (the scheduled notifications, the badge, the enabled switch) and never receives
// a push registration or a notification.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        private static readonly Manager instance = new Manager();
        private readonly Dictionary<int, LocalNotification> scheduled = new Dictionary<int, LocalNotification>();
        private int badge;
        private bool notificationsEnabled = true;

        public static Manager Instance { get { return instance; } }

        public event Action<string, string> OnSendRegistrationId;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

        /// <summary>
        /// The notifications scheduled and not cancelled, by id.
        /// </summary>
        public IReadOnlyDictionary<int, LocalNotification> ScheduledNotifications { get { return scheduled; } }

        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            return true;
        }

        public void SetBadge(int badgeNumber)
        {
            badge = badgeNumber;
        }

        public int GetBadge()
        {
            return badge;
        }

        public bool NotificationsEnabled()
        {
            return notificationsEnabled;
        }

        public void SetNotificationsEnabled(bool enabled)
        {
            notificationsEnabled = enabled;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            ScheduleNotificationRepeating(triggerInSeconds, 0, title, text, id, userData, notificationProfile);
        }

        public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            scheduled[id] = new LocalNotification {
                id = id,
                triggerInSeconds = firstTriggerInSeconds,
                intervalSeconds = intervalSeconds,
                title = title,
                text = text,
                userData = userData,
                notificationProfile = notificationProfile
            };
        }

        public void CancelNotification(int id)
        {
            scheduled.Remove(id);
        }

        public void CancelAllNotifications()
        {
            scheduled.Clear();
        }

        // Nothing is shown on a screen here, so there is nothing to hide.
        public void HideNotification(int id)
        {
        }

        public void HideAllNotifications()
        {
        }
    }
}
