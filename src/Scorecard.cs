using System;
using UnityEngine;

/// <summary>
/// The pause card and its buttons. showScorecard, togglePause and reset listen to the message bus:
/// they set showRequested and pauseToggled for the scorecard system, and reset clears them with
/// forfeitCancelled.
/// </summary>
[Serializable]
public class Scorecard : MonoBehaviour
{
	/// <summary>
	/// Seconds the card takes to fade in or out.
	/// </summary>
	public static double scorecardTransitionTime = 0.3;

	public ForfeitDialogue forfeitDialogue;
	public bool forfeitCancelled;
	public ScorecardContainer container;
	public tk2dUIItem forfeitYes;
	public tk2dUIItem forfeitNo;
	public tk2dUIItem continueBtn;
	public tk2dUIItem soundOnBtn;
	public tk2dUIItem soundOffBtn;
	public tk2dUIItem forfeitBtn;
	public STDisplay pauseButtonDisplay;
	public PauseButtonHeartbeat pauseButtonHeartbeat;
	public bool showRequested;
	public bool pauseToggled;

	public virtual void showScorecard()
	{
		showRequested = true;
	}

	public virtual void togglePause()
	{
		pauseToggled = !pauseToggled;
	}

	public virtual void reset()
	{
		showRequested = false;
		pauseToggled = false;
		forfeitCancelled = false;
	}
}
