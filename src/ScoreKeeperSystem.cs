using System;
using UnityEngine;

/// <summary>
/// Keeps the score by the match's game type. "sets": games of four points (deuce and advantage),
/// sets of six games by two with a tie-break (seven points by two) at six all, best of
/// numberOfSets. "games": one set of such games, won by the first to more than half of gameLength
/// games. "points": the first to gameLength points, served in turns as in a tie-break. Score holds
/// sets, games and points now and games and points over the match (sets stay 0 unless the type is
/// "sets"); ScoreConfig the games of each set and the serve, ace, winner and break point counts;
/// Participants the server and receiver, Player.serviceSide the half served from. The winner of a
/// point is Participants.lastHitBy (UpdatePlaySystem); a point won by an untouched shot is an ace
/// when it is the serve, otherwise a winner. Each point sends notifyScore (or notifyMessage at the
/// end of a game), notifyDeuces at deuce and messenger.scoreChanged; the end of the match sets
/// Score.won, sends showMatchOver and then matchComplete, once. forceEndMatch stops the scoring;
/// reset (a replay) starts it again from love.
/// </summary>
[Serializable]
public class ScoreKeeperSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Messenger messenger;
	private Engine engine;
	private bool ended;
	private int faults;
	private int shots;
	private ParticipantNode lastShot;
	private ParticipantNode tieBreakServer;

	public virtual void init(MessageBus messageBus, Messenger messenger, Engine engine)
	{
		this.messageBus = messageBus;
		this.messenger = messenger;
		this.engine = engine;
		messageBus.startPoint.add(startPoint);
		messageBus.hitBall.add(hitBall);
		messageBus.serveLost.add(serveLost);
		messageBus.pointComplete.add(pointComplete);
	}

	private GameObject match
	{
		get { return engine.getEntityByName("match"); }
	}

	private static ParticipantNode other(Participants participants, ParticipantNode node)
	{
		return node == participants.player1 ? participants.player2 : participants.player1;
	}

	private void startPoint()
	{
		shots = 0;
	}

	private void hitBall(bool userHit)
	{
		shots++;
		lastShot = match.GetComponent<Participants>().lastHitBy;
	}

	private void serveLost()
	{
		faults++;
	}

	public virtual void forceEndMatch()
	{
		ended = true;
	}

	public virtual void reset()
	{
		ended = false;
		faults = 0;
		tieBreakServer = null;
		Participants participants = match.GetComponent<Participants>();
		foreach (ParticipantNode node in new[] { participants.player1, participants.player2 })
		{
			Score score = node.state.GetComponent<Score>();
			score.sets = score.games = score.points = score.totalGames = score.totalPoints = 0;
			score.won = false;
			node.state.GetComponent<ScoreConfig>().reset();
			node.state.serviceSide = 1;
		}
		participants.server = participants.toHit = participants.player1;
		participants.receiver = participants.lastHitBy = participants.player2;
	}

	private void pointComplete()
	{
		if (ended) return;
		Participants participants = match.GetComponent<Participants>();
		MatchConfig config = match.GetComponent<MatchConfigComponent>().matchConfig;
		string type = config.gameType.scoreType;
		ParticipantNode winner = participants.lastHitBy;
		ParticipantNode loser = other(participants, winner);
		Score won = winner.state.GetComponent<Score>();
		Score lost = loser.state.GetComponent<Score>();
		bool tieBreak = type == GameType.points || (type == GameType.sets && won.games == 6 && lost.games == 6);
		countServe(participants, winner, tieBreak);
		won.points++;
		won.totalPoints++;

		bool matchWon = false;
		if (type == GameType.points)
		{
			matchWon = won.points >= config.gameType.gameLength;
			if (!matchWon) turnServe(participants, won.points + lost.points);
		}
		else if (won.points >= (tieBreak ? 7 : 4) && won.points - lost.points >= 2)
		{
			matchWon = gameWon(participants, config, won, lost, tieBreak);
		}
		else if (tieBreak)
		{
			turnServe(participants, won.points + lost.points);
		}
		Score score1 = participants.player1.state.GetComponent<Score>();
		Score score2 = participants.player2.state.GetComponent<Score>();
		if (score1.points + score2.points > 0)
		{
			messageBus.notifyScore.dispatch(score1.points, score2.points, false);
			if (!tieBreak && score1.points == score2.points && score1.points >= 3) messageBus.notifyDeuces.dispatch(score1.points - 2);
		}
		participants.player1.state.serviceSide = participants.player2.state.serviceSide = (score1.points + score2.points) % 2 == 0 ? 1 : -1;
		messenger.scoreChanged.dispatch();
		if (matchWon)
		{
			ended = true;
			won.won = true;
			lost.won = false;
			messageBus.showMatchOver.dispatch();
			messageBus.matchComplete.dispatch();
		}
	}

	/// <summary>
	/// The serve counts of the point and its ace or winner; a break point faced when the receiver
	/// was a point from the game.
	/// </summary>
	private void countServe(Participants participants, ParticipantNode winner, bool tieBreak)
	{
		ScoreConfig serving = participants.server.state.GetComponent<ScoreConfig>();
		serving.serve1Total++;
		if (faults == 0) serving.serve1In++;
		if (winner == participants.server && faults == 0) serving.serve1Won++;
		if (winner == participants.server && faults == 1) serving.serve2Won++;
		if (faults > 1) serving.doubleFaults++;
		Score server = participants.server.state.GetComponent<Score>();
		Score receiver = participants.receiver.state.GetComponent<Score>();
		if (!tieBreak && receiver.points >= 3 && receiver.points > server.points)
		{
			serving.breakpointsExposed++;
			if (winner == participants.server) serving.breakpointsSaved++;
		}
		if (faults < 2 && winner == lastShot)
		{
			ParticipantNode loser = other(participants, winner);
			if (shots == 1)
			{
				serving.aces++;
				messenger.aceHit.dispatch(winner.config, loser.config);
			}
			else
			{
				winner.state.GetComponent<ScoreConfig>().winners++;
				messenger.winnerHit.dispatch(winner.config, loser.config);
			}
		}
		faults = 0;
		lastShot = null;
	}

	/// <summary>
	/// In a tie-break the serve passes after the first point and then every two.
	/// </summary>
	private static void turnServe(Participants participants, int pointsPlayed)
	{
		if (pointsPlayed % 2 == 1) swapServe(participants);
	}

	private static void swapServe(Participants participants)
	{
		ParticipantNode server = participants.server;
		participants.server = participants.receiver;
		participants.receiver = server;
	}

	/// <summary>
	/// Whether the game won the match.
	/// </summary>
	private bool gameWon(Participants participants, MatchConfig config, Score won, Score lost, bool tieBreak)
	{
		int set = won.sets + lost.sets + 1;
		won.games++;
		won.totalGames++;
		won.points = lost.points = 0;
		participants.server.state.GetComponent<ScoreConfig>().serviceGames++;
		foreach (ParticipantNode node in new[] { participants.player1, participants.player2 })
		{
			node.state.GetComponent<ScoreConfig>().setScore(set, node.state.GetComponent<Score>().games);
		}
		messageBus.gameComplete.dispatch();
		if (tieBreak && tieBreakServer != null)
		{
			participants.server = other(participants, tieBreakServer);
			participants.receiver = tieBreakServer;
		}
		else
		{
			swapServe(participants);
		}
		tieBreakServer = null;
		if (config.gameType.scoreType == GameType.games)
		{
			messageBus.notifyMessage.dispatch("game");
			return won.games > config.gameType.gameLength / 2;
		}
		if (won.games >= 6 && (won.games - lost.games >= 2 || tieBreak))
		{
			won.sets++;
			won.games = lost.games = 0;
			messageBus.notifyMessage.dispatch("set");
			return won.sets > config.numberOfSets / 2;
		}
		if (won.games == 6 && lost.games == 6) tieBreakServer = participants.server;
		messageBus.notifyMessage.dispatch("game");
		return false;
	}
}
