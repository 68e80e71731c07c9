/*
 * Full player profile: appearance inherited from CommonPlayerConfig, names, gameplay tuning
 * values, grunt, seed and tournament points. It is filled either from a DataRow, where every read
 * is unguarded except uniqueName, or from a JSONClass, where values are parsed leniently and
 * failures leave the current values. Both paths take racquet and shoe colours from the app's
 * config store, not from the source data. clone, copyTo and copyGamePlayConfigsTo copy different
 * sets of fields between instances, and dispose releases the strings and the points list.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

/**
 *  Based on item defined in Store database
 */ 
[System.Serializable]
public class PlayerConfig : CommonPlayerConfig
{
	/// <summary>
	/// Not set by rowToEntity, parseJSON or either copy method in this class.
	/// </summary>
	public bool userControlled;
	public string id;
	public string shortName;
	public string fullName;	
	
    public double runSpeed;
    public double serveSpeed;
    public double smashSpeed;
    public double forehandSpeed;
    public double backhandSpeed;
    public double followThroughTime;
    public double reactionTime;
    public double accuracy;
    public double netApproachProbability;
    public double shotPlacement;
    public int timingAccuracy;

	public string grunt;

	/// <summary>
	/// Set only by parseJSON, and not copied by copyTo.
	/// </summary>
	public int seed;
	public int tournamentPoints;
	/// <summary>
	/// Filled by parseJSON from the JSON points array, with cumulativePoints holding their sum; the
	/// list stays null unless parseJSON has run.
	/// </summary>
	public List<int> previousSeasonTournamentPoints;
	public int cumulativePoints;
	public string uniqueName;

	public PlayerConfig()
	{}

	/// <summary>
	/// The base constructor's two-handed default is then overwritten from the row by rowToEntity.
	/// </summary>
	public PlayerConfig(DataRow row) :
		base()
	{
		rowToEntity(row);
	}
	
	/// <summary>
	/// Because playerConfig has the static type PlayerConfig, this call picks the
	/// copyTo(PlayerConfig) overload, so both base and player fields are copied.
	/// </summary>
	public override CommonPlayerConfig clone() 
	{
		PlayerConfig playerConfig = new PlayerConfig();
		copyTo(playerConfig);
		
		return playerConfig;
	}
	
	/// <summary>
	/// This is a separate overload, not an override of copyTo(CommonPlayerConfig); a call with a
	/// CommonPlayerConfig-typed argument copies only the base fields. userControlled, seed and
	/// previousSeasonTournamentPoints are not copied and keep the target's values.
	/// </summary>
	public virtual void copyTo(PlayerConfig playerConfig) {
		base.copyTo(playerConfig);
		playerConfig.id = id;
		playerConfig.shortName = shortName;
		playerConfig.fullName = fullName;
		playerConfig.runSpeed = runSpeed;
		playerConfig.serveSpeed = serveSpeed;
		playerConfig.smashSpeed = smashSpeed;
		playerConfig.forehandSpeed = forehandSpeed;
		playerConfig.backhandSpeed = backhandSpeed;
		playerConfig.followThroughTime = followThroughTime;
		playerConfig.reactionTime = reactionTime;
		playerConfig.accuracy = accuracy;
		playerConfig.netApproachProbability = netApproachProbability;
		playerConfig.shotPlacement = shotPlacement;
		playerConfig.timingAccuracy = timingAccuracy;
		playerConfig.grunt = grunt;
		playerConfig.tournamentPoints = tournamentPoints;
		playerConfig.uniqueName = uniqueName;
		playerConfig.cumulativePoints = cumulativePoints;
	}

	/// <summary>
	/// Copies only the eleven gameplay tuning values; the target's identity, appearance and points
	/// are left untouched.
	/// </summary>
	public virtual void copyGamePlayConfigsTo(PlayerConfig playerConfig) 
	{
		playerConfig.runSpeed = runSpeed;
		playerConfig.serveSpeed = serveSpeed;
		playerConfig.smashSpeed = smashSpeed;
		playerConfig.forehandSpeed = forehandSpeed;
		playerConfig.backhandSpeed = backhandSpeed;
		playerConfig.followThroughTime = followThroughTime;
		playerConfig.reactionTime = reactionTime;
		playerConfig.accuracy = accuracy;
		playerConfig.netApproachProbability = netApproachProbability;
		playerConfig.shotPlacement = shotPlacement;
		playerConfig.timingAccuracy = timingAccuracy;
	}

