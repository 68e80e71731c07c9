using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the entities of a match, each a named object carrying the components its systems and
/// codecs read. Listeners go on the message bus as the entities are made (Pause on pause/resume, the
/// scorecard on showScorecard/togglePause/replay). Entities are named after their part ("ball",
/// "player" for the near side, "opponent" for the far side, "match", "scorecard", ...): saved
/// references between entities go by name.
/// </summary>
[Serializable]
public class EntityCreator
{
	protected MessageBus messageBus;
	protected Messenger messenger;
	private readonly List<GameObject> created = new List<GameObject>();

	public EntityCreator(MessageBus messageBus, Messenger messenger)
	{
		this.messageBus = messageBus;
		this.messenger = messenger;
	}

	public EntityCreator(MessageBus messageBus) : this(messageBus, null)
	{
	}

	protected virtual GameObject createEntity(string name)
	{
		GameObject entity = new GameObject(name);
		created.Add(entity);
		return entity;
	}

	/// <summary>
	/// Gives an entity its display: displayObject, or a new child object when that is null.
	/// </summary>
	protected virtual STDisplay addDisplay(GameObject entity, GameObject displayObject, bool visible, bool noUpdate)
	{
		if (displayObject == null)
		{
			displayObject = new GameObject(entity.name + "Display");
			displayObject.transform.parent = entity.transform;
		}
		STDisplay display = entity.AddComponent<STDisplay>();
		display.displayObject = displayObject;
		display.noUpdate = noUpdate;
		display.visible = visible;
		return display;
	}

	protected virtual Position addPosition(GameObject entity, double x, double y, double z)
	{
		Position position = entity.AddComponent<Position>();
		position.point = new Point3d(x, y, z);
		return position;
	}

	protected virtual Pause addPause(GameObject entity)
	{
		Pause pause = entity.AddComponent<Pause>();
		messageBus.pause.add(pause.pause);
		messageBus.resume.add(pause.resume);
		return pause;
	}

	protected static tk2dUIItem createButton(string name, Transform parent)
	{
		GameObject button = new GameObject(name);
		button.transform.parent = parent;
		return button.AddComponent<tk2dUIItem>();
	}

	/// <summary>
	/// The near side's copy of a far-side area.
	/// </summary>
	private static Rect nearSide(Rect farArea)
	{
		return new Rect(farArea.x, -farArea.y - farArea.height, farArea.width, farArea.height);
	}

	public virtual GameObject createBall(string surface, MatchConfig matchConfig)
	{
		GameObject ball = createEntity("ball");
		addPosition(ball, 0, 0, 0);
		addDisplay(ball, null, true, false);
		addPause(ball);
		return ball;
	}

	public virtual GameObject createBounceIndicator()
	{
		GameObject bounce = createEntity("bounce");
		addPosition(bounce, 0, 0, 0);
		addDisplay(bounce, null, false, false);
		return bounce;
	}

	public virtual GameObject createBallFlame(GameObject ball, MatchConfig matchConfig)
	{
		GameObject flame = createEntity("flame");
		addPosition(flame, 0, 0, 0);
		addDisplay(flame, null, false, false);
		return flame;
	}

	public virtual GameObject createNet(CourtBackgroundCreator bgCreator)
	{
		GameObject net = createEntity("net");
		addPosition(net, 0, 0, 0);
		addDisplay(net, bgCreator.net, true, true);
		return net;
	}

	/// <summary>
	/// A player starts where Tennis.resetPlayer puts it: the far side (1) at the receive stand, the
	/// near side (-1) at the serve stand.
	/// </summary>
	public virtual GameObject createPlayer(GameObject ball, int courtSide, PlayerConfig config, Racquet racquet, MatchConfig matchConfig)
	{
		GameObject entity = createEntity(courtSide == 1 ? "opponent" : "player");
		Player player = entity.AddComponent<Player>();
		player.ball.entity = ball;
		player.courtSide = courtSide;
		player.serviceSide = 1;
		player.leftHanded = config.leftHanded;
		player.bounds = courtSide == 1 ? GameSize.farBounds : nearSide(GameSize.farBounds);
		player.bounceHitArea = courtSide == 1 ? GameSize.farBounceBounds : nearSide(GameSize.farBounceBounds);
		if (courtSide == 1)
		{
			addPosition(entity, -GameConfig.receiveStand.x, GameConfig.receiveStand.y, 0);
		}
		else
		{
			addPosition(entity, GameConfig.serveStand.x, -GameConfig.serveStand.y, 0);
		}
		entity.AddComponent<Score>();
		entity.AddComponent<ScoreConfig>().playerId = config.id;
		entity.AddComponent<Hitting>();
		entity.AddComponent<PlayerConfigComponent>().playerConfig = config;
		entity.AddComponent<RacquetComponent>().racquet = racquet;
		entity.AddComponent<PlayerAnimation>();
		addDisplay(entity, null, true, false);
		addPause(entity);
		return entity;
	}

