using System;
using UnityEngine;

/// <summary>
/// Calls the score of the game in play over the court, in English or, at a French venue, in
/// French: "15-30", "Deuce", "Advantage" and the leader's name, or the points of a tie-break or of a
/// "points" match; nothing at love all. The call goes to message and to the text of any entity with
/// an OverlayBitmap.
/// </summary>
[Serializable]
public class OverlayTextSystem : MonoBehaviour
{
	private static readonly string[] calls = { "0", "15", "30", "40" };

	public string message = string.Empty;
	private bool french;
	private Engine engine;

	public virtual void init(bool french, Engine engine)
	{
		this.french = french;
		this.engine = engine;
	}

	public virtual void Update()
	{
		GameObject match = engine != null ? engine.getEntityByName("match") : null;
		if (!match) return;
		Participants participants = match.GetComponent<Participants>();
		MatchConfig config = match.GetComponent<MatchConfigComponent>().matchConfig;
		Score score1 = participants.player1.state.GetComponent<Score>();
		Score score2 = participants.player2.state.GetComponent<Score>();
		string call = this.call(score1.points, score2.points, participants, config.gameType.scoreType == GameType.points || (config.gameType.scoreType == GameType.sets && score1.games == 6 && score2.games == 6));
		if (call == message) return;
		message = call;
		foreach (GameObject entity in engine.getEntities())
		{
			OverlayBitmap overlay = entity.GetComponent<OverlayBitmap>();
			if (overlay && overlay.overlayText) overlay.overlayText.Text = message;
		}
	}

	private string call(int points1, int points2, Participants participants, bool counted)
	{
		if (points1 + points2 == 0) return string.Empty;
		if (counted) return points1 + "-" + points2;
		if (points1 >= 3 && points1 == points2) return french ? "Égalité" : "Deuce";
		if (points1 >= 3 && points2 >= 3)
		{
			ParticipantNode leader = points1 > points2 ? participants.player1 : participants.player2;
			return (french ? "Avantage " : "Advantage ") + leader.config.shortName;
		}
		return calls[Math.Min(points1, 3)] + "-" + calls[Math.Min(points2, 3)];
	}
}
