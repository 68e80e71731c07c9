/*
 * Holds a fixed palette of named colours and an enum that selects some of them. Each colour is
 * built once, in the static initialiser, by passing a six-digit hex string to STCommon.HexToRGB.
 * presetToColour maps a Presets value to the field of the same name, so callers can store an enum
 * instead of a Color.
 */
using UnityEngine;

[System.Serializable]
public class ColourConfig  {


	public static readonly Color none = STCommon.HexToRGB("000000");
	public static readonly Color blue = STCommon.HexToRGB("0E4E8B");
	public static readonly Color green1 = STCommon.HexToRGB("009933");
	public static readonly Color green2 = STCommon.HexToRGB("33CC33");
	public static readonly Color green3 = STCommon.HexToRGB("00CC99");
	public static readonly Color green4 = STCommon.HexToRGB("669966");
	public static readonly Color training = STCommon.HexToRGB("9900CC");
	public static readonly Color live = STCommon.HexToRGB("003399");
	public static readonly Color tour = STCommon.HexToRGB("006633");
	
	
	
	
	
	public static readonly Color greyBg = STCommon.HexToRGB ("494F56");
	public static readonly Color greenBg = STCommon.HexToRGB ("006E3C");
	/// <summary>
	/// brown is built from the same hex string as greenBg, so the two fields are equal colours and
	/// Presets.Brown and Presets.GreenBg give the same result.
	/// </summary>
	public static readonly Color brown = STCommon.HexToRGB("006E3C");
	
	
	public static readonly Color officialsBlack = STCommon.HexToRGB ("333333");
	public static readonly Color officialsGreen = STCommon.HexToRGB ("003300");
	public static readonly Color officialsPurple = STCommon.HexToRGB ("663399");
	public static readonly Color officialsBlue = STCommon.HexToRGB ("1170B1");
	public static readonly Color officialsBrown = STCommon.HexToRGB ("633F2D");
	
	/// <summary>
	/// These shadow colours and the officials colours above have no Presets entry, so
	/// presetToColour can never return them; read them by field.
	/// </summary>
	public static readonly Color helevticaShadowGreen = STCommon.HexToRGB("009933");
	public static readonly Color helevticaShadowWhite = STCommon.HexToRGB("FFFFFF");
	public static readonly Color helevticaShadowBlue = STCommon.HexToRGB("FFFFFF");
	public static readonly Color helevticaShadowGrey = STCommon.HexToRGB("FFFFFF");
	public static readonly Color helevticaShadowDarkGreen = STCommon.HexToRGB("2F9A33");

	[System.Serializable]
	public enum Presets
	{
		None,
		Blue,
		Green1,
		Green2,
		Green3,
		Green4,
		Training,
		Live,
		Tour,
		GreyBg,	
		GreenBg,
		Brown,
	}

	public static Color presetToColour( Presets preset)
	{
		switch (preset) 
		{
			case Presets.None: 		 		return none;
			case Presets.Blue:				return blue;
			case Presets.Green1:			return green1;
			case Presets.Green2:			return green2;
			case Presets.Green3:			return green3;
			case Presets.Green4:			return green4;
			case Presets.Training:			return training;
			case Presets.Live:			return live;
			case Presets.Tour:			return tour;
			case Presets.GreyBg:			return greyBg;
			case Presets.GreenBg:			return greenBg;
			case Presets.Brown:			return brown;
		}
		// Reached only by a value outside the twelve named members, for example (Presets)99, which
		// gets default(Color) instead of an exception.
		return default(Color);
	}
}
