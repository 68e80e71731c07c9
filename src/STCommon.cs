using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Where the databases live, and colour conversions between Color and the forms stored in the
/// databases and sent to the server: hex text without '#' (RRGGBB, or RRGGBBAA) and 0xRRGGBB
/// integers.
/// </summary>
public static class STCommon
{
	/// <summary>
	/// The folder of the databases, ending in a separator.
	/// </summary>
	public static string connectionString
	{
		get { return Application.persistentDataPath + Path.DirectorySeparatorChar; }
	}

	public static Color HexToRGB(string hex)
	{
		return DecimalToColor(int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
	}

	public static string RGBToHex(Color color)
	{
		return ColorToDecimal(color).ToString("X6", CultureInfo.InvariantCulture);
	}

	public static string RGBAToHex(Color color)
	{
		return RGBToHex(color) + toByte(color.a).ToString("X2", CultureInfo.InvariantCulture);
	}

	public static Color DecimalToColor(int rgb)
	{
		return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
	}

	public static int ColorToDecimal(Color color)
	{
		return (toByte(color.r) << 16) | (toByte(color.g) << 8) | toByte(color.b);
	}

	private static int toByte(float component)
	{
		return Mathf.Clamp(Mathf.RoundToInt(component * 255f), 0, 255);
	}
}
