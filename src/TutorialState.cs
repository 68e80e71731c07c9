using System;
using UnityEngine;

/// <summary>
/// The tutorial's progress, kept on the match: the overlay with its swipe animation and instruction
/// panel shows how to hit before each of the tutorial's points and hides once the user hits.
/// pointComplete (on stopPoint) counts the points; after the last one complete is dispatched.
/// </summary>
[Serializable]
public class TutorialState : MonoBehaviour
{
	public GameObject overlay;
	public Animation swipe;
	public TutorialInstruction panel;
	public int pointsToPlay = 3;
	public int pointsPlayed;
	public Signal0 complete = new Signal0();

	public virtual void showInstruction()
	{
		overlay.SetActive(true);
	}

	public virtual void ballHit(bool userHit)
	{
		if (userHit)
		{
			overlay.SetActive(false);
		}
	}

	public virtual void pointComplete()
	{
		pointsPlayed++;
		if (pointsPlayed < pointsToPlay)
		{
			showInstruction();
		}
		else if (pointsPlayed == pointsToPlay)
		{
			complete.dispatch();
		}
	}
}
