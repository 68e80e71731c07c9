// Stand-in for the Soomla Profile plug-in's entry point. It starts, but no social network is
// reached here: sign-in is never granted and nothing is posted, so each call reports failure.
namespace Soomla.Profile
{
    public static class SoomlaProfile
    {
        public static void Initialize()
        {
            ProfileEvents.OnSoomlaProfileInitialized?.Invoke();
        }

        public static void Login(Provider provider)
        {
            ProfileEvents.OnLoginFailed?.Invoke(provider, "Sign-in is not available.", null);
        }

        public static void UploadImage(Provider provider, string message, string fileName, UnityEngine.Texture2D texture, string payload, object reward)
        {
            ProfileEvents.OnSocialActionFailed?.Invoke(provider, SocialActionType.UPLOAD_IMAGE, "Not signed in.", null);
        }
    }
}
