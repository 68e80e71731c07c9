using System;
using UnityEngine;

/// <summary>
/// The judge of a practice drill. A ball is good when the first bounce after the user's shot lands
/// where the drill asks: in the far singles court for the timing drills, in the current target for
/// placement and service drills; a lost serve is never good, and a Flamer serve must also fly at
/// flame speed. The one-ball drills spend an attempt on every ball (every serve in service drills),
/// score the good ones and move to the next target; when the user serves at targets the serve side
/// follows the target. The level-2 timing drills count the run of good shots in a rally: a point the
/// user loses costs a life and, if lives are left, starts the run again. The drill is complete
/// (practiceComplete) when the score reaches the required score or no attempts are left.
/// Outside the rallies the computer is told at each point to put its return into the net
/// (forceHitNet). With the ball machine serving no match rules run, so the judge ends each ball: at
/// the first bounce of the user's shot, a second bounce on the user's side or the ball leaving the
/// court (stopPoint, pointComplete).
/// </summary>
[Serializable]
public class PracticeSystem : MonoBehaviour
{
	// Court lines on the far side: singles sideline, service line and baseline.
	private const double sideline = 4.115;
	private const double serviceLine = 6.4;
	private const double baseline = 11.885;

	private MessageBus messageBus;
	private Participants participants;
	private PracticeComponent practice;
	private PlacementTargetComponent placementTarget;
	private bool rally;
	private bool flamer;
	private bool refereeing;
	// The point's ball is still to be judged.
	private bool ballLive;
	// The user's shot has not bounced yet.
	private bool userShotInFlight;
	private int bounces;
	private bool good;
	private bool fast;
	private bool complete;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		GameObject match = engine.getEntityByName("match");
		MatchConfig matchConfig = match.GetComponent<MatchConfigComponent>().matchConfig;
		participants = match.GetComponent<Participants>();
		practice = matchConfig.practiceComponent;
		PracticeTiming timing = practice as PracticeTiming;
		PracticeService service = practice as PracticeService;
		placementTarget = timing == null && matchConfig.placementTarget != null && matchConfig.placementTarget.targets.Length > 0 ? matchConfig.placementTarget : null;
		rally = timing != null && timing.level2;
		flamer = service != null && service.type == PracticeService.Type.Flamer;
		refereeing = participants.server.state.GetComponent<BallMachine>();
		messageBus.preparePoint.add(new Action(preparePoint));
		messageBus.startPoint.add(new Action(startPoint));
		messageBus.hitBall.add(new Action<bool>(ballHit));
		messageBus.bounce.add(new Action<Point3d, int, bool>(ballBounce));
		messageBus.outOfBounds.add(new Action(outOfBounds));
		messageBus.serveLost.add(new Action(serveLost));
		messageBus.stopPoint.add(new Action(stopPoint));
		messageBus.replay.add(new Action(reset));
		aimServe();
	}

	private void preparePoint()
	{
		if (!rally && !complete)
		{
			messageBus.forceHitNet.dispatch();
		}
	}

	private void startPoint()
	{
		ballLive = !complete;
		userShotInFlight = false;
		bounces = 0;
		good = false;
	}

	/// <summary>
	/// The drill's player is player1 (the user, or the computer in the user's place).
	/// </summary>
	private void ballHit(bool userHit)
	{
		userShotInFlight = participants.lastHitBy == participants.player1;
		bounces = 0;
		if (userShotInFlight)
		{
			good = false;
			BallPhysicsSystem physics = GetComponent<BallPhysicsSystem>();
			fast = physics && physics.speed >= FlameTrailSystem.flameSpeed;
		}
	}

	private void ballBounce(Point3d position, int playerBounced, bool onGround)
	{
		if (!ballLive || !onGround)
		{
			return;
		}
		bounces++;
		if (userShotInFlight)
		{
			userShotInFlight = false;
			good = inTarget(position) && (!flamer || fast);
			if (rally && good)
			{
				messageBus.incrementPracticeScore.dispatch();
				checkComplete();
			}
			if (refereeing)
			{
				endBall();
			}
		}
		else if (refereeing && bounces > 1)
		{
			endBall();
		}
	}

	private void outOfBounds()
	{
		if (ballLive && refereeing)
		{
			endBall();
		}
	}

	/// <summary>
	/// In the one-ball drills the user's fault is a ball spent; in a rally only the lost point counts.
	/// </summary>
	private void serveLost()
	{
		if (ballLive && !rally && participants.server == participants.player1)
		{
			good = false;
			ballOver();
		}
	}

	private void stopPoint()
	{
		if (ballLive)
		{
			ballOver();
		}
	}

	private void endBall()
	{
		ballOver();
		messageBus.stopPoint.dispatch();
		messageBus.pointComplete.dispatch();
	}

	private void ballOver()
	{
		ballLive = false;
		if (complete)
		{
			return;
		}
		if (rally)
		{
			if (participants.lastHitBy == participants.player1)
			{
				return;
			}
			messageBus.decrementPracticeAttempt.dispatch();
			if (practice.remainingAttempts > 0)
			{
				messageBus.resetPracticeScore.dispatch();
			}
		}
		else
		{
			messageBus.decrementPracticeAttempt.dispatch();
			if (good)
			{
				messageBus.incrementPracticeScore.dispatch();
			}
			if (placementTarget != null)
			{
				placementTarget.currentTarget = (placementTarget.currentTarget + 1) % placementTarget.targets.Length;
				aimServe();
			}
		}
		checkComplete();
	}

	private void checkComplete()
	{
		if (!complete && (practice.currentScore >= practice.requiredScore || practice.remainingAttempts == 0))
		{
			complete = true;
			ballLive = false;
			messageBus.practiceComplete.dispatch();
		}
	}

	/// <summary>
	/// A user serving at targets serves from the right (serviceSide 1) at a target on the left, the
	/// diagonal box, and from the left at one on the right.
	/// </summary>
	private void aimServe()
	{
		if (placementTarget != null && participants.server == participants.player1)
		{
			participants.server.state.serviceSide = (int)placementTarget.targets[placementTarget.currentTarget] % 2 == 0 ? 1 : -1;
		}
	}

	private bool inTarget(Point3d position)
	{
		Rect area = placementTarget == null ? new Rect((float)-sideline, 0, (float)(2 * sideline), (float)baseline) : targetArea(placementTarget.targets[placementTarget.currentTarget]);
		return area.Contains(new Vector2((float)position.x, (float)position.y));
	}

	/// <summary>
	/// The zone of a target on the far side, seen from the user: left is negative x (even targets).
	/// Net targets are the half of the service box by the net, near targets the service box, far
	/// targets the court behind the service line and far-back ones its back half; side targets are
	/// the outer half of the court along its whole length.
	/// </summary>
	private static Rect targetArea(PlacementTarget target)
	{
		bool left = (int)target % 2 == 0;
		double from = 0;
		double width = sideline;
		double near = 0;
		double far = baseline;
		switch (target)
		{
			case PlacementTarget.netLeft:
			case PlacementTarget.netRight:
				far = serviceLine / 2;
				break;
			case PlacementTarget.nearLeft:
			case PlacementTarget.nearRight:
				far = serviceLine;
				break;
			case PlacementTarget.farLeft:
			case PlacementTarget.farRight:
				near = serviceLine;
				break;
			case PlacementTarget.farBackLeft:
			case PlacementTarget.farBackRight:
				near = (serviceLine + baseline) / 2;
				break;
			case PlacementTarget.sideLeft:
			case PlacementTarget.sideRight:
				from = sideline / 2;
				width = sideline / 2;
				break;
		}
		double x = left ? -(from + width) : from;
		return new Rect((float)x, (float)near, (float)width, (float)(far - near));
	}

	/// <summary>
	/// A replayed drill is judged from its first ball again (the targets start again on replay too).
	/// </summary>
	private void reset()
	{
		complete = false;
		ballLive = false;
		if (placementTarget != null)
		{
			placementTarget.currentTarget = 0;
			aimServe();
		}
	}
}
