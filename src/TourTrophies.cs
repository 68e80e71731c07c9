/*
 * Pairs the winner and runner-up trophy references read from JSON. The reads are unguarded, so
 * errors reach the caller; Tour.parseJSON catches them.
 */
using System;
using SimpleJSON;
using Boo.Lang;

[System.Serializable]
public class TourTrophies
{
	public TrophyURL winner;
	public TrophyURL runnerUp;
	
	public TourTrophies()
	{
	}

	static public TourTrophies parseJSON(JSONClass json)
	{
		return parseJSON(json, null);
	}

	static public TourTrophies parseJSON(JSONClass json, TourTrophies trophies)
	{
		if (trophies == null) 
            trophies = new TourTrophies();
		trophies.winner = new TrophyURL(json["winner"], false);
		trophies.runnerUp = new TrophyURL(json["runnerUp"], false);
		return trophies;
	}
}
