/*
 * Holds the game's data entities: promos, rank tables, rating settings, avatars, friends, players,
 * tour ranks, trophies, tournament seeds and tennis scores. Most types are filled either from a
 * database DataRow through rowToEntity (called by the DataRow constructor) or from parsed JSON
 * through a static parseJSON, which fills the instance passed in or creates a new one when given
 * null. Parsing nests: STFriend reads an STPlayer from the same JSON, STPlayer reads an STAvatar,
 * and STPlayerLocalizedRank reads three RankData tables. Many fields are read inside their own
 * try/catch, so a missing or malformed value leaves a default such as 0, empty or "Standard"
 * instead of failing the whole load. STAvatar's shoes, racquet and clothes setters look up colours
 * in App.Instance().storeManager.configStore, so that store must be ready before avatars are
 * built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using LitJson;


/**
* Entity Class to hold Offer data
*/
[System.Serializable]
public class Promo
{
	public string campaign;
	/// <summary>
	/// Image URLs keyed by language code, with a "default" entry used as fallback by
	/// selectImageUrl.
	/// </summary>
	public SimpleJSON.JSONClass images;
	public string link;
	public bool redirects;
	public DateTime startTime;
	public DateTime endTime;
	public Color colour;
	/// <summary>
	/// Set only by selectImageUrl, as a cache of the last chosen URL.
	/// </summary>
	public string imageUrl;
	
	public Promo(){}
	
	public Promo( DataRow row )
	{
		rowToEntity(row);
	}
	
	public Promo (SimpleJSON.JSONClass json)
	{
		Promo.parseJSON(json, this);
	}
	
	/// <summary>
	/// Reads only images, link, redirects, colour and campaign, so a promo loaded from a row keeps
	/// default start and end times. Returns this so the call can be chained.
	/// </summary>
	virtual public Promo rowToEntity(DataRow row)
	{
		images = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse( ((string)(row["imageJson"])) );
		link = ((string)(row["link"]));
		redirects = RuntimeServices.UnboxBoolean(row["redirects"]);
		colour = STCommon.HexToRGB( ((string)(row["colour"])) );
		campaign = ((string)(row["campaign"]));
		return this;
	}
	
	/// <summary>
	/// Looks up the device language and falls back to the "default" key when that language has no
	/// entry; for example a device language with no image uses images["default"]. When images is
	/// null it returns null and leaves imageUrl untouched.
	/// </summary>
	virtual public string selectImageUrl(StringsStoreSqlite stringsStore)
	{
		if( images != null ) {
			string language = stringsStore.getDeviceLanguage();
			if( images[language] == null ) language = "default";
			imageUrl = images[language];
			return images[language];
		}
		return null;
	}
	
	static public Promo parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null );
	}
	
	/// <summary>
	/// The dates must match "yyyy-MM-dd" exactly under the invariant culture; ParseExact throws on
	/// any other shape and nothing here catches it, so the caller sees the exception.
	/// </summary>
	static public Promo parseJSON(SimpleJSON.JSONClass json, Promo promo)
	{
		if( RuntimeServices.EqualityOperator(promo, null) ) promo = new Promo();
		
		string format = "yyyy-MM-dd";
		
		promo.images = (SimpleJSON.JSONClass) json["image"];
		promo.link = (string) json["link"]["url"];
		string tempBool =  (string) json["link"]["redirect"];
		// Only the text "true" in any letter case sets redirects; a missing value counts as false.
		promo.redirects = tempBool != null && tempBool.ToLower() == "true";

		string tempDate = (string) json["dates"]["start"];
		// Parse and set dates
		promo.startTime = DateTime.ParseExact(tempDate, format, CultureInfo.InvariantCulture);
		tempDate = (string) json["dates"]["end"];
		promo.endTime = DateTime.ParseExact(tempDate, format, CultureInfo.InvariantCulture);
		promo.colour = STCommon.HexToRGB((string) json["colour"]);
		promo.campaign = (string) json["campaign"];
		return promo; 
	}
}
[System.Serializable]
public class RankData
{
	public int week;
	public string regionName;
	public UnityScript.Lang.Array players;
	
