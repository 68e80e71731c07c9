using System;

/// <summary>
/// The count of a practice drill: currentScore good balls of requiredScore needed, remainingAttempts
/// of maxAttempts left. The three methods listen to the message bus.
/// </summary>
[Serializable]
public class PracticeComponent
{
	public int requiredScore;
	public int maxAttempts;
	public int currentScore;
	public int remainingAttempts;

	public PracticeComponent(int requiredScore, int maxAttempts)
	{
		this.requiredScore = requiredScore;
		this.maxAttempts = maxAttempts;
		remainingAttempts = maxAttempts;
	}

	public virtual void incrementScore()
	{
		currentScore++;
	}

	public virtual void resetScore()
	{
		currentScore = 0;
	}

	public virtual void decrementAttempt()
	{
		if (remainingAttempts > 0) remainingAttempts--;
	}
}
