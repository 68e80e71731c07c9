// Stand-in for the Soomla Twitter provider. The game only names its namespace (a using directive),
// so this empty class is all that stands in for it.
namespace Soomla.Twitter
{
    public static class TwitterProvider
    {
    }
}
