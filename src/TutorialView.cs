using System;
using UnityEngine;

/// <summary>
/// The tutorial screen: a guided practice match with the tutorial overlay; it ends through
/// app.endTutorial.
/// </summary>
[Serializable]
public class TutorialView : ViewContainer
{
	private bool paused;

	public virtual void pauseGame()
	{
		paused = true;
	}

	public virtual void resumeGame()
	{
		paused = false;
	}

	public override void handleBackButton()
	{
		app.endTutorial();
	}
}
