using System;
using UnityEngine;

/// <summary>
/// Counts the entity's Reaction down while it is not paused; when it runs out, the reaction's event
/// is sent to the entity (SendMessage), once. Setting timeRemaining again starts a new reaction.
/// </summary>
[Serializable]
public class ReactionSystem : MonoBehaviour
{
	public virtual void Update()
	{
		Reaction reaction = GetComponent<Reaction>();
		Pause pause = GetComponent<Pause>();
		if (!reaction || reaction.timeRemaining <= 0 || (pause && pause.paused)) return;
		reaction.timeRemaining -= Time.deltaTime;
		if (reaction.timeRemaining > 0) return;
		reaction.timeRemaining = 0;
		SendMessage(reaction.eventName);
	}
}
