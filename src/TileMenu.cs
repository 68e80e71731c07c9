/// <summary>
/// RacquetPanel imports this namespace; the tile menu classes it uses (CenteredList, ItemRenderer,
/// TileData...) live in the global namespace.
/// </summary>
namespace TileMenu {
}
