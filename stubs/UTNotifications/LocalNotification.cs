// Stand-in for the UTNotifications plug-in: a local notification as it was scheduled.
using System.Collections.Generic;

namespace UTNotifications
{
    public class LocalNotification
    {
        public int id;
        public int triggerInSeconds;
        public int intervalSeconds;
        public string title;
        public string text;
        public IDictionary<string, string> userData;
        public string notificationProfile;
    }
}
