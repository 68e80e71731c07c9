/*
 * Shared transition durations, all 0.2, held as const doubles so every caller reads one value.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Transitions  {

	public const double scorecardTime = 0.2;
	public const double changeEndsTime = 0.2;
	public const double overlayTextTime = 0.2;
	public const double menuTransitionTime = 0.2;
}
