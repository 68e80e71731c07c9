/*
 * Builds a tutorial match by attaching a TutorialState to the base match. The state holds the
 * scene's tutorial overlay, its swipe animation and its instruction panel, and its pointComplete
 * is called on stopPoint.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialEntityCreator : EntityCreator
{
	public TutorialEntityCreator (MessageBus messageBus) : base (messageBus)
	{
	}
	
	public override GameObject createMatch (MatchConfig config, GameObject player1, GameObject player2, bool isPlayer1Server, GameObject ball, CourtBackgroundCreator bgCreator)
	{
		GameObject match = base.createMatch (config, player1, player2, isPlayer1Server, ball, bgCreator);
        var state = match.AddComponent<TutorialState>();
		// GameObject.Find only returns active objects, so TutorialOverlay must be active when this
		// runs; it is hidden right after its children are looked up.
		state.overlay = GameObject.Find ("TutorialOverlay");
		state.swipe = (Animation)state.overlay.GetComponentInChildren (typeof(Animation));
		state.panel = (TutorialInstruction)state.overlay.GetComponentInChildren (typeof(TutorialInstruction));
		state.overlay.SetActive (false);

		state.overlay.transform.position = new Vector3 (state.overlay.transform.position.x,
		                                               state.overlay.transform.position.y,
		                                               (float)GameDisplayDepths.tutorialOverlay);

        messageBus.stopPoint.add(state.pointComplete);

		return match;
	}
}
