using System;
using UnityEngine;

/// <summary>
/// The tutorial's progress, kept on the match: the overlay with its swipe animation and instruction
/// panel. pointComplete listens to stopPoint.
/// </summary>
[Serializable]
public class TutorialState : MonoBehaviour
{
	public GameObject overlay;
	public Animation swipe;
	public TutorialInstruction panel;
	public int pointsPlayed;

	public virtual void pointComplete()
	{
		pointsPlayed++;
	}
}
