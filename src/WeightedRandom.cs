/*
 * Averages weight uniform samples from [0,1), so larger weights cluster results closer to 0.5.
 */
using UnityEngine;

[System.Serializable]
public class  WeightedRandom
{
	[System.NonSerialized]
	private static System.Random rnd = new System.Random();

	public static float Get( int weight ) 
	{
		double avg = 0;
	
		for (int i = 0; i < weight; i++) {
			double rndValue = rnd.NextDouble();
			avg = avg + rndValue;
		}
	
		// With weight 0 the loop never runs and 0/0 gives NaN.
		return (float) (avg / weight);
	}
}
