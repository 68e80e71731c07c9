using System;

/// <summary>
/// The timing drill: hit the balls the machine feeds back over the net. With level2 the attempts are
/// lives and the score is a run of good returns. lastBounceSide is the side the ball last bounced on
/// (1 far, -1 near, 0 none since the last hit) and hits the user's hits so far.
/// </summary>
[Serializable]
public class PracticeTiming : PracticeComponent
{
	public bool level2;
	public int lastBounceSide;
	public int hits;

	public PracticeTiming(int requiredScore, int maxAttempts, bool level2) : base(requiredScore, maxAttempts)
	{
		this.level2 = level2;
	}

	public virtual void ballBounce(Point3d position, int playerBounced, bool onGround)
	{
		if (onGround) lastBounceSide = position.y > 0 ? 1 : -1;
	}

	public virtual void ballHit(bool userHit)
	{
		if (userHit) hits++;
		lastBounceSide = 0;
	}
}
