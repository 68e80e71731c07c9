using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's match score: sets won, games and points in the current set and game, games and points
/// won over the whole match, and whether the match was won.
/// </summary>
[Serializable]
public class Score : MonoBehaviour
{
	public int sets;
	public int games;
	public int points;
	public int totalGames;
	public int totalPoints;
	public bool won;

	/// <summary>
	/// Stars for a training result given as the games of each set: losing on sets gives 0, conceding
	/// no games 3, conceding no sets 2, otherwise 1 (the rule PostBossPracticeScoreHandler applies to
	/// a match just played).
	/// </summary>
	public static int getStars(List<int> playerSets, List<int> opponentSets)
	{
		int playerSetsWon = 0;
		int opponentSetsWon = 0;
		int opponentGames = 0;
		for (int i = 0; i < playerSets.Count && i < opponentSets.Count; i++)
		{
			if (playerSets[i] > opponentSets[i]) playerSetsWon++;
			if (opponentSets[i] > playerSets[i]) opponentSetsWon++;
			opponentGames += opponentSets[i];
		}
		if (playerSetsWon < opponentSetsWon) return 0;
		if (opponentGames == 0) return 3;
		if (opponentSetsWon == 0) return 2;
		return 1;
	}
}