	public RankData() {}
	
	static public RankData parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null);
	}
	
	/// <summary>
	/// Week falls back to 0 when it can't be parsed as an integer. The players array is always
	/// replaced, so reusing an instance drops the players from any earlier parse.
	/// </summary>
	static public RankData parseJSON(SimpleJSON.JSONClass json, RankData rankData)
	{
		if( RuntimeServices.EqualityOperator(rankData, null) ) rankData = new RankData();
		// Parse week number
		try
		{
			rankData.week = int.Parse( (string) json["week"] );
		} 
		catch (Exception e)
		{
			rankData.week = 0;
		}
	
		try
		{
			rankData.regionName =  (string) json["regionName"];
		} 
		catch (Exception e)
		{
			rankData.regionName = string.Empty;
		}
		
		rankData.players = new UnityScript.Lang.Array();
		
		// Each entry of "players" is read as an object and turned into a PlayerRank in list order.
		foreach( SimpleJSON.JSONClass info in json["players"] )
		{ 	
			PlayerRank rank = PlayerRank.parseJSON(info);
			rankData.players.Add(rank);
		}
		return rankData;	
	}
}
[System.Serializable]
public class RatingConfig
{
	public string version;
	public bool show;
	
	public RatingConfig() {}
	
	public RatingConfig( DataRow row )
	{
		rowToEntity(row);
	}
	
	public RatingConfig (SimpleJSON.JSONClass json)
	{
		RatingConfig.parseJSON(json, this);
	}
	
	virtual public RatingConfig rowToEntity(DataRow row)
	{
		version = ((string)(row["version"]));
		show = RuntimeServices.UnboxBoolean(row["show"]);
		return this;
	}
	
	static public RatingConfig parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null );
	}
	
	static public RatingConfig parseJSON(SimpleJSON.JSONClass json, RatingConfig rating)
	{
		if( RuntimeServices.EqualityOperator(rating, null) ) rating = new RatingConfig();
		return rating; 
	}
}
[System.Serializable]
public class STAvatar : CommonPlayerConfig
{
	/// <summary>
	/// True after default construction so a new avatar is marked for sync; a row-built avatar only
	/// takes the stored column value, if present.
	/// </summary>
	public bool syncRequired;
	
	public STAvatar()
	{
		syncRequired = true;
	}
	
	/// <summary>
	/// Shoes, racquet and clothes go through their setters, so the derived colours are looked up
	/// again from the config store rather than copied.
	/// </summary>
	public STAvatar(STAvatar avatar)
	{
		female =  avatar.female;
		leftHanded = avatar.leftHanded;
		twoHandedBackhand = avatar.twoHandedBackhand;
		hairStyle = avatar.hairStyle;
		headGear = avatar.headGear;
		skinColour = avatar.skinColour;
		hairColour = avatar.hairColour;
		hatColour = avatar.hatColour;
		racquet = avatar.racquet;
		clothes = avatar.clothes;
		shoes = avatar.shoes;
		syncRequired = avatar.syncRequired;
	}
	
	public STAvatar( DataRow row )
	{
		rowToEntity(row);
	}
	
	/// <summary>
	/// The getter returns the name as assigned, while the lookup maps "stickStandard" to
	/// "stickBasic"; setting "stickStandard" stores that text but takes colours from "stickBasic".
	/// A null value stores null and leaves the shoe colours as they were.
	/// </summary>
	virtual public string shoes {
		get { return _shoes; }
		set
		{
			_shoes = value;
			if( value != null ) { 
				if( value == "stickStandard" ) value = "stickBasic";
				Shoe shoe = App.Instance().storeManager.configStore.retrieveShoe(value);
				shoeLowColour = shoe.color2;
				shoeHighColour = shoe.color1;
			}
		}
	}
	private string _shoes;
	
