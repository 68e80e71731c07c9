using System;
using UnityEngine;

/// <summary>
/// The practice ball machine: it feeds config.deliveries in order, nextDelivery being the index of
/// the next, and starts the list again after the last; reset starts it from the first. Each point
/// load puts the machine back at its stand and arms its Reaction, which sends hitBall after the
/// opponent's reaction time; the ball goes at the opponent's forehand pace through hitSystem.
/// </summary>
[Serializable]
public class BallMachine : MonoBehaviour
{
	// Where deliveries land on the user's side: depth from the net for net, short, deep and long
	// balls, distance from the middle for narrow, medium and wide ones.
	private static readonly double[] depths = { 2.5, 4.5, 9, 10.8 };
	private static readonly double[] widths = { 1.2, 2.4, 3.6 };

	public BallMachineConfig config;
	public int nextDelivery;
	public HitSystem hitSystem;

	public virtual void reset()
	{
		nextDelivery = 0;
	}

	public virtual void load()
	{
		GetComponent<Position>().point = new Point3d(GameConfig.ballMachineStand.x, GameConfig.ballMachineStand.y, 0);
		GetComponent<Reaction>().timeRemaining = GetComponent<PlayerConfigComponent>().playerConfig.reactionTime;
	}

	public virtual void hitBall()
	{
		Delivery delivery = config.deliveries[nextDelivery];
		nextDelivery = (nextDelivery + 1) % config.deliveries.Count;
		hitSystem.feed(landing(delivery), GetComponent<PlayerConfigComponent>().playerConfig.forehandSpeed / 3.6);
	}

	/// <summary>
	/// Left is the user's left (negative x); the user's side is negative y.
	/// </summary>
	private static Point3d landing(Delivery delivery)
	{
		string name = delivery.ToString();
		double depth = depths[name.StartsWith("net") ? 0 : name.StartsWith("short") ? 1 : name.StartsWith("deep") ? 2 : 3];
		double width = widths[name.Contains("Narrow") ? 0 : name.Contains("Medium") ? 1 : 2];
		return new Point3d(name.EndsWith("Left") ? -width : width, -depth, 0);
	}
}
