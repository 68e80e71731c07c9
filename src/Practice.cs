using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a practice drill against an opponent: the service drills and the level-2 timing drills.
/// It follows Tennis's life cycle (initialise, loadCourt, loadEngine, start, finish, exit) but builds
/// its entities with PracticeEntityCreator and ends when the drill's judge dispatches
/// practiceComplete, not on a match score.
/// </summary>
[Serializable]
public class Practice : TennisGame
{
	public Engine gameEngine;
	public MessageBus messageBus;
	public Messenger messenger;
	protected MatchConfig matchConfig;
	protected PracticeEntityCreator entityCreator;
	protected CourtBackgroundCreator bgCreator;
	protected GameObject entityGroup;
	protected GameObject systems;
	protected GameObject ball;
	protected GameObject player;
	protected GameObject opponent;
	protected GameObject match;
	protected GameObject practiceDisplay;
	protected GameObject pauseButton;
	protected GameObject pauseHeartBeat;
	protected GameObject scorecardEntity;
	protected bool playing;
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
		messageBus.exitMatch.add(exit);
		messageBus.forfeitMatch.add(forfeit);
		messageBus.practiceComplete.add(finishMatch);
		bgCreator = new CourtBackgroundCreator(matchConfig.venue);
	}

	/// <summary>
	/// courtLoaded carries null when the court failed to build, as in Tennis.
	/// </summary>
	public virtual void loadCourt()
	{
		bgCreator.onDisplayCreated.addOnce(delegate(bool courtCreated)
		{
			messenger.courtLoaded.dispatch(courtCreated ? bgCreator : null);
		});
		bgCreator.createDisplays();
	}

	public virtual void loadEngine()
	{
		entityGroup = new GameObject("entities");
		entityCreator = new PracticeEntityCreator(messageBus, messenger);
		createEntities();
		gameEngine.entityParent = entityGroup.transform;
		systems = new GameObject("systems");
		messageBus.replay.add(replay);
		setVisibleObjectsFortip(false);
	}

	protected virtual void createEntities()
	{
		ball = add(entityCreator.createBall(matchConfig.venue.surface, matchConfig));
		add(entityCreator.createNet(bgCreator));
		opponent = add(createOpponent());
		player = add(entityCreator.createPlayer(ball, -1, matchConfig.player, matchConfig.playerRacquet, matchConfig));
		opponent.GetComponent<Player>().opponent.entity = player;
		player.GetComponent<Player>().opponent.entity = opponent;
		match = add(entityCreator.createMatch(matchConfig, player, opponent, true, ball, bgCreator));
		add(entityCreator.createCourt(bgCreator, matchConfig));
		practiceDisplay = add(entityCreator.createPracticeDisplay(matchConfig));
		pauseHeartBeat = add(entityCreator.createPauseButtonHeartbeat());
		pauseButton = add(entityCreator.createPauseButton(null, null));
		scorecardEntity = add(entityCreator.createScorecard(matchConfig, pauseButton.GetComponent<STDisplay>(), pauseHeartBeat.GetComponent<PauseButtonHeartbeat>()));
		add(entityCreator.createCourtBlur(bgCreator));
		if (matchConfig.pracometer)
		{
			add(entityCreator.createPracometer(player));
		}
	}

	/// <summary>
	/// The far side: an opponent player here, the ball machine in BallMachineGame.
	/// </summary>
	protected virtual GameObject createOpponent()
	{
		return entityCreator.createPlayer(ball, 1, matchConfig.opponent, matchConfig.opponentRacquet, matchConfig);
	}

	protected GameObject add(GameObject entity)
	{
		entity.transform.parent = entityGroup.transform;
		return entity;
	}

	/// <summary>
	/// While the tip shows (false) the visible entities are hidden; true shows them again.
	/// </summary>
	public virtual void setVisibleObjectsFortip(bool visible)
	{
		if (!visible)
		{
			foreach (STDisplay display in gameEngine.getComponents<STDisplay>())
			{
				if (display.visible && !display.noUpdate)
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
	/// A drill is never restored, so a restart starts it again.
	/// </summary>
	public virtual void restart()
	{
		start();
	}

	public virtual void handleBackButton()
	{
		if (playing)
		{
			messageBus.backButton.dispatch();
			if (match.GetComponent<Pause>().paused)
			{
				Scorecard scorecard = scorecardEntity.GetComponent<Scorecard>();
				if (scorecard.forfeitDialogue && scorecard.forfeitDialogue.gameObject.active)
				{
					scorecard.forfeitCancelled = true;
				}
				else
				{
					scorecard.container.removeScorecard();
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
			messageBus.pause.dispatch();
		}
	}

	public virtual void resume()
	{
	}

	/// <summary>
	/// The drill is over: the score is stored before the finish system starts and before
	/// matchFinished goes out. A forfeited drill leaves at once.
	/// </summary>
	public virtual void finishMatch()
	{
		if (!playing)
		{
			return;
		}
		playing = false;
		matchConfig.postMatchScoreHandler.storeScore(matchConfig, player.GetComponent<ScoreConfig>(), opponent.GetComponent<ScoreConfig>(), player.GetComponent<Score>(), opponent.GetComponent<Score>(), timestamp.timeSpanElapsedSince((uint)matchStartTime));
		messenger.matchFinished.dispatch(matchConfig.finishComponent.won, matchConfig.finishComponent.forfeit);
		if (matchConfig.finishComponent.forfeit)
		{
			messageBus.exitMatch.dispatch();
			return;
		}
		match.AddComponent<FinishComponentWrapper>().finish = matchConfig.finishComponent;
		if (pauseButton)
		{
			pauseButton.GetComponent<STDisplay>().visible = false;
		}
		if (pauseHeartBeat)
		{
			pauseHeartBeat.SetActive(false);
		}
	}

	public virtual void exit()
	{
		messenger.exitMatch.dispatch(matchConfig.finishComponent.won, matchConfig.finishComponent.forfeit);
	}

	public virtual void forfeit()
	{
		matchConfig.finishComponent.forfeit = true;
		messenger.matchForfeit.dispatch();
		messageBus.practiceComplete.dispatch();
	}

	/// <summary>
	/// The drill starts again from its first ball with the full count of attempts.
	/// </summary>
	protected virtual void replay()
	{
		matchConfig.finishComponent.reset();
		UnityEngine.Object.Destroy(match.GetComponent<FinishComponentWrapper>());
		PracticeComponent practice = matchConfig.practiceComponent;
		practice.currentScore = 0;
		practice.remainingAttempts = practice.maxAttempts;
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
	}
}
