/*
 * One timed step of a finish sequence: a time, the callable to run, and a continuous flag.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SequenceState
{
	public double time;

	public Boo.Lang.ICallable func;

	public bool continuous;

	public SequenceState(double time, Boo.Lang.ICallable func, bool continuous)
	{
		this.time = time;
		this.func = func;
		this.continuous = continuous;
	}
}