	/// <summary>
	/// The server gets the first shot; the receiver counts as the last to hit.
	/// </summary>
	public virtual GameObject createMatch(MatchConfig config, GameObject player1, GameObject player2, bool isPlayer1Server, GameObject ball, CourtBackgroundCreator bgCreator)
	{
		GameObject match = createEntity("match");
		Participants participants = match.AddComponent<Participants>();
		participants.player1 = new ParticipantNode(player1.GetComponent<PlayerConfigComponent>().playerConfig, player1.GetComponent<Player>());
		participants.player2 = new ParticipantNode(player2.GetComponent<PlayerConfigComponent>().playerConfig, player2.GetComponent<Player>());
		participants.server = isPlayer1Server ? participants.player1 : participants.player2;
		participants.receiver = isPlayer1Server ? participants.player2 : participants.player1;
		participants.toHit = participants.server;
		participants.lastHitBy = participants.receiver;
		Audio audio = match.AddComponent<Audio>();
		audio.volume = audio.currentVolume = config.initialVolume;
		match.AddComponent<MatchConfigComponent>().matchConfig = config;
		addPause(match);
		return match;
	}

	/// <summary>
	/// The court picture shows the first end (data1) until the players change ends.
	/// </summary>
	public virtual GameObject createCourt(CourtBackgroundCreator bgCreator, MatchConfig matchConfig)
	{
		GameObject court = createEntity("court");
		CourtBackground background = court.AddComponent<CourtBackground>();
		background.image = court.AddComponent<MeshRenderer>();
		background.data1 = bgCreator.end1Texture;
		background.data2 = bgCreator.end2Texture;
		background.image.material.mainTexture = background.data1;
		addPosition(court, 0, 0, 0);
		return court;
	}

	public virtual GameObject createPauseButtonHeartbeat()
	{
		GameObject heartbeat = createEntity("pauseHeartBeat");
		heartbeat.AddComponent<PauseButtonHeartbeat>();
		addPosition(heartbeat, 0, GameDisplayDepths.pauseButton, 0);
		addDisplay(heartbeat, null, true, true);
		return heartbeat;
	}

	/// <summary>
	/// A click on the button (a new one when button is null) toggles the pause; the control forgets
	/// the tap, so it is not taken for a swipe.
	/// </summary>
	public virtual GameObject createPauseButton(GameObject button, UserControl control)
	{
		GameObject pauseButton = createEntity("pauseButton");
		tk2dUIItem item = button != null ? button.GetComponent<tk2dUIItem>() : createButton("PauseButton", pauseButton.transform);
		item.OnClick += delegate
		{
			if (control != null) control.reset();
			messageBus.togglePause.dispatch();
		};
		addDisplay(pauseButton, item.gameObject, true, true);
		addPosition(pauseButton, 0, GameDisplayDepths.pauseButton, 0);
		return pauseButton;
	}

	/// <summary>
	/// The pause card: a score card with the sound and forfeit buttons and the forfeit dialogue,
	/// hidden and transparent until showScorecard.
	/// </summary>
	public virtual GameObject createScorecard(MatchConfig config, STDisplay pauseButtonDisplay, PauseButtonHeartbeat pauseButtonHeartbeat)
	{
		GameObject entity = createEntity("scorecard");
		Scorecard scorecard = entity.AddComponent<Scorecard>();
		GameObject containerObject = new GameObject("ScorecardContainer");
		containerObject.transform.parent = entity.transform;
		scorecard.container = containerObject.AddComponent<ScorecardContainer>();

		ScorecardDisplay card = ScorecardDisplay.create(config.numberOfSets, false);
		card.transform.parent = containerObject.transform;
		scorecard.container.card = (AlphaChannel)STUtils.AddComponentIfNotAdded(card.gameObject, typeof(AlphaChannel));
		scorecard.continueBtn = card.continueButton;
		scorecard.forfeitDialogue = config.forfeitDialogue;
		scorecard.forfeitYes = scorecard.forfeitDialogue.yesButton;
		scorecard.forfeitNo = scorecard.forfeitDialogue.noButton;
		scorecard.forfeitDialogue.transform.parent = containerObject.transform;
		scorecard.forfeitDialogue.transform.localPosition = new Vector3(0, 0, -1);
		scorecard.pauseButtonDisplay = pauseButtonDisplay;
		scorecard.pauseButtonHeartbeat = pauseButtonHeartbeat;

		scorecard.soundOnBtn = createButton("SoundOnButton", containerObject.transform);
		scorecard.soundOffBtn = createButton("SoundOffButton", containerObject.transform);
		scorecard.forfeitBtn = createButton("ForfeitButton", containerObject.transform);
		scorecard.container.card.add(scorecard.soundOnBtn.gameObject).add(scorecard.soundOffBtn.gameObject).add(scorecard.forfeitBtn.gameObject);
		scorecard.container.alpha = 0;
		scorecard.soundOnBtn.gameObject.SetActive(config.initialVolume > 0);
		scorecard.soundOffBtn.gameObject.SetActive(!(config.initialVolume > 0));

		addDisplay(entity, containerObject, false, true);
		addPosition(entity, 0, GameDisplayDepths.scoreCard, 0);
		entity.AddComponent<MatchConfigComponent>().matchConfig = config;

		messageBus.showScorecard.add(scorecard.showScorecard);
		messageBus.togglePause.add(scorecard.togglePause);
		messageBus.replay.add(scorecard.reset);
		return entity;
	}

