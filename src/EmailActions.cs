/*
 * Serializable actions, numbered 0 to 9 in declaration order.
 */
using UnityEngine;

[System.Serializable]
public enum EmailActions
{
	RANKINGS,
	TRAINING,
	PLAY,
	SCHEDULE,
	COACH,
	WATCH,
	RACQUET_STORE,
	SHOE_STORE,
	ENERGY_STORE,
	LOGIN
}
