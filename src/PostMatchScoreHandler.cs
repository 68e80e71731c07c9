/*
 * Receives a finished match's configuration, scores and play duration for storing.
 */
using System;

using UnityEngine;


public interface PostMatchScoreHandler
{
	void storeScore(MatchConfig match, ScoreConfig playerScore, ScoreConfig opponentScore, Score playerMatchScore, Score opponentMatchScore, TimeSpan playDuration);
}
