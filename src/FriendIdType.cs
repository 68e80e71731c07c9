/// <summary>
/// Holds the id-type string facebook as a constant so code can compare against one shared value.
/// </summary>
[System.Serializable]
public class FriendIdType  {
	public const string facebook = "facebook";
}