	virtual public string racquet {
		get { return _racquet; }
		set
		{
			_racquet = value;
			if( value != null ) {
				// Same mapping as shoes, but "stickStandard" resolves to the "standard" racquet.
				if( value == "stickStandard" ) value = "standard";
				Racquet racquet = (Racquet)App.Instance().storeManager.configStore.retrieveRacquet(value);
				racquetLowColour = racquet.lowlightColour;
		  		racquetHighColour = racquet.highlightColour;
			}
		}
	}
	private string _racquet;
	
	virtual public string clothes {
		get { return _clothes; }
		set
		{
			// The name is stored before the lookup, so when the lookup throws the name is kept,
			// the error and name are logged, and the kit colours keep their earlier values.
			_clothes = value;
			if( value != null ) {
				try
				{
					if( value == "stickStandard" ) value = "M_F_standard";
					Clothes clothes = App.Instance().storeManager.configStore.retrieveClothes(value);
					kitColour = clothes.kitColour;
					kitSecondaryColour = clothes.kitSecondaryColour;
				}
				catch(Exception e)
				{
					Debug.LogError(value);
					Debug.LogError(e);
				}
			}
		}
	}
	private string _clothes;
	
	/// <summary>
	/// copyTo runs the base copy first and then the three setters, which refresh their colours on
	/// the clone.
	/// </summary>
	override public CommonPlayerConfig clone()
	{
		STAvatar clone = new STAvatar();
		copyTo(clone);
		return clone;
	}
	
	virtual public void copyTo(STAvatar avatar)
	{
		base.copyTo(avatar);
		avatar.shoes = shoes;
		avatar.racquet = racquet;
		avatar.clothes = clothes;
		avatar.syncRequired = syncRequired;
	}
	
	static public STAvatar parseJSON(JsonData json)
	{
		return parseJSON(json, null);
	}
	
	/// <summary>
	/// Fields are set in order inside one try, so the first failing field stops the rest and
	/// earlier fields stay set; the exception is only logged. The colours from the clothes, shoes
	/// and racquet setters are looked up last.
	/// </summary>
	static public STAvatar parseJSON(JsonData json, STAvatar avatar)
	{
		if( RuntimeServices.EqualityOperator(avatar, null) ) avatar = new STAvatar();
		
		try{
			avatar.female = json["sex"].ToString() == "female";
			avatar.leftHanded = json["handed"].ToString() == "left";
			avatar.twoHandedBackhand = json["backhandHands"].ToString() == "2";
			avatar.hairStyle = json["hairStyle"].ToString();
			avatar.headGear = json["headGear"].ToString();
			avatar.skinColour = STCommon.HexToRGB(json["skinColour"].ToString());
			avatar.hairColour = STCommon.HexToRGB(json["hairColour"].ToString());
			avatar.hatColour = STCommon.HexToRGB(json["hatColour"].ToString());
			avatar.clothes = json["clothing"].ToString();
			avatar.shoes = json["shoes"].ToString();
			avatar.racquet = json["racquet"].ToString();
		}catch(Exception e) {
			Debug.LogError(e);
		}
				
		return avatar; 
	}
	
