using System;
using UnityEngine;

/// <summary>
/// Writes the score on the scoreboard: each player's sets, games and points (0, 15, 30, 40 and AD
/// for the one ahead after deuce; plain counts in a tie-break or a "points" match), the marker on
/// the server, and checkForBreak while the receiver is a point from the game. A serve's speed shows
/// in the drawer (km/h) for drawerTime seconds. reset (a replay) clears the drawer.
/// </summary>
[Serializable]
public class ScoreboardSystem : MonoBehaviour
{
	public static readonly double drawerTime = 3;
	private static readonly string[] calls = { "0", "15", "30", "40" };

	private Engine engine;
	private bool serving;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.engine = engine;
		messageBus.startPoint.add(startPoint);
		messageBus.hitBall.add(hitBall);
	}

	private Scoreboard scoreboard
	{
		get
		{
			GameObject entity = engine.getEntityByName("scoreboard");
			return entity ? entity.GetComponent<Scoreboard>() : null;
		}
	}

	private void startPoint()
	{
		serving = true;
	}

	private void hitBall(bool userHit)
	{
		Scoreboard scoreboard = this.scoreboard;
		if (!serving || !scoreboard) return;
		serving = false;
		scoreboard.drawerText.text = Math.Round(GetComponent<BallPhysicsSystem>().speed * 3.6) + " km/h";
		scoreboard.drawerCountdown = drawerTime;
		scoreboard.shownServeSpeed = true;
		scoreboard.hideDrawer = false;
	}

	public virtual void reset()
	{
		Scoreboard scoreboard = this.scoreboard;
		if (!scoreboard) return;
		scoreboard.drawerText.text = string.Empty;
		scoreboard.drawerCountdown = 0;
		scoreboard.shownServeSpeed = false;
		scoreboard.hideDrawer = true;
		scoreboard.checkForBreak = false;
	}

	public virtual void Update()
	{
		GameObject match = engine != null ? engine.getEntityByName("match") : null;
		Scoreboard scoreboard = match ? this.scoreboard : null;
		if (!scoreboard) return;
		if (scoreboard.drawerCountdown > 0)
		{
			scoreboard.drawerCountdown -= Time.deltaTime;
			scoreboard.hideDrawer = scoreboard.drawerCountdown <= 0;
		}
		Participants participants = match.GetComponent<Participants>();
		string type = match.GetComponent<MatchConfigComponent>().matchConfig.gameType.scoreType;
		Score score1 = participants.player1.state.GetComponent<Score>();
		Score score2 = participants.player2.state.GetComponent<Score>();
		bool counted = type == GameType.points || (type == GameType.sets && score1.games == 6 && score2.games == 6);
		scoreboard.points1.text = points(score1.points, score2.points, counted);
		scoreboard.points2.text = points(score2.points, score1.points, counted);
		scoreboard.games1.text = score1.games.ToString();
		scoreboard.games2.text = score2.games.ToString();
		scoreboard.sets1.text = score1.sets.ToString();
		scoreboard.sets2.text = score2.sets.ToString();
		scoreboard.server1.enabled = participants.server == participants.player1;
		scoreboard.server2.enabled = participants.server == participants.player2;
		Score server = participants.server.state.GetComponent<Score>();
		Score receiver = participants.receiver.state.GetComponent<Score>();
		scoreboard.checkForBreak = !counted && receiver.points >= 3 && receiver.points > server.points;
	}

	private static string points(int own, int other, bool counted)
	{
		if (counted) return own.ToString();
		if (own >= 3 && other >= 3) return own > other ? "AD" : "40";
		return calls[Math.Min(own, 3)];
	}
}
