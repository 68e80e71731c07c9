/*
 * Builds the schedule row for one tour: its title, a status text, the points shown and whether the
 * row is greyed. A finished tour shows its result unless the player's rank was too low for it. An
 * unplayed tour is open or rank-locked depending on the player's current rank.
 */
using System;
using UnityEngine;

[Serializable]
public class TourScheduleTileData : TileData
{
	public string title;
	public string status;
	public int points;
	public bool setTextColorToGrey;
	
	public TourScheduleTileData (Tour tour, TournamentResult tournamentResult, int playerCurrentRank, int previousTourRank)
	{
		title = tour.title;
		computeStatusAndPoints (tour, tournamentResult, playerCurrentRank, previousTourRank);
	}

	private void computeStatusAndPoints (Tour tour, TournamentResult tournamentResult, int playerCurrentRank, int previousTourRank)
	{
		// Winner points are the default and are replaced only by a counted result.
		this.points = tour.points.winner;

		if (tournamentResult != null) {
			// A higher number means a worse rank. For example, minRankRequired 50 with a previous
			// rank of 80 greys the row and shows the rank requirement.
			if (previousTourRank > tour.minRankRequired) {
				setTextColorToGrey = true;
				status = StringsStore.Get ("rank") + tour.minRankRequired + "+";
			} else {
				this.points = tournamentResult.points;
				status = tournamentResult.rank.ToString ();
			}
		} else {
			// For example, minRankRequired 100 with a current rank of 40 shows the tour as open.
			if (tour.minRankRequired >= playerCurrentRank) {
				status = StringsStore.Get ("tourOpenTitle");
			} else {
				setTextColorToGrey = true;
				status = StringsStore.Get ("rank") + tour.minRankRequired + "+";
			}
		}
	}
}
