// Stand-in for the Google Play Games plug-in: the player on this device, who is never signed in,
// so has no id, name or friends.
using System;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : PlayGamesUserProfile
    {
        private static readonly PlayGamesUserProfile[] noFriends = new PlayGamesUserProfile[0];

        public string userName { get { return string.Empty; } }

        public PlayGamesUserProfile[] friends { get { return noFriends; } }

        public void LoadFriends(Action<bool> callback)
        {
            callback(false);
        }
    }
}