	/// <summary>
	/// The pause card showing the match's score from the start.
	/// </summary>
	public virtual GameObject createScorecard(MatchConfig config, STDisplay pauseButtonDisplay, PauseButtonHeartbeat pauseButtonHeartbeat, Participants participants)
	{
		GameObject entity = createScorecard(config, pauseButtonDisplay, pauseButtonHeartbeat);
		ScorecardDisplay card = entity.GetComponent<Scorecard>().container.card.GetComponent<ScorecardDisplay>();
		if (card) card.setScore(participants, config.gameModeLogoName, config.gameType.scoreType);
		return entity;
	}

	public virtual GameObject createScoreboard(GameObject match, MatchConfig config)
	{
		GameObject entity = createEntity("scoreboard");
		Scoreboard scoreboard = entity.AddComponent<Scoreboard>();
		STDisplay display = addDisplay(entity, null, true, true);
		Transform parent = display.displayObject.transform;
		scoreboard.name1 = text("Name1", parent, config.player.shortName);
		scoreboard.points1 = text("Points1", parent, "0");
		scoreboard.games1 = text("Games1", parent, "0");
		scoreboard.sets1 = text("Sets1", parent, "0");
		scoreboard.name2 = text("Name2", parent, config.opponent.shortName);
		scoreboard.points2 = text("Points2", parent, "0");
		scoreboard.games2 = text("Games2", parent, "0");
		scoreboard.sets2 = text("Sets2", parent, "0");
		scoreboard.drawerText = text("Drawer", parent, string.Empty);
		scoreboard.server1 = sprite("Server1", parent);
		scoreboard.server2 = sprite("Server2", parent);
		Participants participants = match.GetComponent<Participants>();
		scoreboard.server1.enabled = participants.server == participants.player1;
		scoreboard.server2.enabled = participants.server == participants.player2;
		addPosition(entity, 0, GameDisplayDepths.scoreBoard, 0);
		return entity;
	}

	private static tk2dTextMesh text(string name, Transform parent, string value)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		tk2dTextMesh textMesh = go.AddComponent<tk2dTextMesh>();
		textMesh.text = value;
		return textMesh;
	}

	private static tk2dSprite sprite(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<tk2dSprite>();
	}

	/// <summary>
	/// The court's blurred pictures: blur1 in front, blur2 behind.
	/// </summary>
	public virtual GameObject createCourtBlur(CourtBackgroundCreator bgCreator)
	{
		GameObject entity = createEntity("courtBlur");
		CourtBlur courtBlur = entity.AddComponent<CourtBlur>();
		courtBlur.overlay = bgCreator.blur1.GetComponent<Renderer>();
		courtBlur.overlay2 = bgCreator.blur2.GetComponent<Renderer>();
		return entity;
	}

	public virtual GameObject createPracometer(GameObject player)
	{
		GameObject pracometer = createEntity("pracometer");
		addPosition(pracometer, 0, 0, 0);
		addDisplay(pracometer, null, true, false);
		return pracometer;
	}

	/// <summary>
	/// The umpire sits beside the net; only venues with an umpire show one.
	/// </summary>
	public virtual GameObject createUmpire(MatchConfig config)
	{
		GameObject umpire = createEntity("umpire");
		addPosition(umpire, -GameSize.farBounds.width / 2, 0, 0);
		addDisplay(umpire, null, config.venue.umpire, true);
		return umpire;
	}

	/// <summary>
	/// Destroys the entities made here that are still there.
	/// </summary>
	public virtual void disposeAll()
	{
		foreach (GameObject entity in created)
		{
			if (entity) UnityEngine.Object.Destroy(entity);
		}
		created.Clear();
	}
}
