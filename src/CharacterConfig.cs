/*
 * Declares the character appearance options as shared static strings: hair styles, headwear, and
 * skin and hair colours. It also builds head presets from them, each pairing one hair style with
 * one headwear value or none.
 */
using System;

[Serializable]
public class CharacterConfig
{
	public static string maleShort = "short";

	public static string maleMullet = "mullet";

	public static string maleSpiky = "spiky";

	public static string maleMedium = "medium";

	public static string maleCurly = "curly";

	public static string maleBald = "bald";

	public static string femaleBun = "bun";

	public static string femalePonytail = "ponytail";

	/// <summary>
	/// Male and female short hair share the string "short", and medium styles share "medium", so
	/// these strings alone don't say which body they belong to.
	/// </summary>
	public static string femaleShort = "short";

	public static string femalePlait = "plait";

	public static string femaleBig = "big";

	public static string femaleMedium = "medium";

	public static string band = "band";

	public static string visor = "visor";

	public static string cap = "cap";

	public static string none = "none";

	/// <summary>
	/// Static initializers run in textual order, so the hair and headwear strings above are already
	/// set when these constructors run; moving these fields above those strings would pass null.
	/// Reassigning a string field later does not change the value a preset was built with.
	/// </summary>
	public static HeadConfig femaleConfigBun = new HeadConfig(femaleBun, none);

	public static HeadConfig femaleConfigPonytail = new HeadConfig(femalePonytail, none);

	public static HeadConfig femaleConfigShort = new HeadConfig(femaleShort, none);

	public static HeadConfig femaleConfigPlait = new HeadConfig(femalePlait, none);

	public static HeadConfig femaleConfigCap = new HeadConfig(femalePonytail, cap);

	public static HeadConfig femaleConfigVisor = new HeadConfig(femaleBun, visor);

	public static HeadConfig femaleConfigBand = new HeadConfig(femalePonytail, band);

	public static HeadConfig maleConfigMedium = new HeadConfig(maleMedium, none);

	public static HeadConfig maleConfigSpiky = new HeadConfig(maleSpiky, none);

	public static HeadConfig maleConfigShort = new HeadConfig(maleShort, none);

	public static HeadConfig maleConfigMullet = new HeadConfig(maleMullet, none);

	public static HeadConfig maleConfigCap = new HeadConfig(maleShort, cap);

	public static HeadConfig maleConfigVisor = new HeadConfig(maleMedium, visor);

	public static HeadConfig maleConfigBand = new HeadConfig(maleMedium, band);

	/// <summary>
	/// Colours are six hex digits with no leading #; the fields are public and not readonly, so any
	/// code can replace them.
	/// </summary>
	public static string skinColor1 = "DDA580";

	public static string skinColor2 = "FAB47D";

	public static string skinColor3 = "E09969";

	public static string skinColor4 = "A57948";

	public static string skinColor5 = "82582E";

	public static string skinColor6 = "583B1B";

	public static string hairColor1 = "666666";

	public static string hairColor2 = "FFCC66";

	public static string hairColor3 = "996633";

	public static string hairColor4 = "993300";

	public static string hairColor5 = "663300";

	public static string hairColor6 = "000000";
}
