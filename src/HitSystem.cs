using System;
using UnityEngine;

/// <summary>
/// Plays the shots. The player to hit (Participants.toHit) is asked each frame, through its
/// HitAiSystem or HitUserSystem, whether it swings; a serve starts with a toss. When a ball is
/// struck, each player to hit it next is told where and when it is best hit: on the way down after
/// its bounce, at idealHeight or at the top of the bounce when lower. A swing is judged against the
/// racquet: the ball's distance from the player against its reach (serveOptimalReach on a serve) and
/// the time off that moment, in frames at framesPerSecond, against its window. Outside the maximum
/// the swing misses (missBall); inside, the shot's quality falls from 1 at the optimum to 0.3 at the
/// maximum. The shot goes at the player's stroke speed (km/h, times the racquet's power, slower
/// when poorly struck) towards the aim the player chose, spread by the player's accuracy (times the
/// racquet's) and the quality, clearing the net unless poorly struck or, for the opponent's returns,
/// Hitting.forceHitNet (practice drills, where each point is one ball to the user). After
/// a hit the hitter's animation plays the stroke and then goes to afterHitState; opponentState, when
/// set, goes to the other player at once.
/// </summary>
[Serializable]
public class HitSystem : MonoBehaviour
{
	public static readonly double framesPerSecond = 60;
	public static readonly double idealHeight = 1;
	public static readonly double handHeight = 1;
	public static readonly double tossHeight = 1.7;
	public static readonly double smashHeight = 2.2;

	private string afterHitState;
	private string opponentState;
	private MessageBus messageBus;
	private Engine engine;
	private bool armed;
	private bool serving;
	private bool tossed;
	private double clock;
	private double hitTime = -1;

	public virtual void init(string afterHitState, string opponentState, MessageBus messageBus, Engine engine)
	{
		this.afterHitState = afterHitState;
		this.opponentState = opponentState;
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.startPoint.add(startPoint);
		messageBus.stopPoint.add(disarm);
		messageBus.serveLost.add(disarm);
	}

	public static bool isStroke(string label)
	{
		return label == "serve" || label == "forehand" || label == "backhand" || label == "smash";
	}

	private Participants participants
	{
		get { return engine.getEntityByName("match").GetComponent<Participants>(); }
	}

	private BallPhysicsSystem physics
	{
		get { return GetComponent<BallPhysicsSystem>(); }
	}

	private static ParticipantNode other(Participants participants, ParticipantNode node)
	{
		return node == participants.player1 ? participants.player2 : participants.player1;
	}

	private void startPoint()
	{
		Participants participants = this.participants;
		armed = true;
		serving = true;
		tossed = false;
		hitTime = -1;
		call(participants.receiver.state.gameObject, ai => ai.reset(), user => user.reset());
		call(participants.server.state.gameObject, ai => ai.prepareServe(clock), user => user.prepareServe(clock));
	}

	private void disarm()
	{
		armed = false;
	}

	private static void call(GameObject player, Action<HitAiSystem> ai, Action<HitUserSystem> user)
	{
		HitAiSystem aiSystem = player.GetComponent<HitAiSystem>();
		HitUserSystem userSystem = player.GetComponent<HitUserSystem>();
		if (aiSystem) ai(aiSystem);
		else if (userSystem) user(userSystem);
	}

	public virtual void Update()
	{
		GameObject match = engine != null ? engine.getEntityByName("match") : null;
		if (!armed || !match || match.GetComponent<Pause>().paused) return;
		double frameStart = clock;
		clock += Time.deltaTime;
		Participants participants = match.GetComponent<Participants>();
		GameObject hitter = participants.toHit.state.gameObject;
		double swing = -1;
		bool toss = serving && !tossed;
		call(hitter, ai => { ai.think(clock); swing = ai.swingTime(clock); }, user => swing = user.swingTime(clock, toss));
		if (swing < 0) return;
		swing = Math.Max(swing, frameStart);
		if (toss) this.toss(hitter, swing);
		else if (hitTime >= 0) hit(participants, participants.toHit, swing, frameStart);
	}

