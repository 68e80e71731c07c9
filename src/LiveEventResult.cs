/*
 * Holds one player's result in a live event (position, totals, state, trophy, message and both
 * sides' scores) and builds it from a data row or JSON. Row fields are read in guarded groups so a
 * missing optional column falls back instead of failing, and several flags are derived from the
 * state string by case-insensitive comparison. Score comparison is delegated to LiveEventScore.
 */
using System;
using System.Data;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class LiveEventResult {
	
	public string 	eventType;
	public string 	matchId;
	public int 		position;
	public int 		totalPlayers;
	public int 		total;
	public string 	state;
	public TrophyURL trophy;
	public string 	message;
	public LiveEventScore playerScore;
	public LiveEventScore opponentScore;
	public bool 	seen;
	public string	gender;

	private	bool	_syncRequired;

	public LiveEventResult () {
		trophy = new TrophyURL(string.Empty);
	}

	public LiveEventResult(DataRow row) {

		// The trophy is created before any reads so later assignments to its handURL always have
		// an object to write to.
		trophy = new TrophyURL(string.Empty);
		this.matchId 		=	(string)row["matchId"];
		// Any failure in this group sets the state to final; fields assigned before the failing
		// one keep their values.
		try {			
			this.position		=	Convert.ToInt32(row["position"]);
			this.totalPlayers	=	Convert.ToInt32(row["totalPlayers"]);
			this.total			= 	Convert.ToInt32(row["total"]);
			this.state 			=	(string)row["state"];
			this.trophy.handURL	=	(string)row["trophy"];
			this.message		=	(string)row["message"];
			this.seen			=	Convert.ToBoolean(row["seen"]);
		}
		catch (Exception ){
			this.state			=	"final";
		}
		
		try {			
			// Gender is optional; when it can't be read it stays null.
			this.gender 		=	(string)row["gender"];
		}
		catch (Exception ){
		}

		try {			
			Debug.Log (string.Format("forfeied {0}", row["isForfeited"]));
			// Only a true value changes the state, through the isForfeited setter; false leaves
			// the state as read above.
			this.isForfeited	= 	Convert.ToBoolean(row["isForfeited"]);
		}
		catch (Exception ){
		}

		// Scores are built only for a non-forfeited result, so a forfeited one keeps null scores;
		// a non-string score column gives an empty score list.
		if(!isForfeited) {
			playerScore = new LiveEventScore (row["playerScore"] as string, Convert.ToInt32(row["playerSets"]), Convert.ToInt32(row["playerGames"]), Convert.ToInt32(row["playerPoints"]));
			opponentScore = new LiveEventScore (row["opponentScore"] as string, Convert.ToInt32(row["opponentSets"]), Convert.ToInt32(row["opponentGames"]), Convert.ToInt32(row["opponentPoints"]));
		}

		// Read outside any guard, so a missing syncRequired column makes the whole constructor
		// throw.
		this.syncRequired 	=	Convert.ToBoolean(row["syncRequired"]);
	}

	public virtual bool hasWon {
		// A result without a player score counts as not won; otherwise the decision is
		// LiveEventScore.greaterThan.
		get { return playerScore != null && playerScore.greaterThan(opponentScore); }
	}

	public virtual bool hasWonStraightSets {
		get { return playerScore.wonStrightSets(opponentScore); }
	}

	public virtual bool isInProgress {
		// State comparisons lower-case the stored text first, so InProgress and inprogress match
		// alike; state must be non-null.
		get { return state.ToLower()=="inprogress"; }
	}

	public virtual bool isFinal {
		get { return state.ToLower()=="final"; }
	}

	public virtual bool isForfeited {
		get { return state.ToLower()=="forfeited"; }
		// Setting false does nothing, so an existing forfeited state can't be cleared through this
		// property.
		set {
			if(value) state="forfeited";
		}
	}

	public virtual bool isResubmitted {
		get { return state.ToLower()=="resubmitted"; }
	}

	public virtual bool syncRequired {
		get { return _syncRequired; }
		set { _syncRequired = value; }
	}
	
	public static LiveEventResult parseJSON(JSONClass json) { return parseJSON(json, null); }
	public static LiveEventResult parseJSON(JSONClass json, LiveEventResult liveEventResult) {

		if(liveEventResult==null) liveEventResult = new LiveEventResult();

		liveEventResult.matchId			= (string)json["matchId"];
		liveEventResult.state			= (string)json["state"];

		// A failure part way leaves the remaining fields of this group at their defaults or
		// earlier values and moves on to the next group.
		try {			
			liveEventResult.totalPlayers	= int.Parse((string)json["totalPlayers"]);
			liveEventResult.playerScore		= LiveEventScore.parseJSON((JSONClass) json["player"]);
			liveEventResult.opponentScore	= LiveEventScore.parseJSON((JSONClass) json["opponent"]);
		}
		catch (Exception ){
		}

		// Position, trophy URL and message are optional; a missing or non-numeric position skips
		// all three.
		try {			
			liveEventResult.position		= int.Parse((string)json["position"]);
			liveEventResult.trophy.handURL			= 	(string)json["trophy"];
			liveEventResult.message			= 	(string)json["message"];
		}
		catch (Exception ){
		}

		return liveEventResult;
	}
}
