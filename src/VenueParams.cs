using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A venue as the tour, daily and exhibition data describe it (the "venue" object of their JSON,
/// or the venue* columns of a stored row); toVenueConfig turns it into the court settings a match
/// is played with.
/// </summary>
[Serializable]
public class VenueParams
{
	public string surface;
	public string assets;
	public string tileImage;
	public bool crowd;
	public bool french;
	public List<string> ambient;
	public bool umpire;
	public bool netShadow;
	public bool shadow;
	public string officials;
	public Color backboard;
	public Color courtSurface;
	public Color courtSurround;
	public string surfaceTexture;
	public string courtType;
	public string linesLogo;
	public string scuffMarks;
	public Color menuBackground;

	public VenueParams()
	{
		ambient = new List<string>();
	}

	public VenueParams(DataRow row)
	{
		surface = (string)row["venueSurface"];
		assets = (string)row["venueAssetBundle"];
		tileImage = (string)row["venueTileImage"];
		crowd = Convert.ToBoolean(row["venueCrowd"]);
		french = Convert.ToBoolean(row["venueFrench"]);
		ambient = ambientFromString((string)row["venueAmbient"]);
		umpire = Convert.ToBoolean(row["venueUmpire"]);
		netShadow = Convert.ToBoolean(row["venueNetShadow"]);
		shadow = Convert.ToBoolean(row["venueShadow"]);
		officials = (string)row["venueOfficials"];
		backboard = STCommon.HexToRGB((string)row["venueBackboard"]);
		courtSurface = STCommon.HexToRGB((string)row["venueCourtSurface"]);
		courtSurround = STCommon.HexToRGB((string)row["venueCourtSurround"]);
		surfaceTexture = (string)row["venueSurfaceTexture"];
		courtType = (string)row["venueCourtType"];
		linesLogo = (string)row["venueLinesLogo"];
		scuffMarks = (string)row["venueScuffMarks"];
		menuBackground = STCommon.HexToRGB((string)row["menuBackground"]);
	}

	/// <summary>
	/// Flags are "true"/"false" text and colours are RRGGBB hex; ambient is a comma-separated list
	/// of sound names.
	/// </summary>
	public static VenueParams parseJSON(JSONClass json)
	{
		VenueParams venue = new VenueParams();
		venue.surface = json["surface"];
		venue.assets = json["assets"];
		venue.tileImage = json["tileImage"];
		venue.crowd = isTrue(json["crowd"]);
		venue.french = isTrue(json["french"]);
		venue.ambient = ambientFromString(json["ambient"]);
		venue.umpire = isTrue(json["umpire"]);
		venue.netShadow = isTrue(json["netShadow"]);
		venue.shadow = isTrue(json["shadow"]);
		venue.officials = json["officials"];
		venue.backboard = STCommon.HexToRGB(json["backboard"]);
		venue.courtSurface = STCommon.HexToRGB(json["courtSurface"]);
		venue.courtSurround = STCommon.HexToRGB(json["courtSurround"]);
		venue.surfaceTexture = json["surfaceTexture"];
		venue.courtType = json["courtType"];
		venue.linesLogo = json["linesLogo"];
		venue.scuffMarks = json["scuffMarks"];
		venue.menuBackground = STCommon.HexToRGB(json["menuBackground"]);
		return venue;
	}

	public virtual string ambientToString()
	{
		return string.Join(",", ambient);
	}

	/// <summary>
	/// A non-empty asset bundle address makes the venue custom; its id is taken from that address.
	/// Ambient sounds are loaded from Resources by name.
	/// </summary>
	public virtual VenueConfig toVenueConfig()
	{
		List<AudioClip> ambientSounds = new List<AudioClip>();
		foreach (string name in ambient)
		{
			AudioClip clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
			if (clip != null) ambientSounds.Add(clip);
		}
		VenueConfig config = new VenueConfig(string.Empty, surface, string.Empty, string.Empty, crowd, umpire, french, ambientSounds, assets);
		config.id = config.getVenueIdFromUrl();
		config.menuBgnColour = menuBackground;
		config.shadow = shadow;
		config.netShadow = netShadow;
		config.officials = officials;
		config.backboard = backboard;
		config.courtSurface = courtSurface;
		config.courtSurround = courtSurround;
		config.surfaceTexture = surfaceTexture;
		config.courtType = courtType;
		config.linesLogo = linesLogo;
		config.scuffMarks = scuffMarks;
		config.tileImage = tileImage;
		return config;
	}

	public virtual void dispose()
	{
		if (ambient != null)
		{
			ambient.Clear();
			ambient = null;
		}
		surface = null;
		assets = null;
		tileImage = null;
		officials = null;
		surfaceTexture = null;
		courtType = null;
		linesLogo = null;
		scuffMarks = null;
	}

	private static bool isTrue(string value)
	{
		return value != null && value.ToLower() == "true";
	}

	private static List<string> ambientFromString(string text)
	{
		return new List<string>(string.IsNullOrEmpty(text) ? new string[0] : text.Split(','));
	}
}