	private void toss(GameObject server, double time)
	{
		Point3d at = server.GetComponent<Position>().point;
		double up = Math.Sqrt(2 * BallPhysicsSystem.gravity * tossHeight);
		physics.launch(new Point3d(at.x, at.y, handHeight), new Vector3d(0, 0, up), clock - time);
		tossed = true;
		hitTime = time + up / BallPhysicsSystem.gravity;
		Point3d top = new Point3d(at.x, at.y, handHeight + tossHeight);
		call(server, ai => ai.plan(top, hitTime, time, true), user => user.plan(top, hitTime, time, true));
	}

	/// <summary>
	/// 1 up to the optimum, falling to 0.3 at the maximum, 0 beyond it.
	/// </summary>
	private static double share(double value, double optimum, double maximum)
	{
		if (value <= optimum) return 1;
		if (value > maximum) return 0;
		return 1 - 0.7 * (value - optimum) / (maximum - optimum);
	}

	private void hit(Participants participants, ParticipantNode hitter, double time, double frameStart)
	{
		GameObject entity = hitter.state.gameObject;
		PlayerConfig config = entity.GetComponent<PlayerConfigComponent>().playerConfig;
		Racquet racquet = entity.GetComponent<RacquetComponent>().racquet;
		Point3d ball = physics.positionAt(time - frameStart);
		Point3d at = entity.GetComponent<Position>().point;
		double reach = Math.Sqrt((ball.x - at.x) * (ball.x - at.x) + (ball.y - at.y) * (ball.y - at.y));
		double late = Math.Abs(time - hitTime) * framesPerSecond;
		double quality = share(reach, serving ? racquet.serveOptimalReach : racquet.optimalReach, racquet.maximumReach)
			* share(late, racquet.optimalWindow / 2, racquet.maximumWindow / 2);
		Point3d aim = null;
		call(entity, ai => { aim = ai.aim(serving); ai.afterHit(); }, user => { aim = user.aim(serving); user.afterHit(); });
		if (quality <= 0)
		{
			hitTime = -1;
			messageBus.missBall.dispatch();
			return;
		}

		double right = -hitter.state.courtSide * (hitter.state.leftHanded ? -1 : 1);
		string stroke = serving ? "serve" : ball.z > smashHeight ? "smash" : (ball.x - at.x) * right >= 0 ? "forehand" : "backhand";
		double kmh = stroke == "serve" ? config.serveSpeed : stroke == "smash" ? config.smashSpeed : stroke == "forehand" ? config.forehandSpeed : config.backhandSpeed;
		double speed = kmh / 3.6 * racquet.powerFactor * (0.7 + 0.3 * quality);
		double spread = (1 - config.accuracy * racquet.accuracyFactor * quality) * (serving ? 8 : 12);
		aim.x += spread * noise();
		aim.y += spread * noise();
		bool forcedIntoNet = entity.GetComponent<Hitting>().forceHitNet && !serving && hitter == participants.player2;
		Vector3d velocity = forcedIntoNet ? intoNet(ball, aim, speed) : over(ball, aim, speed, 0.15 - (1 - quality) * UnityEngine.Random.value);
		physics.launch(ball, velocity, clock - time);

		ParticipantNode receiver = other(participants, hitter);
		participants.lastHitBy = hitter;
		participants.toHit = receiver;
		PlayerAnimation animation = entity.GetComponent<PlayerAnimation>();
		animation.label = stroke;
		animation.waitLabel = afterHitState;
		animation.hitDispatched = true;
		if (!string.IsNullOrEmpty(opponentState)) receiver.state.GetComponent<PlayerAnimation>().label = opponentState;
		serving = false;
		messageBus.hitBall.dispatch(entity.GetComponent<HitUserSystem>() != null);
		if (armed) plan(receiver, time);
	}

