using System;
using UnityEngine;

/// <summary>
/// Sets the ball alight: the flame entity follows the ball and shows while the ball flies at
/// flameSpeed (metres a second) or more.
/// </summary>
[Serializable]
public class FlameTrailSystem : MonoBehaviour
{
	public static readonly double flameSpeed = 40;

	private Engine engine;

	public virtual void init(Engine engine)
	{
		this.engine = engine;
	}

	public virtual void Update()
	{
		GameObject flame = engine != null ? engine.getEntityByName("flame") : null;
		GameObject ball = engine != null ? engine.getEntityByName("ball") : null;
		if (!flame || !ball) return;
		Point3d point = ball.GetComponent<Position>().point;
		flame.GetComponent<Position>().point = new Point3d(point.x, point.y, point.z);
		BallPhysicsSystem physics = GetComponent<BallPhysicsSystem>();
		flame.GetComponent<STDisplay>().visible = physics && physics.inFlight && physics.speed >= flameSpeed;
	}
}
