/// <summary>
/// Court surface names a VenueConfig carries.
/// </summary>
public static class Surfaces
{
	public const string hard = "hard";
	public const string grass = "grass";
}
