// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace. The game only imports the namespace
// (ScoreConfig.cs) and calls none of its members, so the class is empty.
namespace Facebook.MiniJSON
{
    public static class Json
    {
    }
}
