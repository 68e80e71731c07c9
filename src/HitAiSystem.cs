using System;
using UnityEngine;

/// <summary>
/// The computer's play for the player it is on (HitSystem asks it). It serves after its reaction
/// time and a pause (serveDelay), tossing and then swinging at the top of the toss. When the ball
/// comes, it sees where the ball is best hit only after its reaction time, then runs (RunningSystem)
/// to stand beside that point, the ball on its forehand side when the ball is to its right, at part
/// of the racquet's optimal reach; it swings at that moment give or take its timing accuracy in
/// frames. Its shot placement (0 to 1) takes its aim nearer the lines and the baseline. After a
/// shot it heads back to wait behind the middle of its baseline.
/// </summary>
[Serializable]
public class HitAiSystem : MonoBehaviour
{
	public static readonly double serveDelay = 1;
	public static readonly double waitingDepth = 12.5;

	public Point3d runTarget;
	public double swingAt = -1;
	private Point3d spot;
	private double reactAt;

	private PlayerConfig config
	{
		get { return GetComponent<PlayerConfigComponent>().playerConfig; }
	}

	public virtual void reset()
	{
		runTarget = null;
		spot = null;
		swingAt = -1;
	}

	/// <summary>
	/// Plans the toss.
	/// </summary>
	public virtual void prepareServe(double now)
	{
		reset();
		swingAt = now + config.reactionTime + serveDelay;
	}

	public virtual void plan(Point3d hitPoint, double hitTime, double now, bool serve)
	{
		PlayerConfig config = this.config;
		swingAt = hitTime + UnityEngine.Random.Range(-config.timingAccuracy, config.timingAccuracy + 1) / HitSystem.framesPerSecond;
		if (serve) return;
		Player player = GetComponent<Player>();
		double right = -player.courtSide * (player.leftHanded ? -1 : 1);
		double side = (hitPoint.x - GetComponent<Position>().point.x) * right >= 0 ? 1 : -1;
		double offset = GetComponent<RacquetComponent>().racquet.optimalReach * 0.6;
		spot = new Point3d(hitPoint.x - side * right * offset, hitPoint.y, 0);
		reactAt = now + config.reactionTime;
	}

	/// <summary>
	/// Starts running once the ball has been seen.
	/// </summary>
	public virtual void think(double now)
	{
		if (spot != null && now >= reactAt)
		{
			runTarget = spot;
			spot = null;
		}
	}

	public virtual double swingTime(double now)
	{
		return swingAt >= 0 && swingAt <= now ? swingAt : -1;
	}

	private static double between(double from, double to, double share)
	{
		return from + (to - from) * share;
	}

	/// <summary>
	/// A point on the court to aim for: in the service box the serve is due in, or in the other half.
	/// </summary>
	public virtual Point3d aim(bool serve)
	{
		Player player = GetComponent<Player>();
		double placement = config.shotPlacement;
		if (serve)
		{
			double box = player.serviceSide * player.courtSide;
			return new Point3d(box * between(1.2, 3.4, (UnityEngine.Random.value + placement) / 2), -player.courtSide * between(4.2, 5.7, (UnityEngine.Random.value + placement) / 2), 0);
		}
		double side = UnityEngine.Random.value < 0.5 ? -1 : 1;
		return new Point3d(side * between(1.2, 3.8, (UnityEngine.Random.value + placement) / 2), -player.courtSide * between(8.5, 11.2, (UnityEngine.Random.value + placement) / 2), 0);
	}

	public virtual void afterHit()
	{
		swingAt = -1;
		spot = null;
		runTarget = new Point3d(0, GetComponent<Player>().courtSide * waitingDepth, 0);
	}
}
