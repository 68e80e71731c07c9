/*
 * Serializable holder for a list of Delivery entries, keeping the exact list reference passed to
 * the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BallMachineConfig
{
	public List<Delivery> deliveries;

	public BallMachineConfig(List<Delivery> deliveries)
	{
		this.deliveries = deliveries;
	}
}
