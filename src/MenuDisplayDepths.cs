/// <summary>
/// Menu depth values; each indicator is derived from its popup: -310 from -300 and -399 from -400.
/// </summary>
public static class MenuDisplayDepths  {
	
	public static readonly float messagePopup = -300;
	public static readonly float activityIndicator = messagePopup - 10;
	
	public static readonly float autoLoginConflictPopup = -400;
	public static readonly float autoLoginConflictActivityIndicator = autoLoginConflictPopup + 1;
	
}
