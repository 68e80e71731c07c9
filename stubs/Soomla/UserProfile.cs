// Stand-in for the Soomla Profile plug-in: the profile of a signed-in user.
namespace Soomla.Profile
{
    public class UserProfile
    {
    }
}