	static public STAvatar parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null );
	}
	
	/// <summary>
	/// Unlike the JsonData overload, an empty or "stickStandard" clothes, shoes or racquet name is
	/// replaced by the default name, so the setter and its store lookup can run twice for one
	/// field. Any exception is dropped silently.
	/// </summary>
	static public STAvatar parseJSON(SimpleJSON.JSONClass json, STAvatar avatar)
	{
		if( RuntimeServices.EqualityOperator(avatar, null) ) avatar = new STAvatar();
		try{
			string sex = (string) json["sex"]; 
			avatar.female = sex == "female";
			avatar.leftHanded = (string) json["handed"] == "left";
			avatar.twoHandedBackhand = (string) json["backhandHands"] == "2";
			avatar.hairStyle = (string) json["hairStyle"]; 
			avatar.headGear = (string) json["headGear"]; 
			avatar.skinColour = STCommon.HexToRGB((string) json["skinColour"]);
			avatar.hairColour = STCommon.HexToRGB((string) json["hairColour"]);
			avatar.hatColour = STCommon.HexToRGB((string) json["hatColour"]);
			
			avatar.clothes = (string) json["clothing"];
			avatar.shoes = (string) json["shoes"];
			avatar.racquet = (string) json["racquet"];
			if( avatar.clothes == "stickStandard" || string.IsNullOrEmpty(avatar.clothes) ) avatar.clothes = "M_F_standard";
			if( avatar.shoes == "stickStandard" || string.IsNullOrEmpty(avatar.shoes) ) avatar.shoes = "stickBasic";
			if( avatar.racquet == "stickStandard" || string.IsNullOrEmpty(avatar.racquet) ) avatar.racquet = "standard";
		}
		catch(Exception e)
		{
		}
		
		return avatar;
	}
	
	/// <summary>
	/// The first eight columns are read without a guard, so a missing one throws to the caller.
	/// syncRequired, shoes, racquet and clothes each have their own try, so a missing column leaves
	/// just that field at its current value.
	/// </summary>
	virtual public STAvatar rowToEntity(DataRow row)
	{
		female = ((object)row["sex"]).ToString() == "female";
		leftHanded = ((object)row["handed"]).ToString() == "left";
		twoHandedBackhand = ((object)row["backhandHands"]).ToString() == "2";
		hairStyle = ((object)row["hairStyle"]).ToString();
		headGear = ((object)row["headGear"]).ToString();
		skinColour = STCommon.HexToRGB( ((object)row["skinColour"]).ToString() );
  		hairColour = STCommon.HexToRGB( ((object)row["hairColour"]).ToString() );
  		hatColour = STCommon.HexToRGB( ((object)row["hatColour"]).ToString() );
  		try
		{
			syncRequired = RuntimeServices.UnboxBoolean(row["syncRequired"]);
		}
		catch(Exception e)
		{
		}
		try
		{
  			shoes = ((object)row["shoes"]).ToString();
			}
		catch(Exception e)
		{
		}
		try
		{
  			racquet = ((object)row["racquet"]).ToString();
			}
		catch(Exception e)
		{
		}
		try
		{
  			clothes = ((object)row["clothes"]).ToString();
			}
		catch(Exception e)
		{
		}
		return this;
	}
}
[System.Serializable]
public class STFriend
{
	public STPlayer player;
	public string friendshipStatus;
	public bool following;
	public int points;
	public int previousPoints;
	
	/// <summary>
	/// friendshipStatus starts as "none" and only a JSON value or explicit assignment changes it.
	/// </summary>
	public STFriend()
	{
		friendshipStatus = "none";
	}
	
	public STFriend( DataRow row )
	{
		friendshipStatus = "none";
		rowToEntity(row);
	}
	
