/*
 * Holds a leaderboard entry (display name, player id, rank, points, online profile and an optional
 * avatar) built from JSON or a data row. Both paths turn a missing or unreadable avatar into null
 * rather than failing.
 */
using System;
using System.Data;

[System.Serializable]
public class PlayerRank {

	public string displayName;
	public int playerid;
	public int rank;
	public int points;
	public string onlineProfile;

	private STAvatar _avatar;

	 public PlayerRank () {
	}
	
	public PlayerRank( DataRow row ) {
		rowToEntity( row );
	}
	
	public virtual STAvatar avatar {
		get { return _avatar; }
		set { _avatar = value; }
	}

	public static PlayerRank parseJSON(SimpleJSON.JSONClass json) { return parseJSON(json, null); }
	public static PlayerRank parseJSON(SimpleJSON.JSONClass json, PlayerRank playerRank) {

		if(playerRank==null) playerRank = new PlayerRank();

		playerRank.displayName		= (string)json["displayName"];
		// The JSON key is playerId while the row column is playerid; both end up in the playerid
		// field.
		playerRank.playerid			= int.Parse((string)json["playerId"]);
		playerRank.rank				= int.Parse((string)json["rank"]);
		// Player id, rank and points must be integer strings, or int.Parse throws and no entry is
		// returned.
		playerRank.points			= int.Parse((string)json["points"]);

		try {			
			playerRank.onlineProfile = (string)json["onlineProfile"];
		}
		catch (Exception ){
		}

		try {
			// An absent avatar key, or one that fails to parse, leaves the avatar null.
			if(json["avatar"] != null)	playerRank.avatar = STAvatar.parseJSON((SimpleJSON.JSONClass)json["avatar"]);
			else playerRank.avatar = null;
		}
		catch (Exception ){
			playerRank.avatar = null;
		}

		return playerRank;
	}

	public virtual PlayerRank rowToEntity( DataRow row ) {
		
		displayName = (string) row["displayName"];
		playerid = Convert.ToInt32(row["playerid"]);
		rank = Convert.ToInt32(row["rank"]);
		points = Convert.ToInt32(row["points"]);
		// Unlike the JSON path, onlineProfile is required here and a missing column throws.
		onlineProfile = (string) row["onlineProfile"];

		try {			
			// The avatar is built from the same row; any exception while doing so gives a null
			// avatar.
			avatar = new STAvatar(row);
		}
		catch (Exception ){
			avatar = null;
		}
		return this;
	}
}
