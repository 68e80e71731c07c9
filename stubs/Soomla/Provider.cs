// Stand-in for the Soomla Profile plug-in: the social networks it can sign in to.
namespace Soomla.Profile
{
    public enum Provider
    {
        TWITTER
    }
}
