/// <summary>
/// Compile-time build constants: target flag, version string, build number and OS name.
/// </summary>
public static class BuildSettings
{
	public const bool BuildForSS = false;
	public const string version = "2.0.1";
	public const int buildNo = 1;
	public const string OS = "iOS";
}
