// Stand-in for the GameAnalytics SDK: the severities of an error event.
namespace GameAnalyticsSDK
{
    public class GA_Error
    {
        public enum GAErrorSeverity
        {
            Error,
            Critical
        }
    }
}
