/*
 * Per-player match statistics kept on a Unity component: a score for each of up to five sets,
 * serve counters and break points. Lost counts are not stored; they are derived from the stored
 * totals, and reset zeroes every stored counter.
 */
using System;
using SimpleJSON;
using UnityEngine;
using Facebook.MiniJSON;

[System.Serializable]
public class ScoreConfig : MonoBehaviour
{
	public int id;

	public string playerId;

	public int set1 = 0;
	public int set2 = 0;
	public int set3 = 0;
	public int set4 = 0;
	public int set5 = 0;

	public int aces = 0;
	public int doubleFaults = 0;

	public int serve1In = 0;
	public int serve1Total = 0;
	public int serve1Won = 0;
	public int serve2Won = 0;

	public int breakpointsExposed = 0;
	public int breakpointsSaved = 0;

	public int serviceGames = 0;
	public int winners = 0;

	/// <summary>
	/// setName is the set number from 1 to 5; any other value is silently ignored.
	/// </summary>
	public virtual void setScore(int setName, int score)
	{
		switch (setName) {
			case 1: set1 = score; break;
			case 2: set2 = score; break;
			case 3: set3 = score; break;
			case 4: set4 = score; break;
			case 5: set5 = score; break;
		}
	}

	public virtual int serve1Lost {
		get {
			return serve1In - serve1Won;
		}
	}
	
	/// <summary>
	/// Second serves are the first serves that missed (serve1Total − serve1In). For example, a
	/// total of 60 with 40 in and 12 second-serve wins gives 60 − 40 − 12 = 8 lost.
	/// </summary>
	public virtual int serve2Lost {
		get {
			return serve1Total - serve1In - serve2Won;
		}
	}
	
	public virtual int serveWon {
		get {
			return serve1Won + serve2Won;
		}
	}
	
	/// <summary>
	/// serveWon plus serveLost always equals serve1Total.
	/// </summary>
	public virtual int serveLost {
		get {
			return serve1Total - serve1Won - serve2Won;
		}
	}

	public virtual int breakpointsLost {
		get {
			return breakpointsExposed - breakpointsSaved;
		}
	}

	public virtual void reset()
	{
		set1 = 0;
		set2 = 0;
		set3 = 0;
		set4 = 0;
		set5 = 0;
		
		aces = 0;
		doubleFaults = 0;

		serve1In = 0;
		serve1Total = 0;
		serve1Won = 0;
		serve2Won = 0;
		
		breakpointsExposed = 0;
		breakpointsSaved = 0;
		
		serviceGames = 0;
		winners = 0;

Debug.Log("SC:reset");
	}
}
