/*
 * Racquet parameters with colours held as unsigned integers instead of Color. Only the
 * constructor's defaults fill the fields; nothing here reads a row.
 */
using SimpleJSON;
using UnityEngine;

/**
 *  Based on item defined in Store database
 */ 
[System.Serializable]
public class RacquetParams
{
	public string id;
	public uint highlightColour;
	public uint lowlightColour;
	public double serveOptimalReach;
	public double optimalReach;
	public double maximumReach;
	public double optimalWindow;
	public double maximumWindow;
	public double powerFactor;
	public double accuracyFactor;
	public double displayPower;
	public double displayAccuracy;
	
	public RacquetParams()
	{
		id = string.Empty;
		// Colours use 0xRRGGBB form, matching Racquet's default hex strings. displayPower and
		// displayAccuracy stay at zero, unlike Racquet's default of 2.
		highlightColour = 0xff0000; // hex default red
		lowlightColour =  0x9A1A1A;	// hex default dark red
		serveOptimalReach = 0.05f;
		optimalReach = 1.0f;
		maximumReach = 3.0f;
		optimalWindow = 4.0f;
		maximumWindow = 16.0f;
		
		powerFactor = 1.0f;
		accuracyFactor = 1.0f;
	}
}
