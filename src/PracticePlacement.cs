using System;

/// <summary>
/// The placement drill: land the ball in the current target. lastBounce is where the ball bounced
/// first since the last hit; serve is set when the drill is played with serves.
/// </summary>
[Serializable]
public class PracticePlacement : PracticeComponent
{
	public bool randomTargets;
	public bool serve;
	public Point3d lastBounce;
	public int hits;

	public PracticePlacement(int requiredScore, int maxAttempts, bool randomTargets) : base(requiredScore, maxAttempts)
	{
		this.randomTargets = randomTargets;
	}

	public PracticePlacement(int requiredScore, int maxAttempts, bool randomTargets, bool serve) : this(requiredScore, maxAttempts, randomTargets)
	{
		this.serve = serve;
	}

	public virtual void ballBounce(Point3d position, int playerBounced, bool onGround)
	{
		if (onGround && lastBounce == null) lastBounce = new Point3d(position.x, position.y, position.z);
	}

	public virtual void ballHit(bool userHit)
	{
		if (userHit) hits++;
		lastBounce = null;
	}
}
