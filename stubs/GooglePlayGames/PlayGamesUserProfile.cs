// Stand-in for the Google Play Games plug-in: a player's profile.
namespace GooglePlayGames
{
    public class PlayGamesUserProfile
    {
        public string id { get { return string.Empty; } }
    }
}
