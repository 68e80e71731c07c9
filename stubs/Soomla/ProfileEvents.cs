// Stand-in for the Soomla Profile plug-in: the handlers it calls back, set by the game.
using System;

namespace Soomla.Profile
{
    public static class ProfileEvents
    {
        public static Action OnSoomlaProfileInitialized;
        public static Action<Provider, string> OnLoginStarted;
        public static Action<UserProfile, string> OnLoginFinished;
        public static Action<Provider, string> OnLoginCancelled;
        public static Action<Provider, string, string> OnLoginFailed;
        public static Action<Provider, SocialActionType, string> OnSocialActionStarted;
        public static Action<Provider, SocialActionType, string> OnSocialActionFinished;
        public static Action<Provider, SocialActionType, string> OnSocialActionCancelled;
        public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed;
    }
}
