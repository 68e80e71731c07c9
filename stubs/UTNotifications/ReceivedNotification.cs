// Stand-in for the UTNotifications plug-in: a notification the device has delivered to the game.
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public ReceivedNotification(IDictionary<string, string> userData)
        {
            this.userData = userData;
        }

        public readonly IDictionary<string, string> userData;
    }
}
