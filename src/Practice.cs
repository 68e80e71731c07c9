using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a practice drill against an opponent: the service drills and the level-2 timing drills.
/// It follows Tennis's life cycle (initialise, loadCourt, loadEngine, start, finish, exit, replay) but
/// builds its entities with PracticeEntityCreator, judges the drill with PracticeSystem and ends when
/// that dispatches practiceComplete, not on a match score. The practice display counts the score and
/// attempts, and the finish system is started with init(MessageBus).
/// </summary>
[Serializable]
public class Practice : TennisGame
{
	public Engine gameEngine;
	public MessageBus messageBus;
	public Messenger messenger;
	protected MatchConfig matchConfig;
	protected PracticeEntityCreator entityCreator;
	private CourtBackgroundCreator bgCreator;
	private GameObject entityGroup;
	protected GameObject systems;
	protected GameObject ball;
	private GameObject player;
	private GameObject opponent;
	private GameObject match;
	private GameObject pauseButton;
	private GameObject pauseHeartBeat;
	private GameObject scorecardEntity;
	private UserControl hitControl;
	private ScorecardSystem scorecard;
	private CourtBlurSystem courtBlurSystem;
	private bool playing;
	private int matchStartTime;
	// The displays hidden while the drill's tip covers the court, shown again after it.
	private readonly List<STDisplay> hiddenForTip = new List<STDisplay>();

	public Practice()
	{
		messenger = new Messenger();
		gameEngine = new Engine();
	}

	public virtual MessageBus getMessageBus()
	{
		return messageBus;
	}

	public virtual Messenger getMessenger()
	{
		return messenger;
	}

	public virtual Engine getEngine()
	{
		return gameEngine;
	}

	public virtual int getMatchStartTime()
	{
		return matchStartTime;
	}

	public virtual void setMatchStartTime(int timeStamp)
	{
		matchStartTime = timeStamp;
	}

	public virtual void initialise(MatchConfig matchConfig)
	{
		this.matchConfig = matchConfig;
		GameConfig.init(matchConfig);
		messageBus = new MessageBus();
		messageBus.exitMatch.add(new Action(exit));
		messageBus.forfeitMatch.add(new Action(forfeit));
		messageBus.practiceComplete.add(new Action(finishMatch));
		bgCreator = new CourtBackgroundCreator(matchConfig.venue);
	}

	/// <summary>
	/// courtLoaded carries null when the court failed to build, as in Tennis.
	/// </summary>
	public virtual void loadCourt()
	{
		bgCreator.onDisplayCreated.addOnce(new Action<bool>(delegate(bool courtCreated)
		{
			messenger.courtLoaded.dispatch(courtCreated ? bgCreator : null);
		}));
		bgCreator.createDisplays();
	}

	/// <summary>
	/// The entities are hidden until the drill's tip has gone (setVisibleObjectsFortip).
	/// </summary>
	public virtual void loadEngine()
	{
		entityGroup = new GameObject("entities");
		entityCreator = new PracticeEntityCreator(messageBus, messenger);
		createEntities();
		gameEngine.entityParent = entityGroup.transform;
		createSystems();
		messageBus.replay.add(new Action(replay));
		setVisibleObjectsFortip(false);
	}

	private void createEntities()
	{
		ball = add(entityCreator.createBall(matchConfig.venue.surface, matchConfig));
		add(entityCreator.createBounceIndicator());
		add(entityCreator.createBallFlame(ball, matchConfig));
		add(entityCreator.createNet(bgCreator));
		opponent = add(createOpponent());
		player = add(entityCreator.createPlayer(ball, -1, matchConfig.player, matchConfig.playerRacquet, matchConfig));
		opponent.GetComponent<Player>().opponent.entity = player;
		player.GetComponent<Player>().opponent.entity = opponent;
		if (matchConfig.player.userControlled)
		{
			HitUserSystem hitUserSystem = player.AddComponent<HitUserSystem>();
			hitControl = addUserControl(player);
			hitUserSystem.setControl(hitControl);
		}
		else
		{
			player.AddComponent<HitAiSystem>();
		}
		match = add(entityCreator.createMatch(matchConfig, player, opponent, true, ball, bgCreator));
		add(entityCreator.createCourt(bgCreator, matchConfig));
		add(entityCreator.createPracticeDisplay(matchConfig));
		if (matchConfig.placementTarget != null && matchConfig.placementTarget.targets.Length > 0)
		{
			add(entityCreator.createPlacementTarget(matchConfig));
		}
		pauseHeartBeat = add(entityCreator.createPauseButtonHeartbeat());
		pauseButton = add(entityCreator.createPauseButton(null, hitControl));
		scorecardEntity = add(entityCreator.createScorecard(matchConfig, pauseButton.GetComponent<STDisplay>(), pauseHeartBeat.GetComponent<PauseButtonHeartbeat>()));
		scorecard = scorecardEntity.AddComponent<ScorecardSystem>();
		scorecard.setMessageBus(messageBus);
		scorecard.setMessenger(messenger);
		scorecard.setControl(hitControl);
		GameObject courtBlur = add(entityCreator.createCourtBlur(bgCreator));
		courtBlurSystem = courtBlur.AddComponent<CourtBlurSystem>();
		courtBlurSystem.setMessageBus(messageBus);
		if (matchConfig.pracometer)
		{
			add(entityCreator.createPracometer(player));
		}
	}

