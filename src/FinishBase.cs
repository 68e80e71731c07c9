/*
 * Holds a match outcome's forfeit and won flags; reset clears both.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishBase
{
	public bool forfeit;
	public bool won;
	
	public FinishBase() {}
	
	public virtual void reset() {
		forfeit = false;
		won = false;
	}
}
