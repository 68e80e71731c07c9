/*
 * Holds one tour's display and rules data, filled from a SimpleJSON object through parseJSON or
 * from a DataRow through rowToEntity. Setting matchId also sets the numeric tourId. Both paths set
 * the venue, which is turned into a VenueConfig the first time venueConfig or backgroundColour is
 * read and then cached. The points table decides how many rounds the tour has.
 */
using System;
using SimpleJSON;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Tour
{
	public int tourId;
	string _matchId;
	public string title;
	public string description;
	public TourTrophies trophies;
	public TourPoints points;
	public int numberOfSets;
	public int tokens;
	public UnityScript.Lang.Array players;
	public Color titleColor1;
	public Color titleColor2;
	VenueConfig _venueConfig;	
	VenueParams _venue;
	public int seasonId = 1;
	/// <summary>
	/// Stays 64 unless parseJSON finds a parseable required_rank; rowToEntity never sets it.
	/// </summary>
	public int minRankRequired = 64;
	
	public Tour()
	{
	}
	
	public Tour(DataRow row)
	{
		rowToEntity(row);
	}
	
	/// <summary>
	/// Assigning also parses the id into tourId, so "42" gives 42. Null or empty leaves tourId
	/// unchanged, and non-numeric text throws after _matchId is already stored.
	/// </summary>
	public virtual  string matchId
	{
		get{
			return _matchId;
		}
		set{
			_matchId = value;
            if(!string.IsNullOrEmpty(_matchId))
                tourId = int.Parse(value);
		}	
	}

	/// <summary>
	/// Six rounds unless the winner's points are exactly 500, so winner 500 gives 5. points must be
	/// set first or this throws.
	/// </summary>
	public virtual int totalRounds
	{
		get{
			if (points.winner != 500)
				return 6;
			return 5;
		}
	}
	
	public virtual VenueParams venue
	{
		get{
			return _venue;
		}
		set{
			_venue = value;
		}	
	}
	
	/// <summary>
	/// Built from venue on first read and cached, so venue must be set before then; a later venue
	/// change does not refresh it.
	/// </summary>
	public virtual VenueConfig venueConfig
	{
		get{
			if (_venueConfig == null)
                _venueConfig = _venue.toVenueConfig();
			return _venueConfig;
		}		
	}
	
	static public Tour parseJSON(JSONClass json)
	{
		return parseJSON(json, null);
	}

	/// <summary>
	/// Each key is read in its own try, so one bad value does not stop the rest. Passing an
	/// existing tour updates it in place, and if trophies, venue, numberOfSets, points or
	/// required_rank fail, they keep their current values.
	/// </summary>
	static public Tour parseJSON(JSONClass json, Tour tour)
	{
		if (tour == null)
            tour = new Tour();
		
		try{
            tour.matchId = json["matchId"];
        }catch (System.Exception){
            tour.matchId = string.Empty;
        }
		
		try{
            tour.title = json["title"];
        }catch (System.Exception){
            tour.title = string.Empty;
        }
		
		try{
            tour.description = json["description"];
        }catch (System.Exception){
            tour.description = string.Empty;
        }
		
		try{
            tour.titleColor1 = STCommon.HexToRGB(json["titleWord1Colour"]);
        }catch (System.Exception){
            tour.titleColor1 = Color.white;
        }
		
		try{
            tour.titleColor2 = STCommon.HexToRGB(json["titleWord2Colour"]);
        }catch (System.Exception){
            tour.titleColor2 = Color.white;
        }
		
		try{
            tour.tokens = int.Parse(json["tokens"]);
        }catch (System.Exception){
            tour.tokens = 0;
        }
		
		try{
            tour.trophies = TourTrophies.parseJSON(((JSONClass)(json["trophies"])));
        }catch (System.Exception){
        }

		try{
            tour.venue = VenueParams.parseJSON(((JSONClass)(json["venue"])));
        }catch (System.Exception){
        }
		try{
            tour.numberOfSets = int.Parse(json["numberOfSets"]);
        }catch (System.Exception){
        }
		try{
            tour.points = TourPoints.parseJSON(((JSONClass)(json["points"])));
        }catch (System.Exception){
        }
		try{
            tour.minRankRequired = int.Parse(json["required_rank"]);
        }catch (System.Exception){
        }

		return tour;
	}
	
	/// <summary>
	/// tokens is stored as Base64 of UTF-8 digits, so "MTI=" gives 12, with 0 as the fallback. The
	/// other columns are read without guards, so a missing or mistyped one throws.
	/// </summary>
	public virtual  Tour rowToEntity(DataRow row)
	{
		matchId = row["matchId"].ToString();
		title = (string)row["title"];
		description = (string)row["description"];
		titleColor1 = STCommon.HexToRGB((string)row["titleWord1Colour"]);
		titleColor2 = STCommon.HexToRGB((string)row["titleWord2Colour"]);

		try
		{
			tokens = int.Parse(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)row["tokens"])));
        }catch (System.Exception){
            tokens = 0;
        }
		
		trophies = new TourTrophies();
		trophies.winner = new TrophyURL((string)row["trophiesWinner"], false);
		trophies.runnerUp = new TrophyURL((string)row["trophiesRunnerUp"], false);
		venue = new VenueParams(row);
		numberOfSets = System.Convert.ToInt32(row["numberOfSets"]);
		return null;
	}

	public virtual Color backgroundColour
	{
		get{
			return venueConfig.menuBgnColour;
		}		
	}
	
	public virtual string getFlurryEventId()
	{
		return string.Format("Match Id: {0}", matchId);
	}
}
