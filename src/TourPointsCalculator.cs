/*
 * Maps a tour round to the points stored for that tour, either for one result or for every round
 * at once. getPointsForAllRounds builds its table by calling calculate once per round, so both use
 * the same mapping.
 */
#pragma warning disable 1591
using System.Collections.Generic;

public static class TourPointsCalculator
{
	private const float maxBonus = 40f;

	public static TournamentResult calculate(int seasonId, int tournamentId, int gameLevel, bool forfeit, bool won, StoreManager storeManager, int totalRounds)
	{
		TournamentResult tournamentResult = new TournamentResult();
		tournamentResult.seasonId = seasonId;
		tournamentResult.tournamentId = tournamentId;
		tournamentResult.result = gameLevel;
		TourPoints tourPoints = storeManager.tourStore.retrieveTourPoints(seasonId, tournamentId.ToString());
		// num is the round whose points are paid. A forfeit pays the level one below the current
		// one, and winning the final pays the Finish level, which also becomes the recorded
		// result.
		int num = gameLevel;
		if (forfeit)
		{
			num = gameLevel - 1;
		}
		else if (won && gameLevel == TourProgress.Round.F(totalRounds))
		{
			num = TourProgress.Round.Finish(totalRounds);
			tournamentResult.result = TourProgress.Round.Finish(totalRounds);
		}
		int points = 0;
		// A loss in the final pays runnerUp, and a forfeit at the semi-final level pays whatever
		// round sits one level below it. Any level matching no round pays 0.
		if (num == TourProgress.Round.R1(totalRounds))
		{
			points = tourPoints.round;
		}
		else if (num == TourProgress.Round.R2(totalRounds))
		{
			points = tourPoints.round2;
		}
		else if (num == TourProgress.Round.R3(totalRounds))
		{
			points = tourPoints.round3;
		}
		else if (num == TourProgress.Round.QF(totalRounds))
		{
			points = tourPoints.quarterFinal;
		}
		else if (num == TourProgress.Round.SF(totalRounds))
		{
			points = tourPoints.semiFinal;
		}
		else if (num == TourProgress.Round.F(totalRounds))
		{
			points = tourPoints.runnerUp;
		}
		else if (num == TourProgress.Round.Finish(totalRounds))
		{
			points = tourPoints.winner;
		}
		else
		{
			points = 0;
		}
		tournamentResult.points = points;
		return tournamentResult;
	}

	public static Dictionary<int, int> getPointsForAllRounds(int seasonId, int matchId, StoreManager storeManager, int totalRounds)
	{
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		dictionary.Add(TourProgress.Round.R1(totalRounds), calculate(seasonId, matchId, TourProgress.Round.R1(totalRounds), false, false, storeManager, totalRounds).points);
		dictionary.Add(TourProgress.Round.R2(totalRounds), calculate(seasonId, matchId, TourProgress.Round.R2(totalRounds), false, false, storeManager, totalRounds).points);
		// Round three only gets an entry when totalRounds is at least 6.
		if (totalRounds >= 6)
		{
			dictionary.Add(TourProgress.Round.R3(totalRounds), calculate(seasonId, matchId, TourProgress.Round.R3(totalRounds), false, false, storeManager, totalRounds).points);
		}
		dictionary.Add(TourProgress.Round.QF(totalRounds), calculate(seasonId, matchId, TourProgress.Round.QF(totalRounds), false, false, storeManager, totalRounds).points);
		dictionary.Add(TourProgress.Round.SF(totalRounds), calculate(seasonId, matchId, TourProgress.Round.SF(totalRounds), false, false, storeManager, totalRounds).points);
		dictionary.Add(TourProgress.Round.F(totalRounds), calculate(seasonId, matchId, TourProgress.Round.F(totalRounds), false, false, storeManager, totalRounds).points);
		// The Finish entry is computed as a won final, so it holds the winner's points.
		dictionary.Add(TourProgress.Round.Finish(totalRounds), calculate(seasonId, matchId, TourProgress.Round.F(totalRounds), false, true, storeManager, totalRounds).points);
		return dictionary;
	}
}
