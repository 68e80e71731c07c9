/*
 * Describes an exhibition match and builds it from a data row or from JSON, with the same lazy
 * venue config and background colour as the daily challenge. The row constructor sets only id,
 * title and game type; the JSON path also fills the venue and opponent and gives an opponent
 * without an id a generated one.
 */
using System;
using System.Data;
using UnityEngine;

[System.Serializable]
public class ExhibitionMatch {

	public string 		matchId;
	public string 		title;
	private VenueParams	_venue;
	private VenueConfig	_venueConfig;
	public GameType		gameType;

	public PlayerConfig	opponent;
	public int			position;

	/// <summary>
	/// Venue and opponent stay null here, so venueConfig and backgroundColour need venue to be set
	/// before they are read.
	/// </summary>
	public ExhibitionMatch(DataRow row) {

		matchId		= (string) row["matchId"];
		title		= (string) row["title"];
		gameType	= new GameType(row);
	}

	public ExhibitionMatch () {
	}

	public virtual VenueParams venue {
		get { return _venue; }
		set { _venue = value; }
	}

	public virtual VenueConfig venueConfig {
		get {
			// Built once from the venue and cached; a later venue change leaves the cached config
			// as it was.
			if (_venueConfig==null) 	_venueConfig = _venue.toVenueConfig();
			return _venueConfig;
		}
	}

	public virtual Color backgroundColour {	
		get { return venueConfig.menuBgnColour; }
	}
	
	public static ExhibitionMatch parseJSON(SimpleJSON.JSONClass json) 							{ return parseJSON(json, null); }
	public static ExhibitionMatch parseJSON(SimpleJSON.JSONClass json, ExhibitionMatch exhibitionMatch) {
		
		if(exhibitionMatch==null) exhibitionMatch = new ExhibitionMatch();
		
		exhibitionMatch.matchId			= (string)json["matchId"];
		exhibitionMatch.title			= (string)json["title"];

		exhibitionMatch.venue			= VenueParams.parseJSON((SimpleJSON.JSONClass) json["venue"]);
		exhibitionMatch.gameType		= GameType.parseJSON(json);
		exhibitionMatch.opponent		= PlayerConfig.parseJSON((SimpleJSON.JSONClass) json["opponent"]);
		// A missing opponent id becomes shortName_matchId_F or _M, chosen by the signed-in
		// player's gender flag.
		if (string.IsNullOrEmpty(exhibitionMatch.opponent.id))	exhibitionMatch.opponent.id = exhibitionMatch.opponent.shortName + "_" + exhibitionMatch.matchId + "_" + (App.Instance().storeManager.accountStore.playerAccount.female ? "F" : "M");
		
		
		return exhibitionMatch;
	}
	
	//	Common for all played matches
	public virtual string getFlurryEventId() {
		// Gives title-matchId with no date, e.g. title Gala and id x7 yield Gala-x7.
		return string.Format("{0}-{1}", title, matchId);
	}

	/// <summary>
	/// Disposes and clears the venue, cached venue config and opponent; gameType is only set to
	/// null.
	/// </summary>
	public virtual void dispose() {
		matchId = null;
		title = null;
		if (_venue!=null) 		{ _venue.dispose(); _venue = null; }
		if (_venueConfig!=null) { _venueConfig.dispose(); _venueConfig = null;	}
		
		if (gameType!=null) { gameType = null; }
	
		if (opponent!=null) 	{ opponent.dispose(); opponent = null; }

	}
}
