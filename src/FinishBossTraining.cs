/*
 * Boss training outcome extending FinishBase with an extra isBest flag.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishBossTraining : FinishBase
{
    public bool isBest;

	public FinishBossTraining() {}
}
