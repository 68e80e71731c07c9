/*
 * Editor tool that loads a trophy image when the load box is ticked. A handed trophy goes to the
 * character model and a plain one goes to the SmartSprite.
 */
#pragma warning disable 1591
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(SmartSprite))]
public class TrophyPlacementTest : MonoBehaviour
{
	public string trophyId;

	public string handsId;

	public bool handed;

	public bool load;

	public CharacterModel character;

	public SmartSprite smartSprite;

	public readonly string urlformat;

	public readonly string handUrlFormat;

	public TrophyPlacementTest()
	{
		urlformat = "http://static.example-cdn.example/db/tennislive/trophies/{OS}/trophy{TROPHY}@{RES}.png";
		handUrlFormat = "http://static.example-cdn.example/db/tennislive/trophies/{OS}/trophy{TROPHY}_hands{HANDS}@{RES}.png";
	}

	public virtual void Update()
	{
		// load works as a one-shot trigger. It is cleared before loading, so Update loads once per
		// tick of the box, and nothing happens without a trophyId.
		if (load && !string.IsNullOrEmpty(trophyId))
		{
			load = false;
			if (handed && !string.IsNullOrEmpty(handsId))
			{
				string url = handUrlFormat.Replace("{TROPHY}", trophyId).Replace("{HANDS}", handsId);
				character.trophy = new TrophyURL(url);
			}
			else
			{
				string url2 = urlformat.Replace("{TROPHY}", trophyId);
				smartSprite.load(url2, "trophySilhouette");
			}
		}
	}

	public virtual void Main()
	{
	}
}
