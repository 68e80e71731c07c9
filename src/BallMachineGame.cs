using System;
using UnityEngine;

/// <summary>
/// Plays a practice drill fed by the ball machine: the level-1 timing drills and the placement
/// drills. The machine stands on the far side in the opponent's place and serves every ball.
/// </summary>
[Serializable]
public class BallMachineGame : Practice
{
	protected override GameObject createOpponent()
	{
		return entityCreator.createBallMachine(ball, matchConfig);
	}
}
