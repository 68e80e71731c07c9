// Stand-in for the DayDreamFlash Flash library's namespace. The game only imports it, so it holds one
// internal marker type that makes the namespace exist.
namespace DayDreamFlash
{
    internal static class NamespaceMarker { }
}
