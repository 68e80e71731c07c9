// Stand-in for the MoPub ads SDK's entry point. No ad network is reached here.
public static class MoPub
{
    public static void reportApplicationOpen(string storeAppId)
    {
    }
}
