using System;

/// <summary>
/// The service drill: serve the ball in (Serve) or serve fast (Flamer). serves counts the serves hit,
/// servesLost those that were faults.
/// </summary>
[Serializable]
public class PracticeService : PracticeComponent
{
	public enum Type
	{
		Serve,
		Flamer
	}

	public Type type;
	public int serves;
	public int servesLost;

	public PracticeService(int requiredScore, int maxAttempts, Type type) : base(requiredScore, maxAttempts)
	{
		this.type = type;
	}

	public virtual void serveLost()
	{
		servesLost++;
	}

	public virtual void ballHit(bool userHit)
	{
		if (userHit) serves++;
	}
}
