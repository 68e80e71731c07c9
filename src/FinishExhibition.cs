/*
 * Exhibition outcome type adding no fields to FinishBase's forfeit and won flags.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishExhibition : FinishBase
{
	public FinishExhibition() {}
}