	/// <summary>
	/// The far side: the opponent, played by the computer here, the ball machine in BallMachineGame.
	/// </summary>
	protected virtual GameObject createOpponent()
	{
		GameObject opponent = entityCreator.createPlayer(ball, 1, matchConfig.opponent, matchConfig.opponentRacquet, matchConfig);
		opponent.AddComponent<HitAiSystem>();
		return opponent;
	}

	private GameObject add(GameObject entity)
	{
		entity.transform.parent = entityGroup.transform;
		return entity;
	}

	/// <summary>
	/// The control of the configured method, as Tennis chooses it.
	/// </summary>
	private UserControl addUserControl(GameObject go)
	{
		if (matchConfig.userControlMethod == UserControlOptions.mouse || matchConfig.userControlMethod == UserControlOptions.trackpad)
		{
			return go.AddComponent<UserMouseControl>();
		}
		if (matchConfig.userControlMethod == UserControlOptions.keyboard)
		{
			return go.AddComponent<UserKeyboardControl>();
		}
		return go.AddComponent<UserTouchControl>();
	}

	/// <summary>
	/// Tennis's systems less the score keeping, which the judge (PracticeSystem) and the practice
	/// display do here.
	/// </summary>
	protected virtual void createSystems()
	{
		systems = new GameObject("systems");
		systems.AddComponent<HitSystem>().init("setRunTargetWaiting", string.Empty, messageBus, gameEngine);
		systems.AddComponent<BallPhysicsSystem>().init(messageBus, gameEngine);
		systems.AddComponent<StateTransitionSystem>().init(gameEngine);
		addPointRules();
		AudioSystem audioSystem = systems.AddComponent<AudioSystem>();
		audioSystem.init(gameEngine);
		audioSystem.SetInitialVolume(matchConfig.initialVolume);
		messageBus.pause.add(new Action(audioSystem.fadeOutDefault));
		messageBus.resume.add(new Action(audioSystem.fadeInDefault));
		messageBus.soundOff.add(new Action(audioSystem.mute));
		messageBus.soundOn.add(new Action(audioSystem.unMute));
		systems.AddComponent<MatchSystem>().init(messageBus, gameEngine);
		systems.AddComponent<RunningSystem>().init(gameEngine);
		systems.AddComponent<FlameTrailSystem>().init(gameEngine);
		systems.AddComponent<RenderSystem>().init(gameEngine);
		systems.AddComponent<PracticeSystem>().init(messageBus, gameEngine);
	}

	/// <summary>
	/// The rules of a point, for the opponent's and the user's serves and returns.
	/// </summary>
	protected virtual void addPointRules()
	{
		systems.AddComponent<UpdatePlaySystem>().init(messageBus, gameEngine);
	}

	/// <summary>
	/// While the tip shows (false) the entities on show are hidden; true shows them again.
	/// </summary>
	public virtual void setVisibleObjectsFortip(bool visible)
	{
		if (!visible)
		{
			foreach (STDisplay display in gameEngine.getComponents<STDisplay>())
			{
				if (display.visible)
				{
					display.visible = false;
					hiddenForTip.Add(display);
				}
			}
		}
		else
		{
			foreach (STDisplay display in hiddenForTip)
			{
				if (display) display.visible = true;
			}
			hiddenForTip.Clear();
		}
	}

	public virtual void start()
	{
		matchStartTime = (int)timestamp.now();
		playing = true;
		messageBus.startMatch.dispatch();
		messenger.matchStarted.dispatch();
	}

	/// <summary>
	/// Drills are not saved, so none is restored; a restart starts the drill paused, as Tennis does.
	/// </summary>
	public virtual void restart()
	{
		playing = true;
		scorecard.pauseInstantaneously();
		courtBlurSystem.blurInstantaneously();
		systems.GetComponent<AudioSystem>().muteInstantly();
		messageBus.restartMatch.dispatch();
		messageBus.pause.dispatch();
		messenger.matchStarted.dispatch();
	}

	/// <summary>
	/// As in Tennis: when paused the back button cancels an open forfeit dialogue or else closes the
	/// scorecard; otherwise it pauses.
	/// </summary>
	public virtual void handleBackButton()
	{
		if (playing)
		{
			messageBus.backButton.dispatch();
			if (match.GetComponent<Pause>().paused)
			{
				Scorecard card = scorecardEntity.GetComponent<Scorecard>();
				if (card.forfeitDialogue && card.forfeitDialogue.gameObject.active)
				{
					card.forfeitCancelled = true;
				}
				else
				{
					card.container.removeScorecard();
				}
			}
			else
			{
				pause();
			}
		}
	}

