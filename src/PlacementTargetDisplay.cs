using System;
using UnityEngine;

/// <summary>
/// Shows the practice placement target; shownTarget is the index of the target on show, and reset
/// goes back to the first.
/// </summary>
[Serializable]
public class PlacementTargetDisplay : MonoBehaviour
{
	public int shownTarget;

	public virtual void reset()
	{
		shownTarget = 0;
	}
}
