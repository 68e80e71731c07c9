/*
 * Weakens a player's speed, timing and accuracy attributes according to the user's current energy.
 * At energy 100 nothing changes, and at energy 0 each attribute moves by 10 percent in its weaker
 * direction.
 */
using System;
using UnityEngine;

[Serializable]
public class EnergyImpactManager {
	public const double maxChangeForDecreasingValues = 0.9;
	public const double maxChangeForIncreasingValues = 1.1;

	/// <summary>
	/// Mutates and returns the given config. Speeds, accuracy and placement go down as energy
	/// drops, while follow-through and reaction time go up.
	/// </summary>
	public static PlayerConfig calculateEnergyImpactOnPlayer(PlayerConfig playerConfig) {
		double userEnergyValue = App.Instance().storeManager.energyManagerService.getCurrentUserEnergy();

		playerConfig.runSpeed = calculateChangeInAttribute(playerConfig.runSpeed, userEnergyValue, false);
		playerConfig.serveSpeed = calculateChangeInAttribute(playerConfig.serveSpeed, userEnergyValue, false);
		playerConfig.smashSpeed = calculateChangeInAttribute(playerConfig.smashSpeed, userEnergyValue, false);
		playerConfig.forehandSpeed = calculateChangeInAttribute(playerConfig.forehandSpeed, userEnergyValue, false);
		playerConfig.backhandSpeed = calculateChangeInAttribute(playerConfig.backhandSpeed, userEnergyValue, false);

		playerConfig.followThroughTime = calculateChangeInAttribute(playerConfig.followThroughTime, userEnergyValue, true);
		playerConfig.reactionTime = calculateChangeInAttribute(playerConfig.reactionTime, userEnergyValue, true);

		playerConfig.accuracy = calculateChangeInAttribute(playerConfig.accuracy, userEnergyValue, false);
		playerConfig.shotPlacement = calculateChangeInAttribute(playerConfig.shotPlacement, userEnergyValue, false);

		return playerConfig;
	}

	private static double calculateChangeInAttribute(double baseValue, double energyValue, bool isIncreasingValue) {
		// The change grows linearly as energy falls below 100. With base 10 and energy 50, a
		// decreasing value loses 10 × 0.1 × 50 / 100 = 0.5, giving 9.5, and an increasing value
		// gains 0.5, giving 10.5. Energy 0 gives 9 or 11.
		var changeAmount = isIncreasingValue ? (maxChangeForIncreasingValues - 1) * baseValue * (100 - energyValue) / 100 : baseValue * (1 - maxChangeForDecreasingValues) * (100 - energyValue) / 100;
		return isIncreasingValue ? baseValue + changeAmount : baseValue - changeAmount;
	}
}
