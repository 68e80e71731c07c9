using System;

/// <summary>
/// Tour rules that are not part of the downloaded tour data.
/// </summary>
public static class TourConfig
{
	/// <summary>
	/// Tokens won back by how far the player got: 3 for winning the tournament, 2 for losing the
	/// final, 1 for losing the semi-final and none for an earlier exit or a forfeit. result is the
	/// round reached (TourProgress.Round.*, Finish for a won final).
	/// </summary>
	public static int getTokensAchieved(int result, bool forfeit, int totalRounds)
	{
		if (forfeit) return 0;
		if (result == TourProgress.Round.Finish(totalRounds)) return 3;
		if (result == TourProgress.Round.F(totalRounds)) return 2;
		if (result == TourProgress.Round.SF(totalRounds)) return 1;
		return 0;
	}
}
