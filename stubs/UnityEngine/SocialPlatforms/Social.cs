// Stand-in for the engine's UnityEngine.Social and UnityEngine.SocialPlatforms (GameCenter): the local
// user is never signed in; Authenticate and LoadFriends call back false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
    }

    public class LocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "";
        public IUserProfile[] friends => new IUserProfile[0];
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void LoadFriends(Action<bool> callback)
        {
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        /// <summary>
        /// The body is empty, so the flag has no effect here, while the engine's Game Center
        /// platform uses it to show its banner when an achievement is completed.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
    }
}
