using System;
using UnityEngine;

/// <summary>
/// The rules of a point. A serve must bounce first in the service box diagonal to the server (the
/// server's serviceSide: 1 serves from the right of the server's half); a serve that does not, that
/// hits the net or whose toss falls unhit is a fault (serveLost), and a second fault loses the point.
/// In a rally the ball must bounce first in the singles court on the other side: a ball that hits
/// the net, lands on the hitter's side, lands out or leaves the playing area before bouncing loses
/// the point for the hitter; a second bounce, or leaving the area after a good bounce, wins it. At
/// the end of a point Participants.lastHitBy holds the winner and toHit the loser; stopPoint and
/// pointComplete follow.
/// </summary>
[Serializable]
public class UpdatePlaySystem : MonoBehaviour
{
	public static readonly double halfWidth = 4.115;
	public static readonly double length = 11.885;
	public static readonly double serviceLine = 6.4;

	private MessageBus messageBus;
	private Engine engine;
	private bool live;
	private bool serving;
	private int faults;
	private int bounces;
	private ParticipantNode hitter;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.startPoint.add(startPoint);
		messageBus.hitBall.add(hitBall);
		messageBus.bounce.add(bounce);
		messageBus.hitNet.add(hitNet);
		messageBus.outOfBounds.add(outOfBounds);
	}

	private Participants participants
	{
		get { return engine.getEntityByName("match").GetComponent<Participants>(); }
	}

	private void startPoint()
	{
		live = true;
		serving = true;
		bounces = 0;
		hitter = null;
	}

	private void hitBall(bool userHit)
	{
		hitter = participants.lastHitBy;
		bounces = 0;
	}

	private void bounce(Point3d point, int side, bool onGround)
	{
		if (!live) return;
		Participants participants = this.participants;
		if (serving)
		{
			if (hitter == null || !inServiceBox(participants.server.state, point)) fault(participants);
			else serving = false;
			bounces = 1;
			return;
		}
		if (hitter == null) return;
		bounces++;
		if (bounces > 1) pointTo(participants, hitter);
		else if (side == hitter.state.courtSide || Math.Abs(point.x) > halfWidth || Math.Abs(point.y) > length) pointTo(participants, other(participants, hitter));
	}

	private void hitNet()
	{
		if (!live || hitter == null) return;
		if (serving) fault(participants);
		else pointTo(participants, other(participants, hitter));
	}

	private void outOfBounds()
	{
		if (!live) return;
		Participants participants = this.participants;
		if (serving) fault(participants);
		else if (hitter != null) pointTo(participants, bounces == 0 ? other(participants, hitter) : hitter);
	}

	private static bool inServiceBox(Player server, Point3d point)
	{
		double box = server.serviceSide * server.courtSide;
		return Math.Sign(point.y) == -server.courtSide && Math.Abs(point.y) <= serviceLine && point.x * box >= 0 && Math.Abs(point.x) <= halfWidth;
	}

	private static ParticipantNode other(Participants participants, ParticipantNode node)
	{
		return node == participants.player1 ? participants.player2 : participants.player1;
	}

	private void fault(Participants participants)
	{
		live = false;
		faults++;
		messageBus.serveLost.dispatch();
		if (faults > 1) pointTo(participants, participants.receiver);
	}

	private void pointTo(Participants participants, ParticipantNode winner)
	{
		live = false;
		faults = 0;
		participants.lastHitBy = winner;
		participants.toHit = other(participants, winner);
		messageBus.stopPoint.dispatch();
		messageBus.pointComplete.dispatch();
	}
}
