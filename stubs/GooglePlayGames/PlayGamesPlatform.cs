// Stand-in for the Google Play Games plug-in's platform. No Play Games service is reached here:
// sign-in is never granted, so the player stays signed out.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance { get { return instance; } }

        public PlayGamesLocalUser localUser { get { return user; } }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        // There is no signed-in player whose achievements could be shown.
        public void ShowAchievementsUI()
        {
        }
    }
}
