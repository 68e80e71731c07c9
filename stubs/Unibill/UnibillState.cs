// Stand-in for the Unibill in-app billing plug-in: the state it reports when it is ready.
namespace Unibill
{
    public enum UnibillState
    {
        SUCCESS,
        SUCCESS_WITH_ERRORS,
        CRITICAL_ERROR
    }
}
