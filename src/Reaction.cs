using System;
using UnityEngine;

/// <summary>
/// A delayed action: when timeRemaining (seconds) runs out, eventName is sent to the entity.
/// </summary>
[Serializable]
public class Reaction : MonoBehaviour
{
	public double timeRemaining;
	public string eventName;
}