	public virtual void pause()
	{
		if (playing)
		{
			scorecard.pauseInstantaneously();
			courtBlurSystem.blurInstantaneously();
			messageBus.pause.dispatch();
		}
		if (systems)
		{
			systems.GetComponent<AudioSystem>().muteInstantly();
		}
	}

	public virtual void resume()
	{
		if (!playing && systems)
		{
			systems.GetComponent<AudioSystem>().fadeInDefault();
		}
	}

	/// <summary>
	/// The drill is over and no more points are played (matchComplete): as in Tennis the score is
	/// stored before the finish system starts and before matchFinished goes out, and a forfeited
	/// drill leaves at once.
	/// </summary>
	public virtual void finishMatch()
	{
		playing = false;
		messageBus.matchComplete.dispatch();
		matchConfig.postMatchScoreHandler.storeScore(matchConfig, player.GetComponent<ScoreConfig>(), opponent.GetComponent<ScoreConfig>(), player.GetComponent<Score>(), opponent.GetComponent<Score>(), timestamp.timeSpanElapsedSince((uint)matchStartTime));
		if (!matchConfig.finishComponent.forfeit)
		{
			match.AddComponent<FinishComponentWrapper>().finish = matchConfig.finishComponent;
			FinishBaseSystem finishSystem = systems.AddComponent(matchConfig.finishSystem) as FinishBaseSystem;
			finishSystem.init(messageBus);
		}
		messenger.matchFinished.dispatch(matchConfig.finishComponent.won, matchConfig.finishComponent.forfeit);
		if (matchConfig.finishComponent.forfeit)
		{
			messageBus.exitMatch.dispatch();
		}
		else
		{
			pauseButton.GetComponent<STDisplay>().visible = false;
			pauseHeartBeat.SetActive(false);
		}
	}

	public virtual void exit()
	{
		messenger.exitMatch.dispatch(matchConfig.finishComponent.won, matchConfig.finishComponent.forfeit);
	}

	/// <summary>
	/// As in Tennis, users who have bought nothing see an interstitial before the forfeit.
	/// </summary>
	public virtual void forfeit()
	{
		App app = App.Instance();
		if (!app.storeManager.purchaseStore.hasPurchasedAnything())
		{
			app.onInterstitialRequestCompleted.add(new Action(onInterstitialRequestCompleted));
			app.blockingRequestInterstitialForMatch(matchConfig);
		}
		else
		{
			forfeitMatch();
		}
	}

	private void onInterstitialRequestCompleted()
	{
		App.Instance().onInterstitialRequestCompleted.remove(new Action(onInterstitialRequestCompleted));
		forfeitMatch();
	}

	private void forfeitMatch()
	{
		matchConfig.finishComponent.forfeit = true;
		messenger.matchForfeit.dispatch();
		messageBus.practiceComplete.dispatch();
	}

	/// <summary>
	/// The drill starts again from its first ball with no score and every attempt: the finish
	/// system and its wrapper go, so the next finish adds fresh ones.
	/// </summary>
	private void replay()
	{
		matchConfig.finishComponent.reset();
		FinishBaseSystem finishSystem = systems.GetComponent<FinishBaseSystem>();
		finishSystem.dispose();
		UnityEngine.Object.Destroy(finishSystem);
		UnityEngine.Object.Destroy(match.GetComponent<FinishComponentWrapper>());
		PracticeComponent practice = matchConfig.practiceComponent;
		practice.resetScore();
		practice.remainingAttempts = practice.maxAttempts;
		pauseButton.GetComponent<STDisplay>().visible = true;
		pauseHeartBeat.SetActive(true);
		matchStartTime = (int)timestamp.now();
		playing = true;
		messenger.replay.dispatch();
		messageBus.unBlurCourt.dispatch();
		messageBus.startMatch.dispatch();
		messenger.matchStarted.dispatch();
		messageBus.resume.dispatch();
	}

	public virtual void prepareToHide()
	{
		if (systems)
		{
			systems.GetComponent<AudioSystem>().fadeOut(0.2f);
		}
		messageBus.pause.dispatch();
	}

	public virtual void dispose()
	{
		if (entityGroup)
		{
			UnityEngine.Object.Destroy(entityGroup);
			entityGroup = null;
		}
		messageBus.removeAll();
		messenger.removeAll();
		if (bgCreator != null)
		{
			bgCreator.onDisplayCreated.removeAll();
			bgCreator.dispose();
			bgCreator = null;
		}
		if (systems)
		{
			UnityEngine.Object.Destroy(systems);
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
