/*
 * Holds one side's score as a per-set list plus set, game and point totals, and converts between
 * comma-separated text, JSON and a Hashtable. It also decides which of two scores wins and whether
 * the win came without losing a set.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LiveEventScore {

	public List<int> score;
	public int		sets;
	public int		games;
	public int		points;

	public LiveEventScore() {
		
	}
	
	public LiveEventScore (List<int> score, int sets, int games, int points) {

		this.score		= score;
		this.sets		= sets;
		this.games		= games;
		this.points		= points;
	}
	
	public LiveEventScore (string scoreStr, int sets, int games, int points) {

		this.score		= stringToScore(scoreStr);
		this.sets		= sets;
		this.games		= games;
		this.points		= points;
	}

	public static LiveEventScore parseJSON(JSONClass json) { return parseJSON(json, null); }
	public static LiveEventScore parseJSON(JSONClass json, LiveEventScore liveEventScore) {

		if(liveEventScore==null) liveEventScore = new LiveEventScore();

		// sets, games and points must be integer strings in the JSON, or int.Parse throws.
		liveEventScore.score  	= stringToScore((string)json["score"]);
		liveEventScore.sets  	= int.Parse((string)json["sets"]);
		liveEventScore.games  	= int.Parse((string)json["games"]);
		liveEventScore.points  	= int.Parse((string)json["points"]);

		return liveEventScore;
	}
	
	public virtual Hashtable toHashtable() { return toHashtable(null); }
	/// <summary>
	/// Fills the given table, or a new one, with score as comma text and the totals as ints, so the
	/// score round-trips through stringToScore.
	/// </summary>
	public virtual Hashtable toHashtable(Hashtable data) {

		if(data==null) data = new Hashtable();

		data["score"] 		= scoreToString();
		data["sets"] 		= sets;
		data["games"] 		= games;
		data["points"]		= points;

		return data;
	}

	/// <summary>
	/// Splits on commas and parses each part, e.g. 6,4,7 gives [6, 4, 7]; null or empty text gives
	/// an empty list, and a blank or non-numeric part throws.
	/// </summary>
	public static List<int> stringToScore(string str) {

		List<int> score = new List<int>();

		if(!string.IsNullOrEmpty(str)) {

			string[] arrayValues = str.Split(',');
			for (int i=0;i<arrayValues.Length;i++) { 
				score.Add(int.Parse(arrayValues[i]));
			}
		}
		return score;
	}

	public virtual bool greaterThan(LiveEventScore rhs) {
		
		var sumLhs= 0;
		var sumRhs= 0;
		
		// With no sets on either side the comparison falls to games, or to points when both game
		// counts are zero, e.g. 0 games each with points 15 vs 30 is false.
		if(this.sets==0 && rhs.sets==0) {
			return games==0 && rhs.games == 0 ? this.points > rhs.points: this.games > rhs.games;
		}
		// Otherwise the per-set scores are summed, e.g. [6, 4, 6] against [3, 6, 2] is 16 against
		// 11, so true.
		this.score.ForEach(x => sumLhs += x);
		rhs.score.ForEach(x => sumRhs += x);
		
		return sumLhs > sumRhs;
	}
	
	/// <summary>
	/// True only when this side's summed set scores are higher and it scored no less than the
	/// opponent in every compared set.
	/// </summary>
	public virtual bool wonStrightSets(LiveEventScore opp) {
		bool strightSets=true;

		var lhsTotal= 0;
		var rhsTotal= 0;
		
		if(this.sets==0 && opp.sets==0) return false;

		// Only the first min(count) sets are compared, so extra entries on the longer list are
		// ignored.
		for(int i=0;i<Mathf.Min(opp.score.Count, this.score.Count); i++) {
			lhsTotal+=this.score[i];
			rhsTotal+=opp.score[i];
			
			if(this.score[i] < opp.score[i]) strightSets=false;
		}
		
		// E.g. [6, 4, 6] vs [3, 6, 2] totals 16 to 11 but loses the second set, so the result is
		// false; [6, 6] vs [3, 4] is true.
		var hasWon = lhsTotal > rhsTotal;
		if(lhsTotal > rhsTotal) {
			hasWon=strightSets;
		}
		
		return hasWon;
	}

	/// <summary>
	/// Joins the list with commas and no spaces, e.g. [6, 4] gives 6,4; a null list gives an empty
	/// string.
	/// </summary>
	public virtual string scoreToString() {
		
		var str = string.Empty;
		if (score != null) {
			for(int i=0; i < score.Count; i++) {
				
				str = str + score[i];
				
				if (i < score.Count - 1) str = str + ",";
			}
		}
		
		return str;
	}
}
