/// <summary>
/// The ways the user can control the player's shots (MatchConfig.userControlMethod).
/// </summary>
public static class UserControlOptions
{
	public const int touch = 0;
	public const int mouse = 1;
	public const int trackpad = 2;
	public const int keyboard = 3;
}
