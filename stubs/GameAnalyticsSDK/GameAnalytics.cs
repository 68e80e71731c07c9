// Stand-in for the GameAnalytics SDK: no analytics service is reached here, so events go nowhere.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType)
        {
        }

        public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message)
        {
        }
    }
}