	/// <summary>
	/// A shot from a player the system does not swing for (the practice ball machine): from the
	/// hitter's hand towards the aim at the given pace (metres a second), the other player to hit it.
	/// </summary>
	public virtual void feed(Point3d aim, double speed)
	{
		Participants participants = this.participants;
		ParticipantNode hitter = participants.toHit;
		Point3d at = hitter.state.GetComponent<Position>().point;
		Point3d from = new Point3d(at.x, at.y, handHeight);
		physics.launch(from, over(from, aim, speed, 0.3), 0);
		ParticipantNode receiver = other(participants, hitter);
		participants.lastHitBy = hitter;
		participants.toHit = receiver;
		serving = false;
		messageBus.hitBall.dispatch(false);
		if (armed) plan(receiver, clock);
	}

	/// <summary>
	/// Roughly normal, mostly within -1 to 1.
	/// </summary>
	private static double noise()
	{
		return UnityEngine.Random.value + UnityEngine.Random.value + UnityEngine.Random.value - 1.5;
	}

	/// <summary>
	/// Straight at the aim at the given pace, slowed and so lifted until the ball passes clearance
	/// over the net.
	/// </summary>
	private static Vector3d over(Point3d from, Point3d aim, double speed, double clearance)
	{
		double dx = aim.x - from.x;
		double dy = aim.y - from.y;
		double distance = Math.Sqrt(dx * dx + dy * dy);
		Vector3d velocity = null;
		for (int attempt = 0; attempt < 60; attempt++)
		{
			double time = distance / speed;
			velocity = new Vector3d(dx / time, dy / time, (BallPhysicsSystem.gravity * time * time / 2 - from.z) / time);
			if (from.y * aim.y >= 0 || speed < 6) break;
			double atNet = -from.y / velocity.y;
			if (from.z + velocity.z * atNet - BallPhysicsSystem.gravity * atNet * atNet / 2 >= BallPhysicsSystem.netHeight + clearance) break;
			speed *= 0.93;
		}
		return velocity;
	}

	/// <summary>
	/// Towards the aim at the given pace, meeting the net at half its height.
	/// </summary>
	private static Vector3d intoNet(Point3d from, Point3d aim, double speed)
	{
		double dx = aim.x - from.x;
		double dy = aim.y - from.y;
		double distance = Math.Sqrt(dx * dx + dy * dy);
		Vector3d velocity = new Vector3d(dx / distance * speed, dy / distance * speed, 0);
		double atNet = velocity.y != 0 ? Math.Max(-from.y / velocity.y, 0.05) : 0.05;
		velocity.z = (BallPhysicsSystem.netHeight / 2 - from.z + BallPhysicsSystem.gravity * atNet * atNet / 2) / atNet;
		return velocity;
	}

	/// <summary>
	/// Tells the player to hit next where and when the ball is best hit, when it bounces on that
	/// player's side; no later than the ball reaches the back of the player's area.
	/// </summary>
	private void plan(ParticipantNode receiver, double now)
	{
		hitTime = -1;
		BallPhysicsSystem physics = this.physics;
		Point3d from = physics.positionAt(0);
		double toBounce = BallPhysicsSystem.timeToGround(from.z, physics.velocity.z);
		Point3d bounce = physics.positionAt(toBounce);
		if (Math.Sign(bounce.y) != receiver.state.courtSide) return;
		Vector3d after = physics.bounced(new Vector3d(physics.velocity.x, physics.velocity.y, physics.velocity.z - BallPhysicsSystem.gravity * toBounce));
		double g = BallPhysicsSystem.gravity;
		double rise = after.z * after.z / (2 * g);
		double afterBounce = rise > idealHeight ? (after.z + Math.Sqrt(after.z * after.z - 2 * g * idealHeight)) / g : after.z / g;
		double deepest = GameSize.farBounds.height - 0.8;
		if (Math.Abs(bounce.y + after.y * afterBounce) > deepest && after.y != 0)
		{
			afterBounce = Math.Max(0, (receiver.state.courtSide * deepest - bounce.y) / after.y);
		}
		hitTime = now + toBounce + afterBounce;
		Point3d best = physics.positionAt(toBounce + afterBounce);
		double when = hitTime;
		call(receiver.state.gameObject, ai => ai.plan(best, when, now, false), user => user.plan(best, when, now, false));
	}
}
