using System;
using UnityEngine;

/// <summary>
/// The practice ball machine: it feeds config.deliveries in order, nextDelivery being the index of
/// the next; reset starts the list again.
/// </summary>
[Serializable]
public class BallMachine : MonoBehaviour
{
	public BallMachineConfig config;
	public int nextDelivery;

	public virtual void reset()
	{
		nextDelivery = 0;
	}
}
