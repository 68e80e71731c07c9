using System;
using UnityEngine;

/// <summary>
/// Plays a practice drill fed by the ball machine: the level-1 timing drills and the placement
/// drills. The machine stands on the far side in the opponent's place and serves every point's ball
/// once its reaction time has run from the start of the point; the judge ends each ball, as no match
/// rules apply to a fed ball.
/// </summary>
[Serializable]
public class BallMachineGame : Practice
{
	private BallMachine ballMachine;

	protected override GameObject createOpponent()
	{
		GameObject machine = entityCreator.createBallMachine(ball, matchConfig);
		machine.GetComponent<Reaction>().timeRemaining = 0;
		ballMachine = machine.GetComponent<BallMachine>();
		messageBus.startPoint.add(new Action(ballMachine.load));
		return machine;
	}

	protected override void createSystems()
	{
		base.createSystems();
		ballMachine.hitSystem = systems.GetComponent<HitSystem>();
	}

	protected override void addPointRules()
	{
	}
}
