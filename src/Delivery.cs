using UnityEngine;

/**
 * The combination of BallPlacement and BallTarget define where a player is expected to send the ball next.
 * For instance, the following delivery definition:
 * 
 *     short Narrow Left
 * 
 * means the ball needs to land in the shortest third of the court (near the net), and that ball needs to
 * bounce somewhere in the narrow left section of the court.
 */

[System.Serializable]
public  enum Delivery
{
	//BallPlacement, BallTarget, Side
	
	shortNarrowLeft		=0,  shortNarrowRight	= 1,
	shortMediumLeft		=2,  shortMediumRight	= 3,
	shortWideLeft		=4,  shortWideRight		= 5,
	deepNarrowLeft		=6,  deepNarrowRight	= 7,
	deepMediumLeft		=8,  deepMediumRight	= 9,
	netNarrowLeft		=10, netNarrowRight		= 11,
	netMediumLeft		=12, netMediumRight		= 13,
	longNarrowLeft		=14, longNarrowRight	= 15,
	longMediumLeft		=16, longMediumRight	= 17,
}
