using System;
using UnityEngine;

/// <summary>
/// The user's play for the player it is on (HitSystem asks it): the player runs by itself to where
/// the ball is best hit, and the user swings with a swipe on its UserControl, which counts only once
/// the ball is hittable. A serve is a toss swipe and then a hit swipe. A swipe aims: across (100
/// reaches the side) and up (200 reaches the back of the box or the court).
/// </summary>
[Serializable]
public class HitUserSystem : MonoBehaviour
{
	public Point3d runTarget;
	private UserControl control;

	public virtual void setControl(UserControl control)
	{
		this.control = control;
	}

	public virtual void reset()
	{
		runTarget = null;
		if (control != null) control.reset();
	}

	public virtual void prepareServe(double now)
	{
		reset();
		if (control != null) control.ballIsHittable();
	}

	public virtual void plan(Point3d hitPoint, double hitTime, double now, bool serve)
	{
		if (!serve)
		{
			Player player = GetComponent<Player>();
			double right = -player.courtSide * (player.leftHanded ? -1 : 1);
			double side = (hitPoint.x - GetComponent<Position>().point.x) * right >= 0 ? 1 : -1;
			runTarget = new Point3d(hitPoint.x - side * right * GetComponent<RacquetComponent>().racquet.optimalReach * 0.6, hitPoint.y, 0);
		}
		if (control != null)
		{
			control.reset();
			control.ballIsHittable();
		}
	}

	/// <summary>
	/// Now, when the user has swiped (or tossed, before a serve), else -1.
	/// </summary>
	public virtual double swingTime(double now, bool toss)
	{
		if (control == null) return -1;
		return (toss ? control.tossBall() : control.isHit()) ? now : -1;
	}

	public virtual Point3d aim(bool serve)
	{
		Player player = GetComponent<Player>();
		Vector2 swipe = control.swipeDirection();
		double across = Math.Max(-1, Math.Min(1, swipe.x / 100));
		double length = Math.Max(0, Math.Min(1, swipe.y / 200));
		if (serve)
		{
			double box = player.serviceSide * player.courtSide;
			return new Point3d(box * 2.05 + across * 1.6, -player.courtSide * (4 + 1.8 * length), 0);
		}
		return new Point3d(across * 3.5, -player.courtSide * (6.5 + 4.5 * length), 0);
	}

	public virtual void afterHit()
	{
		if (control != null) control.reset();
		runTarget = new Point3d(0, GetComponent<Player>().courtSide * HitAiSystem.waitingDepth, 0);
	}
}
