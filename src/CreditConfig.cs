/*
 * Holds a character's level, name, title, gender and handedness flags, hair style and headgear
 * names and five colours, filled from a data row. Text columns are cast directly to string, flags
 * go through Convert.ToBoolean, and each colour is stored as a whole number that
 * STCommon.DecimalToColor turns into a Unity Color.
 */
using System;
using System.Data;
using UnityEngine;

[System.Serializable]
public class CreditConfig {

	public int level;
	public string fullName;
	public string title;
	public bool female;
	public bool leftHanded;
	public string	hairStyle;
	public string	headGear;
	public Color	skinColour;
	public Color	hairColour;
	public Color	hatColour;
	public Color	kitColour;
	public Color	kitSecondaryColour;


	// Constructor
	public CreditConfig () {
	}

	public CreditConfig( DataRow row ) {
		rowToEntity( row );
	}

	public virtual CreditConfig rowToEntity(DataRow row) {
		level			= Convert.ToInt32(row["level"]);

		fullName		= (string)row["fullName"];
		title			= (string)row["title"];
		female			= Convert.ToBoolean(row["female"]);
		leftHanded		= Convert.ToBoolean(row["leftHanded"]);
		hairStyle		= (string)row["hairStyle"];
		headGear		= (string)row["headGear"];

		// Each colour column is first converted with Convert.ToInt32, so it may hold any numeric
		// type or numeric text before the colour conversion.
		skinColour		= STCommon.DecimalToColor(Convert.ToInt32(row["skinColour"]));
		hairColour		= STCommon.DecimalToColor(Convert.ToInt32(row["hairColour"]));
		hatColour		= STCommon.DecimalToColor(Convert.ToInt32(row["hatColour"]));
		kitColour		= STCommon.DecimalToColor(Convert.ToInt32(row["kitColour"]));
		kitSecondaryColour = STCommon.DecimalToColor(Convert.ToInt32(row["kitSecondaryColour"]));

		return this;
	}
}