	/// <summary>
	/// Reads the same eleven values from JSON strings. Each parse has its own try, so a missing or
	/// malformed key leaves that field unchanged while the rest still load. For example, runSpeed
	/// "1.5" with accuracy "x" sets runSpeed to 1.5 and keeps the old accuracy. double.Parse uses
	/// the current culture's number format.
	/// </summary>
	public virtual void copyGamePlayConfigs(JSONClass json)
	{
        try{
			runSpeed = double.Parse((string) json["runSpeed"]);
        }
        catch(Exception e){
        }
        try{
			serveSpeed = double.Parse((string) json["serveSpeed"]);
		}
        catch(Exception e){
        }
        try{
			smashSpeed = double.Parse((string) json["smashSpeed"]);
		}
        catch(Exception e){
        }
        try{
			forehandSpeed = double.Parse((string) json["forehandSpeed"]);
		}
        catch(Exception e){
        }
        try{
			backhandSpeed = double.Parse((string) json["backhandSpeed"]);
		}
        catch(Exception e){
        }
        try{
			followThroughTime = double.Parse((string) json["followThroughTime"]);
		}
        catch(Exception e){
        }
        try{
			reactionTime = double.Parse((string) json["reactionTime"]);
		}
        catch(Exception e){
        }
        try{
			accuracy = double.Parse((string) json["accuracy"]);
		}
        catch(Exception e){
        }            
        try{
			netApproachProbability = double.Parse((string) json["netApproachProbability"]);
		}
        catch(Exception e){
        }
        try{
			shotPlacement = double.Parse((string) json["shotPlacement"]);
		}
        catch(Exception e){
        }
        try{
			// The value is parsed as a double and then cast, which truncates toward zero: "7.9"
			// gives 7.
			timingAccuracy = (int) double.Parse((string) json["timingAccuracy"]);
		}
        catch(Exception e){
        }
	}
	
	/// <summary>
	/// Only the uniqueName read is guarded. Any other failing read or cast propagates to the caller
	/// and leaves the fields assigned before it already set.
	/// </summary>
	public virtual PlayerConfig rowToEntity(DataRow row)
	{
		id = (string) row["id"];
		shortName = (string) row["shortName"];
		fullName = (string) row["fullName"];
		female = (bool) row["female"];
		leftHanded = (bool) row["leftHanded"];
		twoHandedBackhand = (bool) row["twoHandedBackhand"];
        runSpeed = (double) row["runSpeed"];
        serveSpeed = (double) row["serveSpeed"];
        smashSpeed = (double) row["smashSpeed"];
        forehandSpeed = (double) row["forehandSpeed"];
        backhandSpeed = (double) row["backhandSpeed"];
        followThroughTime = (double) row["followThroughTime"];
        reactionTime = (double) row["reactionTime"];
        accuracy = Convert.ToDouble(row["accuracy"]);
        netApproachProbability = (double) row["netApproachProbability"];
        shotPlacement = (double) row["shotPlacement"];
        timingAccuracy = (int) row["timingAccuracy"];
        hairStyle = (string) row["hairStyle"];
        headGear = (string)  row["headGear"];
        
       	skinColour = STCommon.DecimalToColor((int) row["skinColour"]);
        hairColour = STCommon.DecimalToColor((int) row["hairColour"]);
        hatColour = STCommon.DecimalToColor((int) row["hatColour"]);
        kitColour = STCommon.DecimalToColor((int) row["kitColour"]);
        kitSecondaryColour = STCommon.DecimalToColor((int) row["kitSecondaryColour"]);
        grunt = (string) row["grunt"];

        // Racquet and shoe colours come from the config store's "standard" racquet and
        // "stickBasic" shoe, not from the row; parseJSON does the same.
        Racquet racquet = App.Instance().storeManager.configStore.retrieveRacquet("standard");
        racquetLowColour = racquet.lowlightColour;
        racquetHighColour = racquet.highlightColour;

        Shoe shoe = App.Instance().storeManager.configStore.retrieveShoe("stickBasic");
        // color2 feeds the low shoe colour and color1 feeds the high one.
        shoeLowColour = shoe.color2;
        shoeHighColour = shoe.color1;

		// uniqueName is optional: if the read throws, the field keeps its previous value.
		try {
			uniqueName = (string) row["uniqueName"];
		}
		catch (Exception e) {
		}
		
		return this;
	}
	
	public static PlayerConfig parseJSON(JSONClass json)
	{
		// Passing null makes the overload below create a new PlayerConfig.
		return parseJSON(json, null);
	}
	
