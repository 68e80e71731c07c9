/*
 * Builds a kit entry from a DataRow: the id, two kit colours decoded from integers, and a
 * position. The female flag is taken from the account's current player instead of the row.
 */
using System;
using UnityEngine;

/**
 *  Based on item defined in Store database
 */ 
[System.Serializable]
public class Clothes
{
    public string id;
	public Color kitColour;
	public Color kitSecondaryColour;
	public bool female;
	public int position;

	public Clothes() {}
    
	public Clothes(DataRow row)
	{
		rowToEntity(row);
	}
	
	virtual public Clothes rowToEntity(DataRow row)
	{
		id = (string) row["id"];
		kitColour = STCommon.DecimalToColor((int) row["kitColour"]);
		kitSecondaryColour = STCommon.DecimalToColor((int) row["kitSecondaryColour"]);
		// Convert.ToInt32 accepts any convertible numeric value for position, whereas both colours
		// need a direct int cast.
		position = Convert.ToInt32(row["position"]);

		// If the player lookup throws, the exception is swallowed and female keeps its previous
		// value, which is false on a new object.
		try {
			female = (App.Instance().storeManager.accountStore.retrievePlayer()).female;
		}
		catch (Exception e) {
		}
		
		return this;
	}
}