	static public STFriend parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null);
	}
	
	static public STFriend parseJSON(SimpleJSON.JSONClass json, STFriend friend)
	{
		if( RuntimeServices.EqualityOperator(friend, null) ) friend = new STFriend();
		// Player fields are read from the same JSON object as the friend fields, reusing
		// friend.player when it already exists.
		friend.player = STPlayer.parseJSON(json,friend.player);

		try
		{
			friend.friendshipStatus = (string) json["friendshipStatus"];
		}
		catch(Exception e)
		{
		}
		
		try
		{
			friend.points = int.Parse((string) json["points"]);
		}
		catch(Exception e)
		{
			friend.points = 0;
		}
		
		try
		{
			friend.previousPoints = int.Parse((string) json["previousPoints"]);
		}
		catch(Exception e)
		{
			friend.previousPoints = 0;
		}
			
		// Only the text "true" in any case sets following; a missing value counts as false.
		string tempBool =  (string) json["following"];
		friend.following = tempBool != null && tempBool.ToLower() == "true";
		
		return friend;
	}

	/// <summary>
	/// The player is built from the same row as the friend, so both share one set of columns.
	/// Points and previous points fall back to 0. The method returns null, so only its in-place
	/// effect on this object is usable.
	/// </summary>
	virtual public STFriend rowToEntity(DataRow row)
	{
		following = RuntimeServices.UnboxBoolean(row["following"]);
		player = new STPlayer(row);
  		try
		{
			points = RuntimeServices.UnboxInt32(row["points"]);
		}
		catch(Exception e)
		{
			points = 0;
		}
		
  		try
		{
			previousPoints = RuntimeServices.UnboxInt32(row["previousPoints"]);
		}
		catch(Exception e)
		{
			previousPoints = 0;
		}
		return null;
	}
}
[System.Serializable]
public class STPlayer
{
	public string playerId;
	public string displayName;
	public string firstName;
	public string lastName;
	public string trophy;
	public string onlineProfile;
	public string coach;
	
	public string buildVersion;
	public string installedVersion;
	
	// Game currencies
	public int drinks;
	public int tokens;
	public int wildCards;
	
	private STAvatar _avatar;
	
	public bool isAnonymous;
	public bool isGarteNoAccount;
	
	public bool displayNameSyncRequired;
	
	public bool syncRequired;
	
	/// <summary>
	/// Returned as is by ToString.
	/// </summary>
	public String str;
	
	public STPlayer()
	{
		avatar = null;
		isAnonymous = false;
		syncRequired = false;
		displayNameSyncRequired = false;
		isGarteNoAccount = false;
	}
	
	public STPlayer( DataRow row )
	{
		rowToEntity(row);
	}
	
	virtual public STAvatar avatar {
		get { return _avatar; }
		set { _avatar = value; }
	}
	
