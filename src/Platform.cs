[System.Serializable]
public class Platform  {
	public const string desktop = "desktop";
	public const string ios = "ios";
	public const string android = "android";
	
	/*
	 * this device generation naming convention aims to convert all device flavours
	 * into categories to simplify targetting
	 */
	public const string google = "google";
	/// <summary>
	/// These store-family keys sit alongside the OS keys desktop, ios and android.
	/// </summary>
	public const string amazon = "amazon";
	public const string samsung = "samsung";
	public const string playbook = "playbook";
	public const string blackberry = "blackberry";
	
}
