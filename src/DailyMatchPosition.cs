/*
 * Holds a ranking position out of a total for one entry, with its start time, region and a
 * provisional flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DailyMatchPosition {

	public string id;
	public int position;
	public int total;
	public DateTime startTime;
	public string region;
	public bool provisional;

	public DailyMatchPosition () {
	}
}
