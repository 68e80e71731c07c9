/*
 * Racquet colours plus reach, timing window, power, accuracy and display values. A new Racquet
 * starts from built-in defaults. The DataRow constructor runs the default constructor first, then
 * rowToEntity replaces every field from the row.
 */
using SimpleJSON;
using UnityEngine;

/**
 *  Based on item defined in Store database
 */
[System.Serializable]
public class Racquet
{
	public string id;
	public Color highlightColour;
	public Color lowlightColour;
	public double serveOptimalReach;
	public double optimalReach;
	public double maximumReach;
	public double optimalWindow;
	public double maximumWindow;
	public double powerFactor;
	public double accuracyFactor;
	public double displayPower;
	public double displayAccuracy;
	
	/// <summary>
	/// Defaults are a red highlight, a dark red lowlight, reach 0.05 for serves, 1 optimal and 3
	/// maximum, windows of 4 and 16, factors of 1 and display values of 2; the float literals widen
	/// to double.
	/// </summary>
	public Racquet()
	{
		highlightColour = STCommon.HexToRGB("FF0000"); // hex default red
		lowlightColour =  STCommon.HexToRGB("9A1A1A");	// hex default dark red
		serveOptimalReach = 0.05f;
		optimalReach = 1.0f;
		maximumReach = 3.0f;
		optimalWindow = 4.0f;
		maximumWindow = 16.0f;
		
		powerFactor = 1.0f;
		accuracyFactor = 1.0f;
		displayPower = 2.0f;
		displayAccuracy = 2.0f;
	}
	
	public Racquet(DataRow row) : this()
	{
		rowToEntity(row);
	}
	
	virtual public Racquet rowToEntity(DataRow row)
	{
		id = (string) row["id"];
        // The row stores colours as integers, decoded by STCommon.DecimalToColor, whereas the
        // defaults above use hex strings.
        highlightColour = STCommon.DecimalToColor((int) row["highlightColour"]);
        lowlightColour = STCommon.DecimalToColor((int) row["lowlightColour"]);
        serveOptimalReach = (double) row["serveOptimalReach"];
        optimalReach = (double) row["optimalReach"];
        maximumReach = (double) row["maximumReach"];
        optimalWindow = (double) row["optimalWindow"];
        maximumWindow = (double) row["maximumWindow"];
        powerFactor = (double) row["powerFactor"];
        accuracyFactor = (double) row["accuracyFactor"];
        displayPower = (double) row["displayPower"];
        displayAccuracy = (double) row["displayAccuracy"];

		return this;
	}
}
