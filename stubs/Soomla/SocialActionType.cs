// Stand-in for the Soomla Profile plug-in: the actions it can take on a social network.
namespace Soomla.Profile
{
    public enum SocialActionType
    {
        UPLOAD_IMAGE
    }
}
