/*
 * Holds three venue configurations, built once in the static initialiser, and looks them up by id.
 * Those initialisers call Sound.Instance() and STUtils.constructInGameBundleUrl, so the first use
 * of Venues also runs those calls. idToUI and UItoId switch the case of an id's first character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Venues {
	public Venues() {

	}
	
	public static readonly VenueConfig training 	= new VenueConfig( "training", Surfaces.hard, "court-training-end1", "court-training-end2", false, false, false, new List<AudioClip>{Sound.Instance().TrainingAmbient1, Sound.Instance().TrainingAmbient2}, STUtils.constructInGameBundleUrl("training"));
	public static readonly VenueConfig park		= new VenueConfig( "park", Surfaces.hard, "court-park-end1",     "court-park-end2", false, false, false, new List<AudioClip>{Sound.Instance().ParkAmbient}, STUtils.constructInGameBundleUrl("park")); 
	public static readonly VenueConfig parkGrass	= new VenueConfig( "parkgrass", Surfaces.grass, "court-parkgrass-end1",     "court-parkgrass-end2", true, true, false, null, STUtils.constructInGameBundleUrl("parkgrass")); 
	
	/// <summary>
	/// Null or unknown ids return training, because result starts as training and only the three
	/// cases replace it.
	/// </summary>
	public static VenueConfig getVenue( string id ) {
		VenueConfig result = training;
		switch( id ) {
		case "training": result = training; break;
		case "park": result = park; break;
		case "parkgrass": result = parkGrass; break;
		}	
		return result;
	}
	
	/// <summary>
	/// Only the first character changes: park becomes Park and the rest is copied. A null or empty
	/// id throws, since id[0] needs a character.
	/// </summary>
	public static string idToUI(string id) {		
		return id[0].ToString().ToUpper() + id.Substring(1);		
	}
	
	/// <summary>
	/// Undoes idToUI for these ids: Park gives back park.
	/// </summary>
	public static string UItoId(string id) {		
		return id[0].ToString().ToLower() + id.Substring(1);		
	}
}
