using System;
using UnityEngine;

/// <summary>
/// Runs a match point by point: startMatch and restartMatch (a restored match replays the point it
/// was in) bring the first point after firstPointDelay, each completed point the next one after
/// pointDelay, a fault the second serve after serveDelay; matchComplete ends it. The waits stand
/// still while the match is paused. A point is prepared by putting the server at the serve stand and
/// the receiver at the receive stand, on the sides given by the server's serviceSide, and the ball
/// in the server's hand; preparePoint and startPoint follow.
/// </summary>
[Serializable]
public class MatchSystem : MonoBehaviour
{
	public static readonly double firstPointDelay = 1;
	public static readonly double pointDelay = 2;
	public static readonly double serveDelay = 1;

	private MessageBus messageBus;
	private Engine engine;
	private bool over;
	private double wait = -1;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.startMatch.add(startMatch);
		messageBus.restartMatch.add(startMatch);
		messageBus.pointComplete.add(pointComplete);
		messageBus.serveLost.add(serveLost);
		messageBus.matchComplete.add(matchComplete);
	}

	private void startMatch()
	{
		over = false;
		wait = firstPointDelay;
	}

	private void pointComplete()
	{
		if (!over) wait = pointDelay;
	}

	private void serveLost()
	{
		if (!over) wait = serveDelay;
	}

	private void matchComplete()
	{
		over = true;
		wait = -1;
	}

	public virtual void Update()
	{
		GameObject match = engine != null ? engine.getEntityByName("match") : null;
		if (wait < 0 || !match || match.GetComponent<Pause>().paused) return;
		wait -= Time.deltaTime;
		if (wait > 0) return;
		wait = -1;
		preparePoint(match.GetComponent<Participants>());
		messageBus.preparePoint.dispatch();
		messageBus.startPoint.dispatch();
	}

	private void preparePoint(Participants participants)
	{
		Player server = participants.server.state;
		Player receiver = participants.receiver.state;
		Point3d serveStand = GameConfig.serveStand;
		Point3d receiveStand = GameConfig.receiveStand;
		server.GetComponent<Position>().point = new Point3d(-server.serviceSide * server.courtSide * serveStand.x, server.courtSide * serveStand.y, 0);
		receiver.GetComponent<Position>().point = new Point3d(server.serviceSide * server.courtSide * receiveStand.x, receiver.courtSide * receiveStand.y, 0);
		Point3d at = server.GetComponent<Position>().point;
		engine.getEntityByName("ball").GetComponent<Position>().point = new Point3d(at.x, at.y, HitSystem.handHeight);
		participants.toHit = participants.server;
		participants.lastHitBy = participants.receiver;
	}
}
