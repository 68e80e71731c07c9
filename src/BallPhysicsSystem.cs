using System;
using UnityEngine;

/// <summary>
/// Flies the ball: gravity, bounces on the court (a grass court keeps more pace and bounces lower
/// than a hard one), the net and the edge of the playing area (GameSize.farBounds and its mirror).
/// A hit or a toss launches the ball; bounce, hitNet, hitNetAndOver and outOfBounds go out as they
/// happen. Between frames the flight is worked out exactly, so a point plays the same whatever the
/// frame length. The ball stops when a point stops or a new one is prepared, and while it is paused.
/// </summary>
[Serializable]
public class BallPhysicsSystem : MonoBehaviour
{
	public static readonly double gravity = 9.81;
	public static readonly double netHeight = 0.914;

	public bool inFlight;
	public Vector3d velocity = new Vector3d(0, 0, 0);
	public int bounces;
	private bool netPassed;
	private double firstStep = -1;
	private MessageBus messageBus;
	private Engine engine;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.stopPoint.add(stop);
		messageBus.preparePoint.add(stop);
	}

	/// <summary>
	/// Sets the ball flying from a point; elapsed is the part of this frame already gone since the
	/// hit, so the next step covers only that.
	/// </summary>
	public virtual void launch(Point3d from, Vector3d velocity, double elapsed)
	{
		ball.point = new Point3d(from.x, from.y, from.z);
		this.velocity = new Vector3d(velocity.x, velocity.y, velocity.z);
		inFlight = true;
		bounces = 0;
		netPassed = false;
		firstStep = elapsed;
	}

	public virtual void stop()
	{
		inFlight = false;
	}

	public virtual double speed
	{
		get { return Math.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z); }
	}

	private Position ball
	{
		get { return engine.getEntityByName("ball").GetComponent<Position>(); }
	}

	private bool grass
	{
		get
		{
			GameObject match = engine.getEntityByName("match");
			return match && match.GetComponent<MatchConfigComponent>().matchConfig.venue.surface == "grass";
		}
	}

	/// <summary>
	/// The velocity just after a bounce.
	/// </summary>
	public virtual Vector3d bounced(Vector3d velocity)
	{
		double keep = grass ? 0.65 : 0.55;
		double lift = grass ? 0.65 : 0.8;
		return new Vector3d(velocity.x * keep, velocity.y * keep, -velocity.z * lift);
	}

	/// <summary>
	/// Seconds until a ball at height z rising at vz comes down to the court.
	/// </summary>
	public static double timeToGround(double z, double vz)
	{
		return (vz + Math.Sqrt(vz * vz + 2 * gravity * Math.Max(z, 0))) / gravity;
	}

	private static Point3d move(Point3d point, Vector3d velocity, double time)
	{
		return new Point3d(point.x + velocity.x * time, point.y + velocity.y * time, point.z + velocity.z * time - gravity * time * time / 2);
	}

	/// <summary>
	/// Where the ball will be in a given time, bouncing as it goes; the net is left out.
	/// </summary>
	public virtual Point3d positionAt(double time)
	{
		Point3d point = ball.point;
		Vector3d flight = new Vector3d(velocity.x, velocity.y, velocity.z);
		for (int bounce = 0; bounce < 4 && time > 0; bounce++)
		{
			double step = Math.Min(time, timeToGround(point.z, flight.z));
			point = move(point, flight, step);
			flight.z -= gravity * step;
			time -= step;
			if (time > 0)
			{
				point.z = 0;
				flight = bounced(flight);
			}
		}
		return point;
	}

	public virtual void Update()
	{
		GameObject entity = engine != null ? engine.getEntityByName("ball") : null;
		if (!inFlight || !entity || entity.GetComponent<Pause>().paused) return;
		double time = firstStep >= 0 ? firstStep : Time.deltaTime;
		firstStep = -1;
		Position position = entity.GetComponent<Position>();
		while (inFlight && time > 0)
		{
			Point3d point = position.point;
			double toGround = timeToGround(point.z, velocity.z);
			double toNet = !netPassed && point.y * velocity.y < 0 ? -point.y / velocity.y : double.MaxValue;
			double step = Math.Min(time, Math.Min(toGround, toNet));
			position.point = move(point, velocity, step);
			velocity.z -= gravity * step;
			time -= step;
			if (step == toNet)
			{
				netPassed = true;
				crossNet(position.point);
			}
			else if (step == toGround)
			{
				bounce(position.point);
			}
		}
		Point3d at = position.point;
		if (inFlight && (Math.Abs(at.x) > GameSize.farBounds.width / 2 || Math.Abs(at.y) > GameSize.farBounds.height))
		{
			inFlight = false;
			messageBus.outOfBounds.dispatch();
		}
	}

	/// <summary>
	/// A ball low over the net drops back on the hitter's side; one just clipping the tape rolls over
	/// slowly.
	/// </summary>
	private void crossNet(Point3d point)
	{
		if (point.z >= netHeight) return;
		if (point.z < netHeight - 0.08)
		{
			velocity = new Vector3d(velocity.x * 0.2, -velocity.y * 0.1, Math.Min(velocity.z, 0));
			messageBus.hitNet.dispatch();
		}
		else
		{
			velocity = new Vector3d(velocity.x * 0.5, velocity.y * 0.3, Math.Abs(velocity.z) * 0.3 + 0.5);
			messageBus.hitNetAndOver.dispatch();
		}
	}

	/// <summary>
	/// A ball that hardly bounces any more is dead.
	/// </summary>
	private void bounce(Point3d point)
	{
		point.z = 0;
		bounces++;
		velocity = bounced(velocity);
		if (velocity.z < 0.3) inFlight = false;
		messageBus.bounce.dispatch(new Point3d(point.x, point.y, 0), point.y > 0 ? 1 : -1, true);
	}
}
