/*
 * Extends STPlayer with gender and a sync flag read from a database row, and builds PlayerConfig
 * objects for gameplay and for the attribute panel. toPlayerConfig copies identity and avatar
 * appearance onto a given config or, when none is given, onto the base "youMale" or "youFemale"
 * player from playersStore. The attribute-panel path raises base stats by training bonuses and by
 * the best racquet and shoe values from configStore, then divides a supplied config's stats by
 * those totals. The panel result and the best-item maxima are memoized in fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

[System.Serializable]
public class PlayerAccount : STPlayer
{
	[System.Serializable]
	public enum EnhancedAttributeType
	{
		RunSpeed,
		ServeSpeed,
		ForehandSpeed,
		BackhandSpeed,
		ReactionTime,
		Accuracy,
		None
	}

	private string _gender;

	private bool _female;

	/// <summary>
	/// Built once by retrievePlayerConfigForAttributePanel and reused on later calls.
	/// </summary>
	private PlayerConfig playerConfigForAttributePanel;

	/// <summary>
	/// For this and the next three maxima, 0 means not computed yet, so a result of 0 triggers a
	/// fresh scan on every call.
	/// </summary>
	private float maxAccuracy;

	private float maxPower;

	private float maxReactionTime;

	private float maxRunSpeed;

	public bool switchTourSyncRequired;

	public PlayerConfig userConfig;

	public virtual string playerGender
	{
		get
		{
			return _gender;
		}
		set
		{
			_gender = value;
			// Any value other than the exact string "female", including null, makes the player
			// male.
			_female = _gender == "female";
		}
	}

	public virtual bool female
	{
		get
		{
			return _female;
		}
		set
		{
			_female = value;
			// Keeps _gender in step, always as the lowercase word "male" or "female".
			_gender = ((!_female) ? "male" : "female");
		}
	}

	public PlayerAccount()
	{
		switchTourSyncRequired = false;
	}

	public PlayerAccount(DataRow row)
	{
		rowToEntity(row);
	}

	public override STPlayer rowToEntity(DataRow row)
	{
		base.rowToEntity(row);
		playerGender = RuntimeServices.ObjectToString(row["playerGender"]);
		switchTourSyncRequired = RuntimeServices.UnboxBoolean((object)row["switchTourSyncRequired"]);
		return this;
	}

	public virtual PlayerConfig toPlayerConfig()
	{
		return toPlayerConfig(userConfig);
	}

	public virtual string getPlayerName()
	{
		// Prefers lastName, falls back to displayName, and returns an empty string when both are
		// empty.
		string text = ((!string.IsNullOrEmpty(lastName)) ? lastName : displayName);
		return (!string.IsNullOrEmpty(text)) ? text : string.Empty;
	}

	/// <summary>
	/// Sums the chosen attribute's column over the player's base id through playersStore and
	/// divides by 100, so a sum of 15 becomes 0.15; None returns 0.
	/// </summary>
	public virtual float getTrainingEnhancedMultiplier(EnhancedAttributeType enhancedAttributeType)
	{
		string text = ((!female) ? "youMale" : "youFemale");
		string text2 = string.Empty;
		switch (enhancedAttributeType)
		{
		case EnhancedAttributeType.RunSpeed:
			text2 = "runSpeed";
			break;
		case EnhancedAttributeType.ServeSpeed:
			text2 = "serveSpeed";
			break;
		case EnhancedAttributeType.ForehandSpeed:
			text2 = "forehandSpeed";
			break;
		case EnhancedAttributeType.BackhandSpeed:
			text2 = "backhandSpeed";
			break;
		case EnhancedAttributeType.ReactionTime:
			text2 = "reactionTime";
			break;
		case EnhancedAttributeType.Accuracy:
			text2 = "accuracy";
			break;
		default:
			return 0f;
		}
		return (float)(App.Instance().storeManager.playersStore.retrieveSumOfEnhancedAttributes(text2, text) / 100.0);
	}

	/// <summary>
	/// Stats are computed from the base player, not from playerConfig. Example for runSpeed: base
	/// 10, training 0.15 gives 11.5; best shoe speed 20 adds 20/100*10 = 2, totalling 13.5; a
	/// supplied runSpeed of 10 becomes 10/13.5, about 0.74.
	/// </summary>
	public virtual PlayerConfig toAttributePanelPlayerConfig(PlayerConfig playerConfig)
	{
		PlayerConfig playerConfig2 = toPlayerConfig(null);
		double runSpeed = playerConfig2.runSpeed;
		double serveSpeed = playerConfig2.serveSpeed;
		double forehandSpeed = playerConfig2.forehandSpeed;
		double backhandSpeed = playerConfig2.backhandSpeed;
		double reactionTime = playerConfig2.reactionTime;
		double accuracy = playerConfig2.accuracy;
		runSpeed += getTrainingEnhancedMultiplier(EnhancedAttributeType.RunSpeed) * runSpeed;
		serveSpeed += getTrainingEnhancedMultiplier(EnhancedAttributeType.ServeSpeed) * serveSpeed;
		forehandSpeed += getTrainingEnhancedMultiplier(EnhancedAttributeType.ForehandSpeed) * forehandSpeed;
		backhandSpeed += getTrainingEnhancedMultiplier(EnhancedAttributeType.BackhandSpeed) * backhandSpeed;
		// Reaction time is reduced by training, where the other stats are increased.
		reactionTime -= getTrainingEnhancedMultiplier(EnhancedAttributeType.ReactionTime) * reactionTime;
		accuracy += getTrainingEnhancedMultiplier(EnhancedAttributeType.Accuracy) * accuracy;
		float num = getMaxAccuracyValue();
		float num2 = getMaxPowerValue();
		float num3 = getMaxReactionTime();
		float num4 = getMaxRunSpeed();
		// Racquet factors multiply the base stat directly, while shoe values are divided by 100
		// first.
		accuracy += num * playerConfig2.accuracy;
		runSpeed += num4 / 100f * playerConfig2.runSpeed;
		reactionTime += -num3 / 100f * playerConfig2.reactionTime;
		serveSpeed += num2 * playerConfig2.serveSpeed;
		forehandSpeed += num2 * playerConfig2.forehandSpeed;
		backhandSpeed += num2 * playerConfig2.backhandSpeed;
		Debug.Log("playerConfig" + playerConfig.runSpeed);
		Debug.Log("playerConfig" + (playerConfig.runSpeed / runSpeed));
		playerConfig.runSpeed = playerConfig.runSpeed / runSpeed;
		playerConfig.serveSpeed = playerConfig.serveSpeed / serveSpeed;
		playerConfig.forehandSpeed = playerConfig.forehandSpeed / forehandSpeed;
		playerConfig.backhandSpeed = playerConfig.backhandSpeed / backhandSpeed;
		// Unlike the other stats, reaction time is the total divided by the supplied value.
		playerConfig.reactionTime = reactionTime / playerConfig.reactionTime;
		playerConfig.accuracy = playerConfig.accuracy / accuracy;
		Debug.Log("playerConfig" + playerConfig.runSpeed);
		return playerConfig;
	}

	public virtual PlayerConfig retrievePlayerConfigForAttributePanel()
	{
		// Works on a clone so userConfig keeps its own stats; userConfig must be set before the
		// first call.
		return (playerConfigForAttributePanel != null) ? playerConfigForAttributePanel : (playerConfigForAttributePanel = toAttributePanelPlayerConfig((PlayerConfig)userConfig.clone()));
	}

	public virtual float getMaxAccuracyValue()
	{
		if (maxAccuracy != 0f)
		{
			return maxAccuracy;
		}
		List<Racquet> list = App.Instance().storeManager.configStore.retrieveAllRacquets();
		for (int i = 0; i < list.Count; i++)
		{
			Racquet racquet = list[i];
			if (racquet.accuracyFactor > maxAccuracy)
			{
				maxAccuracy = (float)racquet.accuracyFactor;
			}
		}
		return maxAccuracy;
	}

	/// <summary>
	/// Starting at 0 and keeping only lower values, this tracks the lowest reaction value among
	/// shoes for the account's gender; it stays 0 unless some value is negative.
	/// </summary>
	public virtual float getMaxReactionTime()
	{
		if (maxReactionTime != 0f)
		{
			return maxReactionTime;
		}
		List<Shoe> list = App.Instance().storeManager.configStore.retrieveAllShoes();
		for (int i = 0; i < list.Count; i++)
		{
			Shoe shoe = list[i];
			if (female)
			{
				if (shoe.reactionTimeFemale < maxReactionTime)
				{
					maxReactionTime = (float)shoe.reactionTimeFemale;
				}
			}
			else if (shoe.reactionTimeMale < maxReactionTime)
			{
				maxReactionTime = (float)shoe.reactionTimeMale;
			}
		}
		return maxReactionTime;
	}

	/// <summary>
	/// Keeps the highest running speed among shoes for the account's gender.
	/// </summary>
	public virtual float getMaxRunSpeed()
	{
		if (maxRunSpeed != 0f)
		{
			return maxRunSpeed;
		}
		List<Shoe> list = App.Instance().storeManager.configStore.retrieveAllShoes();
		for (int i = 0; i < list.Count; i++)
		{
			Shoe shoe = list[i];
			if (female)
			{
				if (shoe.runningSpeedFemale > maxRunSpeed)
				{
					maxRunSpeed = (float)shoe.runningSpeedFemale;
				}
			}
			else if (shoe.runningSpeedMale > maxRunSpeed)
			{
				maxRunSpeed = (float)shoe.runningSpeedMale;
			}
		}
		return maxRunSpeed;
	}

	public virtual float getMaxPowerValue()
	{
		if (maxPower != 0f)
		{
			return maxPower;
		}
		List<Racquet> list = App.Instance().storeManager.configStore.retrieveAllRacquets();
		for (int i = 0; i < list.Count; i++)
		{
			Racquet racquet = list[i];
			if (racquet.powerFactor > maxPower)
			{
				maxPower = (float)racquet.powerFactor;
			}
		}
		return maxPower;
	}

	/// <summary>
	/// A supplied config is changed in place and returned; with null, the base player is fetched
	/// first. Both names are set from getPlayerName in upper case, and avatar must be set.
	/// </summary>
	public virtual PlayerConfig toPlayerConfig(PlayerConfig playerConfig)
	{
		if (playerConfig == null)
		{
			playerConfig = App.Instance().storeManager.playersStore.retrievePlayer((!female) ? "youMale" : "youFemale");
		}
		playerConfig.id = playerId;
		playerConfig.shortName = getPlayerName().ToUpper();
		playerConfig.fullName = getPlayerName().ToUpper();
		playerConfig.female = female;
		playerConfig.leftHanded = avatar.leftHanded;
		playerConfig.twoHandedBackhand = avatar.twoHandedBackhand;
		playerConfig.hairStyle = avatar.hairStyle;
		playerConfig.headGear = avatar.headGear;
		playerConfig.skinColour = avatar.skinColour;
		playerConfig.hairColour = avatar.hairColour;
		playerConfig.hatColour = avatar.hatColour;
		playerConfig.kitColour = avatar.kitColour;
		playerConfig.kitSecondaryColour = avatar.kitSecondaryColour;
		playerConfig.shoeLowColour = avatar.shoeLowColour;
		playerConfig.shoeHighColour = avatar.shoeHighColour;
		playerConfig.racquetLowColour = avatar.racquetLowColour;
		playerConfig.racquetHighColour = avatar.racquetHighColour;
		return playerConfig;
	}
}
