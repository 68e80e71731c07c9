// Stand-in for the Facebook SDK's MiniJSON helper. The game only names its namespace (a using
// directive), so this empty class is all that stands in for it.
namespace Facebook.MiniJSON
{
    public static class Json
    {
    }
}