	static public STPlayer parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null);
	}

	/// <summary>
	/// Each group of fields has its own try, so one bad value doesn't stop the rest; within the
	/// identity group the first failure stops the remaining names. Numeric fields fall back to 0,
	/// coach to "Standard", and the avatar is parsed only when an "avatar" key is present.
	/// </summary>
	static public STPlayer parseJSON(SimpleJSON.JSONClass json, STPlayer player)
	{
		if( RuntimeServices.EqualityOperator(player, null) ) player = new STPlayer();
	
		try
		{
			player.onlineProfile = (string) json["onlineProfile"];
		}
		catch(Exception e)
		{
		}
		
		try
		{
			player.playerId = (string) json["playerId"];
			player.displayName = (string) json["displayName"];
			player.firstName = (string) json["firstName"];
			player.lastName = (string) json["lastName"];
		}
		catch(Exception e)
		{
		}

		try
		{
			player.tokens =  int.Parse((string) json["tokens"]);
		}
		catch(Exception e)
		{
			player.tokens = 0;
		}

		try
		{
			// The JSON key is the lowercase "wildcards".
			player.wildCards =  int.Parse((string) json["wildcards"]);
		}
		catch(Exception e)
		{
			player.wildCards = 0;
		}
		try
		{
			player.trophy = (string) json["trophy"];
		}
		catch(Exception e)
		{
		}
		try
		{
		  	if (json["avatar"] != null) {
		  	  	player.avatar = STAvatar.parseJSON((SimpleJSON.JSONClass) json["avatar"]);
    		}
		}
		catch(Exception e)
		{
		}
		
		try
		{
			player.coach = string.IsNullOrEmpty((string) json["coach"]) ? "Standard" : (string) json["coach"];
		}
		catch(Exception e)
		{
			player.coach = "Standard";
		}
		
		try
		{
			// if drinks isnt present 
			player.drinks = !string.IsNullOrEmpty((string) json["drinks"]) ? int.Parse((string) json["drinks"]) : 0;
		}
		catch(Exception e)
		{
			player.drinks = 0;
		}
		
		try
		{
			// buildVersion comes from the "currentVersion" key.
			player.buildVersion = (string) json["currentVersion"];
		}
		catch(Exception e)
		{
			player.buildVersion = string.Empty;
		}
		
		try
		{
			player.installedVersion = (string) json["installedVersion"];
		}
		catch(Exception e)
		{
			player.installedVersion = string.Empty;
		}
		
		return player;
	}
	
	/// <summary>
	/// The first four columns are read without a guard, so a missing one throws. The avatar is
	/// built from the same row, and any failure there leaves avatar null instead of failing the
	/// player. Like STFriend, it returns null.
	/// </summary>
	virtual public STPlayer rowToEntity(DataRow row)
	{
		playerId = ((string)(row["playerId"]));
		displayName = ((string)(row["displayName"]));
		trophy = ((string)(row["trophy"]));
		onlineProfile = ((string)(row["onlineProfile"]));
		 try
		{
			isGarteNoAccount = RuntimeServices.UnboxBoolean(row["isGarteNoAccount"]); 
		}
		catch(Exception e)
		{
			isGarteNoAccount = false;
		}
		try
		{
			firstName = ((string)(row["firstName"]));
		}
		catch(Exception e)
		{
			firstName = string.Empty;
		}
		try
		{
			lastName = ((string)(row["lastName"]));
		}
		catch(Exception e)
		{
			lastName = string.Empty;
		}
		
		try
		{
			coach = !string.IsNullOrEmpty((string)row["coach"]) ? (string) row["coach"] : "Standard";
		}
		catch(Exception e)
		{
			coach = "Standard";
		}
		
		try
		{
			// if drinks isnt present throw an error
			drinks = RuntimeServices.UnboxInt32(row["drinks"]); 
		}
		catch(Exception e)
		{
			drinks = 0;
		}
		try
		{
			isAnonymous = RuntimeServices.UnboxBoolean(row["isAnonymous"]); 
		}
		catch(Exception e)
		{
			isAnonymous = false;
		}
		
		trophy = ((string)(row["trophy"]));
		try {
			syncRequired = RuntimeServices.UnboxBoolean(row["syncRequired"]);
		} catch (Exception e)
		{
			syncRequired = false;
		}
		
		try {
			displayNameSyncRequired = RuntimeServices.UnboxBoolean(row["displayNameSyncRequired"]);
		} catch (Exception e)
		{
			displayNameSyncRequired = false;
		}
			
		try {
			avatar = new STAvatar(row);
		} catch (Exception e)
		{
			avatar = null;
		}
		
		return null;
	}
	
	public override string ToString()
	{
		return str;
	}
}
[System.Serializable]
public class STPlayerLocalizedRank 
{
	public RankData world;
	public RankData region;
	public RankData friends;
	
	public STPlayerLocalizedRank() {}
	
	static public STPlayerLocalizedRank parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null );
	}
	
	/// <summary>
	/// The three tables are parsed without a guard, so a failure in any one of them reaches the
	/// caller, and tables after it are not set.
	/// </summary>
	static public STPlayerLocalizedRank parseJSON(SimpleJSON.JSONClass json, STPlayerLocalizedRank localizedRank)
	{
		if( RuntimeServices.EqualityOperator(localizedRank, null) ) localizedRank = new STPlayerLocalizedRank();
		
		localizedRank.world = RankData.parseJSON((SimpleJSON.JSONClass) json["world"] );
		localizedRank.region = RankData.parseJSON((SimpleJSON.JSONClass) json["region"] );
		localizedRank.friends = RankData.parseJSON((SimpleJSON.JSONClass) json["friends"] );
		
		return localizedRank;
	}
}
[System.Serializable]
public class STPlayerTourRank
{
	public TourRank current;
	public TourRank previous;

	
	public STPlayerTourRank() {}
	
