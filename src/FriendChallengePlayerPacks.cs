/// <summary>
/// String constants naming two player-pack values, kept in one place so comparisons use identical
/// text.
/// </summary>
[System.Serializable]
public class FriendChallengePlayerPacks  {
	public const string opponents = "opponents";
	public const string basic = "basic";
}
