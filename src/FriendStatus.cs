/// <summary>
/// String constants for friend relationship states and the actions on them; being const, they are
/// compiled into each caller.
/// </summary>
[System.Serializable]
public class FriendStatus  {
	public const string respond = "respond";
	public const string accept = "accept";
	public const string decline = "decline";
	public const string cancel = "cancel";
	public const string none = "none";
	public const string friend = "friend";
	public const string requested = "requested";
	public const string stranger = "stranger";
}
