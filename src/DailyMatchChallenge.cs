/*
 * Describes a timed match challenge and builds it from a data row or from JSON. The row path reads
 * the basic fields, a base64-encoded token count, a hex tile colour and the game type; the JSON
 * path also fills the venue, game type and opponent. The venue config and background colour are
 * derived lazily from the venue, and dispose releases the venue, its config and the opponent.
 */
using System;
using System.Data;
using UnityEngine;

[System.Serializable]
public class DailyMatchChallenge {

	public string   	matchId;
	public string   	title;
	public string   	eventType;
	public string		description;
	public int			startTime;
	public int      	endTime;
	public string 		splashImage;
	public string 		scoreDescription;
	public bool       	emailRequired;
	public PlayerConfig	opponent;

	public Color		tileColour;	

	private VenueConfig	_venueConfig;
	private VenueParams _venue;

	public 	GameType 	gameType;

	public 	int			numberOfTokens;
	
	public DailyMatchChallenge( DataRow row )  { 
	
		matchId			= (string) row["matchId"];
		title			= (string) row["title"];
		eventType		= (string) row["eventType"];
		description		= (string) row["description"];
		startTime		= Convert.ToInt32(row["startTime"]);
		endTime			= Convert.ToInt32(row["endTime"]);

		// The tokens column holds base64 text; it is decoded as UTF-8 and the result parsed as an
		// int, so either bad base64 or non-numeric text throws here.
		numberOfTokens	= int.Parse( System.Text.Encoding.UTF8.GetString(Convert.FromBase64String( (string)row["tokens"]) ) );

		tileColour 		= STCommon.HexToRGB((string)row["tileColour"]);

		gameType	= new GameType(row);
	}

	public DailyMatchChallenge () {
	}

	public virtual VenueParams venue {
		get { return _venue; }
		set { _venue = value; }
	}

	public virtual VenueConfig venueConfig {
		get {
			// Built on first read from the venue and then kept, so venue must be set beforehand
			// and a later change of venue does not reach the cached config.
			if (_venueConfig==null) 	_venueConfig = _venue.toVenueConfig();
			return _venueConfig;
		}
	}

	public virtual Color backgroundColour {	
		get { return venueConfig.menuBgnColour; }
	}

	public static DailyMatchChallenge parseJSON(SimpleJSON.JSONClass json)  { return parseJSON(json, null); }
	public static DailyMatchChallenge parseJSON(SimpleJSON.JSONClass json, DailyMatchChallenge liveEvent) {

		// When an existing challenge is passed in, its fields are overwritten in place and the
		// same object is returned.
		if(liveEvent==null) liveEvent = new DailyMatchChallenge();

		liveEvent.matchId			= (string)json["matchId"];
		liveEvent.title				= (string)json["title"];
		liveEvent.description		= (string)json["description"];
		liveEvent.eventType			= (string)json["eventType"];

		liveEvent.numberOfTokens	= int.Parse( (string)json["tokens"] );

		try {
			liveEvent.startTime			= int.Parse( (string)json["startTime"] );
			liveEvent.endTime			= int.Parse( (string)json["endTime"] );
		}
		catch (Exception ){
			// If either time is missing or not an integer string, the window becomes now to one
			// day later, both as values from timestamp.forDate on UTC times.
			DateTime d	= DateTime.UtcNow;
			liveEvent.startTime = (int)timestamp.forDate(d);
			d = d.AddDays(1);
			liveEvent.endTime = (int)timestamp.forDate(d);
		}

		liveEvent.venue				= VenueParams.parseJSON((SimpleJSON.JSONClass) json["venue"]);
		liveEvent.gameType			= GameType.parseJSON(json);
		liveEvent.opponent			= PlayerConfig.parseJSON((SimpleJSON.JSONClass) json["opponent"]);
		// An opponent without an id gets one built from its short name, the match id and the
		// player's gender, e.g. shortName Ace, matchId m1, female player gives Ace_m1_F.
		if (string.IsNullOrEmpty(liveEvent.opponent.id))
			liveEvent.opponent.id = liveEvent.opponent.shortName + "_" + liveEvent.matchId + "_" + (App.Instance().storeManager.accountStore.playerAccount.female ? "F" : "M");

		return liveEvent;
	}
	
	//	Common for all played matches
	public virtual string getFlurryEventId() {
		// Produces date-title-matchId, e.g. a start time on 5 March 2021 with title Cup and id m1
		// gives 2021-03-05-Cup-m1; startTime is read as an unsigned Unix timestamp.
		return string.Format("{0}-{1}-{2}", timestamp.unixTimeStampToDateTime((uint)startTime).ToString("yyyy-MM-dd"), title, matchId);
	}

	public virtual bool isDaily {
		get {return eventType=="daily"; }
	}

	/// <summary>
	/// Drops the references; the venue, venue config and opponent are disposed first, while
	/// gameType is only cleared.
	/// </summary>
	public virtual void dispose() {
		matchId = null;
		title = null;
		if (_venue!=null) 	{ _venue.dispose(); _venue = null; }
		if (_venueConfig!=null) { _venueConfig.dispose(); _venueConfig = null;	}
		if (gameType!=null) { gameType = null; }		
		if (opponent!=null) { opponent.dispose(); opponent = null; }
	}
}
