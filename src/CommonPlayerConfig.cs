/*
 * Appearance and handedness settings shared by player configurations. clone makes a fresh instance
 * and fills it through copyTo, so a subclass overriding both returns a copy of its own type.
 */
using System;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class CommonPlayerConfig {

	public string hairStyle;
	public string headGear;
	public Color skinColour;
	public Color hairColour;
	public Color hatColour;
	public Color kitColour;
	public Color kitSecondaryColour;
	public bool female;
	public bool leftHanded;
	public bool twoHandedBackhand;
	public Color shoeLowColour;
	public Color shoeHighColour;
	public Color racquetLowColour;
	public Color racquetHighColour;

	public CommonPlayerConfig()
	{
		// A two-handed backhand is the default; every other field keeps its language default until
		// it is set.
		twoHandedBackhand = true;
	}

	public virtual CommonPlayerConfig clone() 
	{
		CommonPlayerConfig config = new CommonPlayerConfig();
		copyTo(config);
	
		return config;
	}
	
	/// <summary>
	/// Every field is a bool, an immutable string or a Unity Color struct, so the target shares
	/// nothing mutable with the source.
	/// </summary>
	public virtual void copyTo(CommonPlayerConfig config) 
	{
		config.hairStyle = hairStyle;
		config.headGear = headGear;
		config.skinColour = skinColour;
		config.hairColour = hairColour;
		config.hatColour = hatColour;
		config.kitColour = kitColour;
		config.kitSecondaryColour = kitSecondaryColour;
		config.female = female;
		config.leftHanded = leftHanded;
		config.twoHandedBackhand = twoHandedBackhand;
		config.shoeLowColour = shoeLowColour;
		config.shoeHighColour = shoeHighColour;
		config.racquetLowColour = racquetLowColour;
		config.racquetHighColour = racquetHighColour;
	}
}
