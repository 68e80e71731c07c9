// Stand-in for the uniSWF Flash player's other namespaces (pumpkin.events, UniSWF, LibUniSWF). The game only
// imports them, so each holds one internal marker type that makes the namespace exist.
namespace pumpkin.events
{
    internal static class NamespaceMarker { }
}

namespace UniSWF
{
    internal static class NamespaceMarker { }
}

namespace LibUniSWF
{
    internal static class NamespaceMarker { }
}
