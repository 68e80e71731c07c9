/*
 * Tour outcome extending FinishBase with a TournamentResult and a TrophyURL reference.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishTour : FinishBase
{
    public TournamentResult tourResult;
    public TrophyURL trophy;

	public FinishTour() {}
}
