/// <summary>
/// How much the end of a match is celebrated (MatchConfig.celebrationLevel): full celebration only in
/// a tour final.
/// </summary>
public static class CelebrationLevel
{
	public const int Minimal = 1;
	public const int Normal = 2;
}
