/// <summary>
/// The two gender strings as constants, for comparing against stored gender text.
/// </summary>
[System.Serializable]
public class Gender  {
	public const string male = "male";
	public const string female = "female";
}
