/*
 * Racquet power, accuracy and display values held as floats, with no defaults. The only
 * constructor reads every field from a DataRow through rowToEntity, which returns this.
 */
using UnityEngine;

/**
 *  Based on item defined in Store database
 */
[System.Serializable]
public class RacquetData
{
	public string id;
	public float powerFactor;
	public float accuracyFactor;
	public float displayPower;
	public float displayAccuracy;

	public RacquetData(DataRow row)
	{
		rowToEntity(row);
	}
	
	virtual public RacquetData rowToEntity(DataRow row)
	{
		id = (string) row["id"];
		powerFactor = (float) row["powerFactor"];
		accuracyFactor = (float) row["accuracyFactor"];
		displayPower = (float) row["displayPower"];
		displayAccuracy = (float) row["displayAccuracy"];

		return this;
	}
}
