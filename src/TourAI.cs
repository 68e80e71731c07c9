using System;
using System.Collections.Generic;

/// <summary>
/// Plays out a tour match between two computer players.
/// </summary>
public static class TourAI
{
	/// <summary>
	/// Fills result.score1 (player1) and result.score2 (player2) with games per set. The better
	/// (lower) seed wins more often: 1 against 64 almost always, equal seeds half the time. The
	/// winner takes the last set and a majority of sets; every set the winner takes nets at least
	/// two games and every set the loser takes nets at most two, so the winner always has more games
	/// in total and TennisScore.compare never ties.
	/// </summary>
	public static void resolveMatch(SlamMatchResult result, int numberOfSets)
	{
		int setsToWin = numberOfSets / 2 + 1;
		float player1Chance = 0.5f + (result.player2.seed - result.player1.seed) / 128f;
		bool player1Wins = UnityEngine.Random.value < player1Chance;
		int setsLost = UnityEngine.Random.Range(0, setsToWin);

		// The loser's sets go anywhere before the last set, which the winner always takes.
		List<bool> winnerTakesSet = new List<bool>();
		for (int i = 0; i < setsToWin - 1; i++) winnerTakesSet.Add(true);
		for (int i = 0; i < setsLost; i++) winnerTakesSet.Insert(UnityEngine.Random.Range(0, winnerTakesSet.Count + 1), false);
		winnerTakesSet.Add(true);

		List<int> winnerGames = new List<int>();
		List<int> loserGames = new List<int>();
		foreach (bool winnerTakes in winnerTakesSet)
		{
			// The winner takes a set 6-0 to 6-4 or 7-5; the loser takes one 7-5 or 7-6.
			int other = winnerTakes ? UnityEngine.Random.Range(0, 6) : UnityEngine.Random.Range(5, 7);
			int taken = winnerTakes && other < 5 ? 6 : 7;
			winnerGames.Add(winnerTakes ? taken : other);
			loserGames.Add(winnerTakes ? other : taken);
		}

		result.score1.setScore((player1Wins ? winnerGames : loserGames).ToArray());
		result.score2.setScore((player1Wins ? loserGames : winnerGames).ToArray());
	}
}
