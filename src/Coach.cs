/*
 * Coach tier, name, price text and end-of-tour energy reduction rate. The row constructor fills
 * them through rowToEntity, which returns this so calls can be chained.
 */
using UnityEngine;

[System.Serializable]
public class Coach
{
	public string tier;
	public string name;
	public string price;
	public double endTourEnergyReductionRate;

	public Coach()
    	{}
    
    	public Coach(DataRow row)
	{
		rowToEntity(row);
	}

	virtual public Coach rowToEntity(DataRow row)
	{
	        tier = (string) row["tier"];
	        name = (string) row["name"];
	        price = (string) row["price"];
	        endTourEnergyReductionRate = (double) row["endTourEnergyReductionRate"];

		return this;
	}
}