	static public STPlayerTourRank parseJSON(JsonData json)
	{
		return parseJSON(json, null);
	}
	
	/// <summary>
	/// A failure while reading current or previous leaves that field as it was, which is null on a
	/// new instance.
	/// </summary>
	static public STPlayerTourRank parseJSON(JsonData json, STPlayerTourRank playerRank) 
	{
		if( RuntimeServices.EqualityOperator(playerRank, null) ) playerRank = new STPlayerTourRank();
	  	try {
	  	  	playerRank.current = TourRank.parseJSON((JsonData) json["current"]);
  		}
		catch(Exception e) {
	  	 	// Don't care, because it might be an anonymous / first time play[]
	  	}
	  	try {
	  	  	playerRank.previous = TourRank.parseJSON((JsonData) json["previous"]);
	  	}catch(Exception e)  {
	  	  	// again, don't care.
	  	}
		
		return playerRank;
	}
	
	static public STPlayerTourRank parseJSON(SimpleJSON.JSONClass json )
	{
		return parseJSON(json, null);
	}

	static public STPlayerTourRank parseJSON(SimpleJSON.JSONClass json, STPlayerTourRank playerRank) 
	{
		if( RuntimeServices.EqualityOperator(playerRank, null) ) playerRank = new STPlayerTourRank();
	  	try
	  	{
	  	  	// The "as" cast gives null when the value is not an object, and that null is handed to
	  	  	// TourRank.parseJSON; any exception is logged and skipped.
	  	  	playerRank.current = TourRank.parseJSON(json["current"] as SimpleJSON.JSONClass);
  		}
		catch(Exception e)
		{
			Debug.LogError(e);
	  	 	// Don't care, because it might be an anonymous / first time play[]
	  	}
	  	try
	  	{
	  	  	playerRank.previous = TourRank.parseJSON(json["previous"] as SimpleJSON.JSONClass);
	  	}
	  	catch(Exception e)
	  	{
			Debug.LogError(e);
	  	  	// again, don't care.
	  	}
		
		return playerRank;
	}
}
[System.Serializable]
public class STTrophy
{
	public string title;
	public string description;
	public int time;
	public string gameMode;
	public TrophyURL image;
	
	public STTrophy() {}
	
	/// <summary>
	/// Every column is required; a missing or null one throws from the constructor.
	/// </summary>
	public STTrophy(DataRow row)
	{
		title = (string) row["title"];
		description = (string) row["description"];
		time = RuntimeServices.UnboxInt32(row["time"]);
		gameMode = (string) row["gameMode"];
		image = new TrophyURL( (string) row["image"] );
	}
	
	static public STTrophy parseJSON(SimpleJSON.JSONClass json)
	{
		return parseJSON( json, null );
	}
	
	/// <summary>
	/// Only description is guarded; a missing or non-numeric time makes int.Parse throw to the
	/// caller.
	/// </summary>
	static public STTrophy parseJSON(SimpleJSON.JSONClass json, STTrophy trophy)
	{
		if( RuntimeServices.EqualityOperator(trophy, null) ) trophy = new STTrophy();
		trophy.title = (string) json["title"];
		try
		{
			trophy.description = (string) json["description"];
		}
		catch(Exception e)
		{
		}
		trophy.time =  int.Parse((string) json["time"]);
		trophy.gameMode = (string) json["gameMode"];
		trophy.image = new TrophyURL( (string) json["image"] );
		
		return trophy;
	}
}
[System.Serializable]
public class SeedConfig
{
	public string slamId;
	public string playerId;
	public int seed;
	public string gender;
	public bool lost;
	public bool isYou;
	public bool isOpponent;

	// local vars
	public PlayerConfig player;
	
	public SeedConfig() {}
	
	/// <summary>
	/// Takes seed, id and sex from the player config, writing gender as "male" or "female". slamId
	/// is left unset.
	/// </summary>
	public SeedConfig(PlayerConfig player)
	{
		this.player = player;
		this.seed = this.player.seed;
		this.playerId = this.player.id;
		this.gender = !player.female ? "male" : "female";
	}
	
