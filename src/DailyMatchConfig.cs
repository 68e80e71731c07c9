/*
 * Bundles a match with its theme, time window, ranking position, region, trophy and per-side score
 * breakdown, and reports whether the match has everything needed to be played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
	public class DailyMatchConfig
	{
		public MatchConfig match;
		public string	theme;
		public DateTime startTime;
		public DateTime endTime;

		public bool played;
		public int statsId;
		public int position;
		public int total;

		public string region;

		public int trophy;

		public List<int>	playerScore;
		public int playerSets;
		public int playerGames;
		public int playerPoints;

		public List<int>	opponentScore;
		public int opponentSets;
		public int opponentGames;
		public int opponentPoints;

		public bool provisional;

		public bool forfeited;

		public DailyMatchConfig(){}
		public virtual bool isPlayable {

			get {
				// Returns false at the first missing piece: venue, player, opponent, title,
				// description, or a set count of zero; match itself must be non-null or this
				// getter throws.
				if(match.venue==null) return false;
				if(match.player==null) return false;
				if(match.opponent==null) return false;
				if(string.IsNullOrEmpty(match.title)) return false;
				if(string.IsNullOrEmpty(match.description)) return false;
				if(match.numberOfSets==0) return false;
				return true;
			}
		}
	
	}
