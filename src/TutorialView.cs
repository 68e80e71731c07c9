using System;
using UnityEngine;

/// <summary>
/// The tutorial screen (scene "TutorialView"): a few guided points against the coach at the training
/// venue, the coach serving, with the scene's "TutorialOverlay" showing how to swipe. The view plays the match itself
/// with a TutorialEntityCreator; when the tutorial's points are played, or the user goes back, it
/// ends through app.endTutorial. Like GameViewBase it is prepared only once the court is built.
/// </summary>
[Serializable]
public class TutorialView : ViewContainer
{
	private MatchConfig match;
	private MessageBus messageBus;
	private Engine gameEngine;
	private CourtBackgroundCreator bgCreator;
	private TutorialEntityCreator entityCreator;
	private GameObject entityGroup;
	private GameObject systems;
	private TutorialState state;
	private UserControl hitControl;
	private bool started;
	private bool ended;

	public override void prepare()
	{
		base.prepare();
		prepared = false;
		AudioManager.Instance().stopWithFadeOut();
		hideBackground();
		match = createMatchConfig();
		GameConfig.init(match);
		messageBus = new MessageBus();
		gameEngine = new Engine();
		bgCreator = new CourtBackgroundCreator(match.venue);
		bgCreator.onDisplayCreated.addOnce(new Action<bool>(courtLoaded));
		bgCreator.createDisplays();
	}

	/// <summary>
	/// The tutorial is played with the user's own player against the coach of the same gender.
	/// </summary>
	private MatchConfig createMatchConfig()
	{
		PlayerConfig player = app.storeManager.accountStore.retrievePlayer().toPlayerConfig();
		MatchConfig config = new MatchConfig();
		config.id = player.female ? GameModes.tutorialFemale : GameModes.tutorialMale;
		config.gameMode = GameModes.practice;
		config.venue = Venues.getVenue("training");
		config.player = player;
		config.opponent = app.storeManager.playersStore.retrievePlayer(player.female ? "coachFemale" : "coachMale");
		config.numberOfSets = 1;
		app.storeManager.matchConfigurator.configureMatch(config);
		return config;
	}

	/// <summary>
	/// A court that failed to build ends the tutorial.
	/// </summary>
	private void courtLoaded(bool courtCreated)
	{
		if (!courtCreated)
		{
			endTutorial();
			return;
		}
		createEntities();
		createSystems();
		prepared = true;
	}

	private void createEntities()
	{
		entityGroup = new GameObject("entities");
		entityCreator = new TutorialEntityCreator(messageBus);
		GameObject ball = entityCreator.createBall(match.venue.surface, match);
		GameObject opponent = entityCreator.createPlayer(ball, 1, match.opponent, match.opponentRacquet, match);
		GameObject player = entityCreator.createPlayer(ball, -1, match.player, match.playerRacquet, match);
		opponent.GetComponent<Player>().opponent.entity = player;
		player.GetComponent<Player>().opponent.entity = opponent;
		HitUserSystem hitUserSystem = player.AddComponent<HitUserSystem>();
		hitControl = addUserControl(player);
		hitUserSystem.setControl(hitControl);
		opponent.AddComponent<HitAiSystem>();
		// The coach serves every point, so the user learns to return.
		GameObject matchEntity = entityCreator.createMatch(match, player, opponent, false, ball, bgCreator);
		state = matchEntity.GetComponent<TutorialState>();
		messageBus.hitBall.add(new Action<bool>(state.ballHit));
		state.complete.add(new Action(endTutorial));
		foreach (GameObject entity in new GameObject[] { ball, entityCreator.createBounceIndicator(), entityCreator.createBallFlame(ball, match), entityCreator.createNet(bgCreator), opponent, player, matchEntity, entityCreator.createCourt(bgCreator, match) })
		{
			entity.transform.parent = entityGroup.transform;
		}
		gameEngine.entityParent = entityGroup.transform;
	}

	/// <summary>
	/// The control of the configured method, as Tennis chooses it.
	/// </summary>
	private UserControl addUserControl(GameObject player)
	{
		if (match.userControlMethod == UserControlOptions.mouse || match.userControlMethod == UserControlOptions.trackpad)
		{
			return player.AddComponent<UserMouseControl>();
		}
		if (match.userControlMethod == UserControlOptions.keyboard)
		{
			return player.AddComponent<UserKeyboardControl>();
		}
		return player.AddComponent<UserTouchControl>();
	}

	private void createSystems()
	{
		systems = new GameObject("systems");
		systems.AddComponent<HitSystem>().init("setRunTargetWaiting", string.Empty, messageBus, gameEngine);
		systems.AddComponent<BallPhysicsSystem>().init(messageBus, gameEngine);
		systems.AddComponent<StateTransitionSystem>().init(gameEngine);
		systems.AddComponent<UpdatePlaySystem>().init(messageBus, gameEngine);
		AudioSystem audioSystem = systems.AddComponent<AudioSystem>();
		audioSystem.init(gameEngine);
		audioSystem.SetInitialVolume(match.initialVolume);
		messageBus.pause.add(new Action(audioSystem.fadeOutDefault));
		messageBus.resume.add(new Action(audioSystem.fadeInDefault));
		systems.AddComponent<MatchSystem>().init(messageBus, gameEngine);
		systems.AddComponent<RunningSystem>().init(gameEngine);
		systems.AddComponent<FlameTrailSystem>().init(gameEngine);
		systems.AddComponent<RenderSystem>().init(gameEngine);
	}

	public override void start()
	{
		base.start();
		if (!started)
		{
			started = true;
			state.showInstruction();
			messageBus.startMatch.dispatch();
			messageBus.resume.dispatch();
		}
	}

	public virtual void pauseGame()
	{
		if (started)
		{
			messageBus.pause.dispatch();
		}
	}

	public virtual void resumeGame()
	{
		if (started)
		{
			messageBus.resume.dispatch();
		}
	}

	public override void handleBackButton()
	{
		endTutorial();
	}

	private void endTutorial()
	{
		if (ended)
		{
			return;
		}
		ended = true;
		showBackground();
		app.endTutorial();
	}

	public override void dispose()
	{
		if (entityGroup)
		{
			Destroy(entityGroup);
			entityGroup = null;
		}
		if (systems)
		{
			Destroy(systems);
			systems = null;
		}
		messageBus.removeAll();
		if (bgCreator != null)
		{
			bgCreator.onDisplayCreated.removeAll();
			bgCreator.dispose();
			bgCreator = null;
		}
		if (entityCreator != null)
		{
			entityCreator.disposeAll();
		}
		if (hitControl != null)
		{
			hitControl.detach();
		}
	}
}
