/*
 * Training outcome extending FinishBase with attempts and maxAttempts counters.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishTraining : FinishBase
{
    public int attempts;
    public int maxAttempts;
	
	public FinishTraining() {}
}
