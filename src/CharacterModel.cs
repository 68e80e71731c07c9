using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's figure on menus, popups and finish screens. The create calls build it from the prefab
/// of a pose ("Characters/" + model name) on a copy of the given config (an STAvatar or a PlayerConfig,
/// keeping its type) and announce it on the next frame: a single model through modelCreated, the models
/// of a list through modelCreatedMultiple in the order asked (a list of one through modelCreated too).
/// The look is drawn by the prefab's part sprites, found by name (skin, hairType, hatType, shirt...);
/// a part the prefab lacks is skipped.
/// </summary>
[Serializable]
public class CharacterModel : MonoBehaviour
{
	// Poses: standing, winning, losing, holding the trophy, standing (second pose), and the portrait.
	public const string model3 = "model3";
	public const string model4 = "model4";
	public const string model5 = "model5";
	public const string model6 = "model6";
	public const string model7 = "model7";
	public const string model3_thumb = "model3_thumb";

	public static Signal1 modelCreated = new Signal1(typeof(CharacterModel));
	public static Signal1 modelCreatedMultiple = new Signal1(typeof(CharacterModel[]));

	private CommonPlayerConfig config;
	private bool mirrored;

	public static void createAsync(CommonPlayerConfig config, string model)
	{
		CharacterModel character = create(config, model);
		character.StartCoroutine(announce(new CharacterModel[] { character }, false));
	}

	public static void createThumbAsync(CommonPlayerConfig[] configs, string[] models)
	{
		createAsync(configs, models);
	}

	public static void createAsync(CommonPlayerConfig[] configs, string[] models)
	{
		CharacterModel[] characters = new CharacterModel[configs.Length];
		for (int i = 0; i < configs.Length; i++)
			characters[i] = create(configs[i], models[i]);
		characters[0].StartCoroutine(announce(characters, true));
	}

	private static CharacterModel create(CommonPlayerConfig config, string model)
	{
		CharacterModel character = (CharacterModel)STUtils.createObject("Characters/" + model, typeof(CharacterModel));
		STUtils.AddComponentIfNotAdded(character.gameObject, typeof(AnchorPoint));
		STUtils.AddComponentIfNotAdded(character.gameObject, typeof(AlphaChannel));
		character.setConfig(config.clone());
		return character;
	}

	private static IEnumerator announce(CharacterModel[] characters, bool list)
	{
		yield return null;
		if (characters.Length == 1) modelCreated.dispatch(characters[0]);
		if (list) modelCreatedMultiple.dispatch(characters);
	}

	/// <summary>
	/// The config the model shows, with every edit made through the setters.
	/// </summary>
	public virtual CommonPlayerConfig getConfig()
	{
		return config;
	}

	public virtual CommonPlayerConfig charcterAppearanceConfig
	{
		get { return config; }
	}

	/// <summary>
	/// Shows config as given (not a copy) and redraws every part.
	/// </summary>
	public virtual void setConfig(CommonPlayerConfig config)
	{
		this.config = config;
		draw();
	}

	public virtual bool female
	{
		get { return config.female; }
	}

	public virtual bool leftHanded
	{
		get { return config.leftHanded; }
	}

	public virtual string hairStyle
	{
		set { config.hairStyle = value; draw(); }
	}

	public virtual string hatStyle
	{
		set { config.headGear = value; draw(); }
	}

	public virtual Color hairColor
	{
		set { config.hairColour = value; draw(); }
	}

	public virtual Color skinColor
	{
		set { config.skinColour = value; draw(); }
	}

	/// <summary>
	/// True for a left-handed player.
	/// </summary>
	public virtual bool handed
	{
		set { config.leftHanded = value; draw(); }
	}

	public virtual Color shirtColor
	{
		set { config.kitColour = value; draw(); }
	}

	// Shorts and stripes share the kit's second colour.
	public virtual Color shortsColor
	{
		set { config.kitSecondaryColour = value; draw(); }
	}

	public virtual Color stripesColor
	{
		set { config.kitSecondaryColour = value; draw(); }
	}

	public virtual Color hatColor
	{
		set { config.hatColour = value; draw(); }
	}

	public virtual Color batHighColor
	{
		set { config.racquetHighColour = value; draw(); }
	}

	public virtual Color batLowColor
	{
		set { config.racquetLowColour = value; draw(); }
	}

	/// <summary>
	/// The trophy held in the hands, loaded from its hands image; null puts it away.
	/// </summary>
	public virtual TrophyURL trophy
	{
		set
		{
			Transform part = transform.Find("trophy");
			if (part == null) return;
			part.gameObject.SetActive(value != null);
			if (value != null)
				((SmartSprite)STUtils.AddComponentIfNotAdded(part.gameObject, typeof(SmartSprite))).load(value.handURL, "trophySilhouette");
		}
	}

	/// <summary>
	/// Stops a pending announcement, so a model disposed before it arrives is never handed out.
	/// </summary>
	public virtual void dispose()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// The hair parts under a hat are shown only with a hat ("none" or no headGear is bareheaded). A
	/// left-handed player is the right-handed figure mirrored.
	/// </summary>
	private void draw()
	{
		bool hat = !string.IsNullOrEmpty(config.headGear) && config.headGear != CharacterConfig.none;
		paint("skin", config.skinColour, null, true);
		paint("hairType", config.hairColour, config.hairStyle, !hat);
		paint("hairShade", config.hairColour, config.hairStyle, !hat);
		paint("hairUnderHat", config.hairColour, config.hairStyle, hat);
		paint("hairShadeUnderHat", config.hairColour, config.hairStyle, hat);
		paint("hatType", config.hatColour, config.headGear, hat);
		paint("hatShade", config.hatColour, config.headGear, hat);
		paint("shirt", config.kitColour, null, true);
		paint("shorts", config.kitSecondaryColour, null, true);
		paint("stripes", config.kitSecondaryColour, null, true);
		paint("shoeHigh", config.shoeHighColour, null, true);
		paint("shoeLow", config.shoeLowColour, null, true);
		paint("batHigh", config.racquetHighColour, null, true);
		paint("batLow", config.racquetLowColour, null, true);
		if (mirrored != config.leftHanded)
		{
			mirrored = config.leftHanded;
			foreach (Transform part in transform)
			{
				part.localPosition = new Vector3(-part.localPosition.x, part.localPosition.y, part.localPosition.z);
				part.localScale = new Vector3(-part.localScale.x, part.localScale.y, part.localScale.z);
			}
		}
	}

	private void paint(string partName, Color colour, string sprite, bool shown)
	{
		Transform part = transform.Find(partName);
		if (part == null) return;
		part.gameObject.SetActive(shown);
		tk2dBaseSprite image = part.GetComponent<tk2dBaseSprite>();
		if (image == null) return;
		image.color = colour;
		if (sprite != null) image.SetSprite(sprite);
	}
}