	/// <summary>
	/// Given a non-null playerConfig, this updates it in place and returns the same object.
	/// </summary>
	public static PlayerConfig parseJSON(JSONClass json, PlayerConfig playerConfig)
	{
		if (null == playerConfig) // basing PlayerConfig off json not yet created PlayerProfile
		{
			playerConfig = new PlayerConfig();
		}
		
		// The appearance block is one try: values are assigned in order until the first failure,
		// which is logged, and the rest of the block is skipped. For example, a non-numeric
		// backhandHands keeps the names, sex and handedness already set but skips hair, colours,
		// grunt, racquet and shoe.
		try {
			playerConfig.shortName = (string) json["shortName"];
			playerConfig.fullName = (string) json["fullName"];
			string sex = (string) json["sex"];
			// Only the exact string "female" sets female, and any other value gives false; "left"
			// works the same way for leftHanded.
			playerConfig.female = (sex == "female");
			string handed = (string) json["handed"];
			playerConfig.leftHanded = (handed == "left");
			// "2" means two-handed and any other integer means one-handed; a non-integer throws
			// into the catch below.
			playerConfig.twoHandedBackhand = int.Parse((string) json["backhandHands"]) == 2;
			playerConfig.hairStyle = (string) json["hairStyle"];
			playerConfig.headGear = (string)  json["headGear"];
			playerConfig.skinColour = STCommon.HexToRGB((string) json["skinColour"]);
			playerConfig.hairColour = STCommon.HexToRGB((string) json["hairColour"]);
			playerConfig.hatColour = STCommon.HexToRGB((string) json["hatColour"]);
			playerConfig.kitColour = STCommon.HexToRGB((string) json["kitColour"]);
			playerConfig.kitSecondaryColour = STCommon.HexToRGB((string) json["kitSecondaryColour"]);
			playerConfig.grunt = (string) json["grunt"];
            Racquet racquet = App.Instance().storeManager.configStore.retrieveRacquet("standard");
            playerConfig.racquetLowColour = racquet.lowlightColour;
            playerConfig.racquetHighColour = racquet.highlightColour;
            Shoe shoe = App.Instance().storeManager.configStore.retrieveShoe("stickBasic");
            playerConfig.shoeLowColour = shoe.color2;
            playerConfig.shoeHighColour = shoe.color1;
        }
        catch(Exception e){
            Debug.LogError(e);
        }
        
        // From here each field has its own try, as in copyGamePlayConfigs: failures are silent and
        // leave the current value.
        try{
			playerConfig.runSpeed = double.Parse((string) json["runSpeed"]);
        }
        catch(Exception e){
        }
        try{
			playerConfig.serveSpeed = double.Parse((string) json["serveSpeed"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.smashSpeed = double.Parse((string) json["smashSpeed"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.forehandSpeed = double.Parse((string) json["forehandSpeed"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.backhandSpeed = double.Parse((string) json["backhandSpeed"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.followThroughTime = double.Parse((string) json["followThroughTime"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.reactionTime = double.Parse((string) json["reactionTime"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.accuracy = double.Parse((string) json["accuracy"]);
 		}
        catch(Exception e){
        }            
        try{
			playerConfig.netApproachProbability = double.Parse((string) json["netApproachProbability"]);
 		}
        catch(Exception e){
        }
        try{
			playerConfig.shotPlacement = double.Parse((string) json["shotPlacement"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.timingAccuracy = (int) double.Parse((string) json["timingAccuracy"]);
		}
        catch(Exception e){
        }
        try{
			// This is the only place seed is assigned.
			playerConfig.seed = int.Parse((string) json["seed"]);
		}
        catch(Exception e){
        }
        try{
			playerConfig.uniqueName = (string) json["uniqueName"];
 		}
        catch(Exception e){
        }
		
		// points are a collection
		try{
			// The list and total are reset before reading, so repeated calls do not accumulate.
			// Entries are parsed in order: ["120","80"] gives [120, 80] and 200, while
			// ["120","x","80"] stops at "x", leaving [120] and 120.
			playerConfig.previousSeasonTournamentPoints = new List<int>();
			playerConfig.cumulativePoints = 0;
			int points = 0;
			foreach (JSONNode history in json["points"].Childs){
				points = int.Parse((string) history);
				playerConfig.previousSeasonTournamentPoints.Add(points);
				playerConfig.cumulativePoints += points;
			}
 		}
        catch(Exception e){
        }

		return playerConfig;
	}
	
	/// <summary>
	/// Nulls the strings, then clears and drops the points list; number, colour and flag fields
	/// keep their values.
	/// </summary>
	public virtual void dispose()
	{
		id = null;
		shortName = null;
		fullName = null;
		grunt = null;
		
		// The list can be null here because only parseJSON creates it.
		if (null != previousSeasonTournamentPoints) 
		{
			previousSeasonTournamentPoints.Clear();
			previousSeasonTournamentPoints = null;
		}
		
		uniqueName = null;
	}
}
