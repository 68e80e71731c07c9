using System;
using UnityEngine;

/// <summary>
/// Plays a practice drill fed by the ball machine: the level-1 timing drills and the placement
/// drills. The machine stands on the far side in the opponent's place; placement drills add their
/// target.
/// </summary>
[Serializable]
public class BallMachineGame : Practice
{
	protected GameObject placementTarget;

	protected override GameObject createOpponent()
	{
		return entityCreator.createBallMachine(ball, matchConfig);
	}

	protected override void createEntities()
	{
		base.createEntities();
		if (matchConfig.placementTarget != null)
		{
			placementTarget = add(entityCreator.createPlacementTarget(matchConfig));
		}
	}
}
