// Stand-in for 2D Toolkit's tk2dSystem: the settings shared by all sprites; here only the platform
// (resolution set, e.g. "2x" or "4x") whose textures are loaded.
public static class tk2dSystem
{
    public static string CurrentPlatform { get; set; } = "";
}
