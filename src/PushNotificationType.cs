/// <summary>
/// String constants for push notification types; each value equals its field name, so the text and
/// the identifier stay in step.
/// </summary>
[System.Serializable]
public class PushNotificationType  {
	public const string liveResultsScreen = "liveResultsScreen";
	public const string liveEventTile = "liveEventTile";
	public const string tourMainMenu = "tourMainMenu";
	public const string dailyChallengeInfo = "dailyChallengeInfo";
	public const string drawScreen = "drawScreen";
	public const string mainMenu = "mainMenu";
	public const string friendRank = "friendRank";
}