	public SeedConfig(DataRow row )
	{
		rowToEntity(row);
	}
	
	/// <summary>
	/// The player is cloned through PlayerConfig.clone, so the copy does not share it; a seed with
	/// no player throws here.
	/// </summary>
	virtual public SeedConfig clone()
	{
		SeedConfig sc 	= new SeedConfig();
		sc.slamId 		= this.slamId;
		sc.playerId 	= this.playerId;
		sc.seed 		= this.seed;
		sc.gender 		= this.gender;
		sc.lost 		= this.lost;
		sc.isYou 		= this.isYou;
		sc.isOpponent 	= this.isOpponent;
		sc.player 		= (PlayerConfig)this.player.clone();
		return sc;
	}
	
	/// <summary>
	/// Only slamId, playerId, seed and gender come from the row; player, lost, isYou and isOpponent
	/// keep their default values.
	/// </summary>
	virtual public SeedConfig rowToEntity(DataRow row)
	{
		slamId = ((string)(row["slamId"]));
		playerId = ((string)(row["playerId"]));
  		seed = RuntimeServices.UnboxInt32(row["seed"]);
  		gender = ((string)(row["gender"]));
		return this;
	}
}
[System.Serializable]
public class SlamMatchResult
{
	public SeedConfig player1;
	public SeedConfig player2;
	public TennisScore score1;
	public TennisScore score2;
	
	public SlamMatchResult() 
	{
		// Both scores start as empty lists.
		score1 = new TennisScore();
		score2 = new TennisScore();
	}
}
[System.Serializable]
public class TennisScore
{
	public List<int> score;
	
	public TennisScore()
	{
		score = new List<int>();
	}
	
	public TennisScore(int[] score)
	{
		this.score = new List<int>(score);
	}
	
	/// <summary>
	/// The set count chooses how many sets are copied: 1 or 2 copies set1, 3 or 4 copy sets 1 to 3,
	/// 5 or more copy all five, and 0 leaves the list empty. For example, a best-of-three match
	/// with scores 6, 3, 7 gives [6,3,7].
	/// </summary>
	virtual public void setScore(ScoreConfig score, int numberOfSets)
	{
		this.score.Clear();
		if( numberOfSets >= 1 )this.score.Add(score.set1);
		if( numberOfSets >= 3 )
		{
			this.score.Add(score.set2);
			this.score.Add(score.set3);
		}
		if( numberOfSets >= 5 )
		{
			this.score.Add(score.set4);
			this.score.Add(score.set5);
		}
	}
	
	/// <summary>
	/// The list is replaced by a new copy of the array, so later changes to the array don't reach
	/// this score.
	/// </summary>
	virtual public void setScore(int[] score)
	{
		if( this.score != null ) this.score.Clear();
		this.score = new List<int>(score);
	}
	
	virtual public void reset()
	{
		score.Clear();
	}
	
	/// <summary>
	/// Compares total games over all sets, not sets won: [6,4,7] sums to 17 and [3,6,5] to 14, so
	/// the result is 1. It returns -1 when this total is lower and 0 when they are equal.
	/// </summary>
	virtual public int compare( TennisScore rhs )
	{
		int ourTotal =0;
		int theirTotal = 0;
		score.ForEach( delegate( int item){ ourTotal += item; } );
		rhs.score.ForEach( delegate( int item){ theirTotal += item; } );
		return ourTotal > theirTotal ? 1 : ourTotal < theirTotal ? -1 : 0;
	}
	
	/// <summary>
	/// Joins the set scores with commas and no trailing comma, such as "6,4,7"; an empty score
	/// gives an empty string.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		for( int i=0; i< score.Count; i++ )
		{
			sb.Append(score[i].ToString());
			if( i< score.Count - 1) sb.Append(",");
		}
		return sb.ToString();
	}
}
