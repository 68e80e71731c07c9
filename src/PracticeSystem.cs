using System;
using UnityEngine;

/// <summary>
/// The judge of a practice drill (MatchConfig.practiceSystem names the drill). A ball is good when the
/// first bounce after the user's shot lands where the drill asks: anywhere in the far court for the
/// timing drills, in the current target for placement and service drills (a lost serve is never
/// good). The one-ball drills spend an attempt on every ball and score the good ones. The level-2
/// timing drills count the run of good shots in a rally; a rally the user loses costs a life and, if
/// lives are left, starts the run again. The drill is complete when the score reaches the required
/// score or no attempts are left.
/// </summary>
[Serializable]
public class PracticeSystem : MonoBehaviour
{
	// Court lines on the far side: singles sideline, service line and baseline.
	private const double sideline = 4.115;
	private const double serviceLine = 6.4;
	private const double baseline = 11.885;

	private MessageBus messageBus;
	private PracticeComponent practice;
	private PlacementTargetComponent placementTarget;
	private bool rally;
	// The user hit last and the shot has not bounced yet.
	private bool userShotInFlight;
	private bool userHitLast;
	private bool good;
	private bool complete;

	public virtual void init(MessageBus messageBus, MatchConfig matchConfig)
	{
		this.messageBus = messageBus;
		practice = matchConfig.practiceComponent;
		placementTarget = practice is PracticeTiming ? null : matchConfig.placementTarget;
		PracticeTiming timing = practice as PracticeTiming;
		rally = timing != null && timing.level2;
		messageBus.preparePoint.add(preparePoint);
		messageBus.hitBall.add(ballHit);
		messageBus.bounce.add(ballBounce);
		messageBus.serveLost.add(serveLost);
		messageBus.stopPoint.add(ballOver);
		messageBus.replay.add(reset);
	}

	/// <summary>
	/// Outside the rallies the opponent is told to put its next shot into the net, so every point is
	/// one ball.
	/// </summary>
	private void preparePoint()
	{
		userShotInFlight = false;
		userHitLast = false;
		good = false;
		if (!rally && !complete)
		{
			messageBus.forceHitNet.dispatch();
		}
	}

	private void ballHit(bool userHit)
	{
		userShotInFlight = userHit;
		userHitLast = userHit;
		if (userHit)
		{
			good = false;
		}
	}

	private void ballBounce(Point3d position, int playerBounced, bool onGround)
	{
		if (!onGround || !userShotInFlight)
		{
			return;
		}
		userShotInFlight = false;
		good = inTarget(position);
		if (rally && good)
		{
			messageBus.incrementPracticeScore.dispatch();
			checkComplete();
		}
	}

	private void serveLost()
	{
		userShotInFlight = false;
		good = false;
	}

	/// <summary>
	/// The point is over: a one-ball drill spends its attempt and scores a good ball; a rally lost on
	/// the user's shot costs a life.
	/// </summary>
	private void ballOver()
	{
		if (complete)
		{
			return;
		}
		if (rally)
		{
			if (userHitLast && good)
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
			if (placementTarget != null && placementTarget.targets.Length > 0)
			{
				placementTarget.currentTarget = (placementTarget.currentTarget + 1) % placementTarget.targets.Length;
			}
		}
		checkComplete();
	}

	private void checkComplete()
	{
		if (!complete && (practice.currentScore >= practice.requiredScore || practice.remainingAttempts == 0))
		{
			complete = true;
			messageBus.practiceComplete.dispatch();
		}
	}

	private bool inTarget(Point3d position)
	{
		if (placementTarget == null || placementTarget.targets.Length == 0)
		{
			return GameSize.farBounceBounds.Contains(new Vector2((float)position.x, (float)position.y));
		}
		return targetArea(placementTarget.targets[placementTarget.currentTarget]).Contains(new Vector2((float)position.x, (float)position.y));
	}

	/// <summary>
	/// The zone of a target on the far side, seen from the user: left is negative x. Net targets are
	/// the half of the service box by the net, near targets the service box, far targets the court
	/// behind the service line and far-back ones its back half; side targets are the outer half of the
	/// court along its whole length.
	/// </summary>
	private static Rect targetArea(PlacementTarget target)
	{
		bool left = ((int)target % 2) == 0;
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
	/// A replayed drill is judged from its first ball again.
	/// </summary>
	private void reset()
	{
		complete = false;
		userShotInFlight = false;
		userHitLast = false;
		good = false;
	}
}
