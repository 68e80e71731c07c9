using System;
using UnityEngine;

/// <summary>
/// How a player hits: forceHitNet makes the next shots go into the net; returnHome sends the player
/// back to the home position before the next point.
/// </summary>
[Serializable]
public class Hitting : MonoBehaviour
{
	public bool forceHitNet;
	public bool returnHome;

	public virtual void hitNet()
	{
		forceHitNet = true;
	}

	public virtual void reset()
	{
		returnHome = true;
	}
}
