/*
 * Daily outcome type adding nothing to FinishBase's forfeit and won flags.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishDaily : FinishBase
{
	public FinishDaily() {}
}
