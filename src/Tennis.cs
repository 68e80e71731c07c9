/*
 * Sets up, runs and tears down one tennis match inside Unity. initialise stores the MatchConfig,
 * creates the internal MessageBus with its match-level handlers, and prepares a
 * CourtBackgroundCreator; loadCourt and loadEngine then build the court display, the entity
 * GameObjects and the system components, and both depend on that earlier setup. start, restart,
 * pause, resume, replay and the forfeit path drive play by dispatching on messageBus, while
 * messenger carries results to outside listeners. finishMatch, exit, partialCleanup and dispose
 * store the score, report the outcome and release the GameObjects, materials and textures, which
 * are all kept in fields.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

/// <summary>
/// Every entity and system GameObject of the match is kept in a field so later cleanup can find it,
/// and playing gates the pause, resume and back-button paths.
/// </summary>
[System.Serializable]
public class Tennis : TennisGame
{
	/// <summary>
	/// messenger and both signals exist from construction, so listeners can subscribe early;
	/// messageBus stays null until initialise runs createObjects.
	/// </summary>
	public Tennis()
	{
		_courtObjectCreated = new Signal1(typeof(CourtBackgroundCreator));
		_objectsCreated = new Signal0();
		messenger = new Messenger();
		app = App.Instance();
		gameEngine = new Engine();
	}
	
	public Engine gameEngine;
	public MessageBus messageBus;
	public Messenger messenger;
	private App app;
	private UserControl hitControl;
	private GameObject net;
	private GameObject court;
	private GameObject ball;
	private GameObject bounce;
	private GameObject flame;
	private GameObject player;
	private GameObject opponent;
	private GameObject match;
	private GameObject pracometer;
	private GameObject pauseButton;
	private GameObject pauseHeartBeat;
	private GameObject scoreboard;
	private GameObject scordCardEntity;
	private GameObject umpire;
	private GameObject systems;
	private CourtBackgroundCreator bgCreator;
	private MatchConfig matchConfig;
	private EntityCreator entityCreator;
	private GameObject entityGroup;
	private ScorecardSystem scorecard;
	private GameObject courtBlurGo;
	/// <summary>
	/// Set true by start, restart and replay and false only by finishMatch; pause, resume and
	/// handleBackButton branch on it.
	/// </summary>
	private bool playing;
	private CourtBlurSystem courtBlurSystem;
	internal readonly Signal1 _courtObjectCreated;
	internal readonly Signal0 _objectsCreated;
	/// <summary>
	/// Holds timestamp.now() cast to int; finishMatch casts it back to uint to measure the match
	/// length.
	/// </summary>
	private int matchStartTime;
	/// <summary>
	/// Written only by extractScores, and keeps its previous value when the score type matches no
	/// branch or the lookup throws.
	/// </summary>
	private bool won;
	
	public virtual Signal1 getCourtObjectCreated()
	{
		return _courtObjectCreated;
	}
	
	public virtual Signal0 getObjectsCreated()
	{
		return _objectsCreated;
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
	
	/// <summary>
	/// Must run before loadCourt and loadEngine, which use matchConfig, messageBus and bgCreator
	/// without null checks.
	/// </summary>
	public virtual void  initialise( MatchConfig matchConfig )
	{
		Tennis tennis = this;
		this.matchConfig = matchConfig;
		GameConfig.init(matchConfig);
		tennis.createObjects();
	}
	
	/// <summary>
	/// A new MessageBus is built on every call, so the handlers below are attached to that new bus.
	/// The background creator only gets the venue here; its displays are built later in loadCourt.
	/// </summary>
	private void  createObjects()
	{
		messageBus = new MessageBus();
		messageBus.exitMatch.add(exit);
		messageBus.forfeitMatch.add(forfeit);
		messageBus.matchComplete.add(finishMatch);
		messageBus.partialCleanup.add(partialCleanup);
		messageBus.switchControl.add(switchUserControl);
		bgCreator = new CourtBackgroundCreator(matchConfig.venue);
	}
	
	/// <summary>
	/// The one-shot handler is registered before createDisplays starts, and it passes either the
	/// creator or null, so listeners on courtLoaded can tell success from failure.
	/// </summary>
	public virtual void  loadCourt()
	{
		bgCreator.onDisplayCreated.addOnce(delegate(bool courtCreated)
				{
					if (courtCreated)
					{
						messenger.courtLoaded.dispatch(bgCreator);
					}
					else
					{
						messenger.courtLoaded.dispatch(null);
					}
				});
		bgCreator.createDisplays();
	}
	
	/// <summary>
	/// replay is subscribed here and not in createObjects, because it uses the systems object and
	/// the player entities, which exist only after the two calls above.
	/// </summary>
	public virtual void  loadEngine()
	{
		Tennis tennis = this;
		tennis.createEntities(matchConfig);
		tennis.createSystems();
		messageBus.replay.add(replay);
		tennis.initTestButtons();
	}
	
	public virtual void setVisibleObjectsFortip(bool visible)
	{
	}
	
	public virtual int getMatchStartTime()
	{
		return matchStartTime;
	}
	
	public virtual void  setMatchStartTime( int timeStamp )
	{
		matchStartTime = timeStamp;
	}
	
	/// <summary>
	/// Records the start time used later by finishMatch, then tells the internal systems first and
	/// outside listeners second.
	/// </summary>
	public virtual void start()
	{
		matchStartTime = (int) timestamp.now();
		playing = true;
		messageBus.startMatch.dispatch();
		messenger.matchStarted.dispatch();
	}
	
	/// <summary>
	/// Unlike start, matchStartTime is kept. The scorecard, blur and audio are snapped straight to
	/// their paused state, then restartMatch is dispatched followed by pause, so the restarted
	/// match comes back paused. systems is used without a check, so loadEngine must have run.
	/// </summary>
	public virtual void  restart()
	{
		playing = true;
		if (scorecard)
		{
			scorecard.pauseInstantaneously();
		}
		if (courtBlurSystem)
		{
			courtBlurSystem.blurInstantaneously();
		}
		var audioSystem = systems.GetComponent<AudioSystem>() as AudioSystem;
		if (audioSystem)
		{
			audioSystem.muteInstantly();
		}
		messageBus.restartMatch.dispatch();
		messageBus.pause.dispatch();
		messenger.matchStarted.dispatch();
	}
	
	/// <summary>
	/// The opponent gets court side 1 and the player -1, the same values resetPlayer uses. Both
	/// players are created before each one's opponent link is set. control stays null when the
	/// player is AI-driven, and that null goes to the pause button and scorecard. The pause button,
	/// heartbeat and match are created before the scorecard, which needs their components.
	/// Everything is parented under entityGroup, so destroying that group in dispose removes it
	/// all.
	/// </summary>
	private void  createEntities( MatchConfig matchConfig )
	{
		Tennis tennis = this;
		entityGroup = new GameObject("entities");
		entityCreator = new EntityCreator(messageBus, messenger);
		ball = entityCreator.createBall(matchConfig.venue.surface, matchConfig);
		bounce = entityCreator.createBounceIndicator();
		flame = entityCreator.createBallFlame(ball, matchConfig);
		net = entityCreator.createNet(bgCreator);
		opponent = entityCreator.createPlayer(ball, 1, matchConfig.opponent, matchConfig.opponentRacquet, matchConfig);
		player = entityCreator.createPlayer(ball, -1, matchConfig.player, matchConfig.playerRacquet, matchConfig);
		opponent.GetComponent<Player>().opponent.entity = player;
		player.GetComponent<Player>().opponent.entity = opponent;
		UserControl control = null;
		if (matchConfig.player.userControlled)
		{
			var hitUserSystem = player.AddComponent<HitUserSystem>();
			control = tennis.setUserControl(matchConfig.userControlMethod, player);
			hitUserSystem.setControl(control);
		}
		else
		{
			player.AddComponent<HitAiSystem>();
		}
		opponent.AddComponent<HitAiSystem>();
		match = entityCreator.createMatch(matchConfig, player, opponent, true, ball, bgCreator);
		court = entityCreator.createCourt(bgCreator, matchConfig);
		pauseHeartBeat = entityCreator.createPauseButtonHeartbeat();
		pauseButton = entityCreator.createPauseButton(null, control);
		scordCardEntity = entityCreator.createScorecard(matchConfig, pauseButton.GetComponent<STDisplay>(), pauseHeartBeat.GetComponent<PauseButtonHeartbeat>(), match.GetComponent<Participants>());
		scorecard = scordCardEntity.AddComponent<ScorecardSystem>();
		scorecard.setMessageBus(messageBus);
		scorecard.setMessenger(messenger);
		scorecard.setControl(control);
		scoreboard = entityCreator.createScoreboard(match, matchConfig);
		courtBlurGo = entityCreator.createCourtBlur(bgCreator);
		courtBlurSystem = courtBlurGo.AddComponent<CourtBlurSystem>();
		courtBlurSystem.setMessageBus(messageBus);
		// The pracometer exists only when the config asks for it, so that field can stay null for
		// the whole match.
		if (matchConfig.pracometer)
		{
			pracometer = entityCreator.createPracometer(player);
			pracometer.transform.parent = entityGroup.transform;
		}
		umpire = entityCreator.createUmpire(matchConfig);
		player.transform.parent = entityGroup.transform;
		ball.transform.parent = entityGroup.transform;
		flame.transform.parent = entityGroup.transform;
		bounce.transform.parent = entityGroup.transform;
		net.transform.parent = entityGroup.transform;
		opponent.transform.parent = entityGroup.transform;
		player.transform.parent = entityGroup.transform;
		court.transform.parent = entityGroup.transform;
		courtBlurGo.transform.parent = entityGroup.transform;
		scordCardEntity.transform.parent = entityGroup.transform;
		pauseButton.transform.parent = entityGroup.transform;
		match.transform.parent = entityGroup.transform;
		umpire.transform.parent = entityGroup.transform;
		pauseHeartBeat.transform.parent = entityGroup.transform;
		scoreboard.transform.parent = entityGroup.transform;
		// Lets the engine parent anything it creates under the same group.
		gameEngine.entityParent = entityGroup.transform;
	}
	
	/// <summary>
	/// Mouse and trackpad both add UserMouseControl, keyboard adds UserKeyboardControl, and any
	/// other value, unknown ones included, falls through to touch. The component is kept in
	/// hitControl so dispose can detach it.
	/// </summary>
	private UserControl setUserControl( int type, GameObject go )
	{
		var switchVar = type;
		if (switchVar == UserControlOptions.mouse)
		{
			hitControl = go.AddComponent<UserMouseControl>();
			
		}
		else if (switchVar == UserControlOptions.trackpad)
		{
			hitControl = go.AddComponent<UserMouseControl>();
			
		}
		else if (switchVar == UserControlOptions.keyboard)
		{
			hitControl = go.AddComponent<UserKeyboardControl>();
			
		}
		else
		{
			hitControl = go.AddComponent<UserTouchControl>();
			
		}

		return hitControl;
	}

	private void  switchUserControl( int type )
	{
	}
	
	/// <summary>
	/// All systems are components of a single "systems" GameObject, so removeAllSystems can destroy
	/// them together, while partialCleanup removes them one by one and leaves AudioSystem alone.
	/// The audio system is tied to the pause, resume, soundOff and soundOn signals here, so those
	/// signals need no other audio handling.
	/// </summary>
	private void  createSystems()
	{
		systems = new GameObject("systems");
		var scoreKeeper = systems.AddComponent<ScoreKeeperSystem>();
		scoreKeeper.init(messageBus, messenger, gameEngine);
		messageBus.replay.add(scoreKeeper.reset);
		systems.AddComponent<HitSystem>().init("setRunTargetWaiting", string.Empty, messageBus, gameEngine);
		systems.AddComponent<BallPhysicsSystem>().init(messageBus, gameEngine);
		systems.AddComponent<StateTransitionSystem>().init(gameEngine);
		systems.AddComponent<UpdatePlaySystem>().init(messageBus, gameEngine);
		AudioSystem audioSystem = systems.AddComponent<AudioSystem>();
		audioSystem.init(gameEngine);
		audioSystem.SetInitialVolume(matchConfig.initialVolume);
		messageBus.pause.add(audioSystem.fadeOutDefault);
		messageBus.resume.add(audioSystem.fadeInDefault);
		messageBus.soundOff.add(audioSystem.mute);
		messageBus.soundOn.add(audioSystem.unMute);
		systems.AddComponent<MatchSystem>().init(messageBus, gameEngine);
		systems.AddComponent<RunningSystem>().init(gameEngine);
		ScoreboardSystem scoreboardSystem = systems.AddComponent<ScoreboardSystem>();
		scoreboardSystem.init(messageBus, gameEngine);
		messageBus.replay.add(scoreboardSystem.reset);
		systems.AddComponent<FlameTrailSystem>().init(gameEngine);
		systems.AddComponent<OverlayTextSystem>().init(matchConfig.venue.french, gameEngine);
		systems.AddComponent<RenderSystem>().init(gameEngine);
	}
	
	/// <summary>
	/// Does nothing unless a match is playing, and dispatches backButton first. When paused, an
	/// open forfeit dialogue is cancelled; with no dialogue showing, the scorecard is removed. When
	/// not paused, the match is paused.
	/// </summary>
	public virtual void  handleBackButton()
	{
		if (playing)
		{
			messageBus.backButton.dispatch();
			Pause pause = match.GetComponent<Pause>();
			if (pause.paused)
			{
				Scorecard scorecard = scordCardEntity.GetComponent<Scorecard>();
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
				this.pause();
			}
		}
	}
	
	/// <summary>
	/// The scorecard, blur and pause signal are touched only while playing, but audio is muted in
	/// every case. The implicit bool checks on Unity objects also fail for components that were
	/// destroyed.
	/// </summary>
	public virtual void  pause()
	{
		if (playing)
		{
			if (scorecard)
			{
				scorecard.pauseInstantaneously();
			}
			if (courtBlurSystem)
			{
				courtBlurSystem.blurInstantaneously();
			}
			messageBus.pause.dispatch();
		}
		var audioSystem = systems.GetComponent<AudioSystem>() as AudioSystem;
		if (audioSystem)
		{
			audioSystem.muteInstantly();
		}
	}
	
	/// <summary>
	/// Acts only when playing is false, for example after finishMatch, and then fades audio back
	/// in. While playing it does nothing.
	/// </summary>
	public virtual void  resume()
	{
		if (!playing)
		{
			var audioSystem = systems.GetComponent<AudioSystem>() as AudioSystem;
			if (audioSystem)
			{
				audioSystem.fadeInDefault();
			}
		}
	}
	
	/// <summary>
	/// Handler for matchComplete. The score is stored with the time elapsed since matchStartTime,
	/// then the finish system starts and matchFinished reports won and forfeit. A forfeited
	/// training match exits at once; any other outcome hides the pause button and deactivates the
	/// heartbeat.
	/// </summary>
	public virtual void  finishMatch()
	{
		playing = false;
		matchConfig.postMatchScoreHandler.storeScore(matchConfig, player.GetComponent<ScoreConfig>(), opponent.GetComponent<ScoreConfig>(), player.GetComponent<Score>(), opponent.GetComponent<Score>(), timestamp.timeSpanElapsedSince((uint) matchStartTime));
		startFinishSystem(matchConfig);
		messenger.matchFinished.dispatch(matchConfig.finishComponent.won, matchConfig.finishComponent.forfeit);
		if (UnityRuntimeServices.GetTypeOf(matchConfig.finishComponent).Equals(typeof(FinishTraining)) && matchConfig.finishComponent.forfeit)
		{
			messageBus.exitMatch.dispatch();
		}
		else
		{
			if (pauseButton)
			{
				pauseButton.GetComponent<STDisplay>().visible = false;
			}
			if (pauseHeartBeat)
			{
				pauseHeartBeat.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Repeats finishMatch's check, so a forfeited training match gets no finish system. Otherwise
	/// the finish component is wrapped onto the match entity, and the configured system type is
	/// added to the systems object and initialised.
	/// </summary>
	public virtual void  startFinishSystem( MatchConfig matchConfig )
	{
		if (UnityRuntimeServices.GetTypeOf(matchConfig.finishComponent).Equals(typeof(FinishTraining)) && matchConfig.finishComponent.forfeit)
		{
			return;
		}
		match.AddComponent<FinishComponentWrapper>().finish = matchConfig.finishComponent;
		var finishBaseSystem = systems.AddComponent(matchConfig.finishSystem) as FinishBaseSystem;
		finishBaseSystem.init(app.storeManager, messageBus, messenger);
	}
	
	/// <summary>
	/// Compares sets only, so equal set counts return false.
	/// </summary>
	public virtual bool  hasPlayerWon()
	{
		var playersScore = player.GetComponent<Score>() as Score;
		var opponentsScore = opponent.GetComponent<Score>() as Score;
		return playersScore.sets > opponentsScore.sets;
	}
	
	/// <summary>
	/// Handler for exitMatch. won is refreshed first, so the dispatch carries the latest result
	/// when the entities still exist.
	/// </summary>
	public virtual void  exit()
	{
		Tennis tennis = this;
		tennis.extractScores();

		messenger.exitMatch.dispatch(won, matchConfig.finishComponent.forfeit);
	}
	
	/// <summary>
	/// Players who have bought nothing wait for an interstitial and forfeit in its completion
	/// callback; everyone else forfeits at once.
	/// </summary>
	public virtual void  forfeit()
	{
		Tennis tennis = this;
		if (!app.storeManager.purchaseStore.hasPurchasedAnything())
		{
			app.onInterstitialRequestCompleted.add(onInterstitialRequestCompleted);
			app.blockingRequestInterstitialForMatch(matchConfig);
		}
		else
		{
			tennis.forfeitMatch();
		}
	}
	
	/// <summary>
	/// Removes itself before forfeiting, so a later interstitial completion cannot forfeit the
	/// match a second time.
	/// </summary>
	private void  onInterstitialRequestCompleted()
	{
		Tennis tennis = this;
		app.onInterstitialRequestCompleted.remove(onInterstitialRequestCompleted);
		tennis.forfeitMatch();
	}
	
	/// <summary>
	/// The forfeit flag is set before matchComplete, so finishMatch sees it when it checks for a
	/// forfeited training match.
	/// </summary>
	private void  forfeitMatch()
	{
		matchConfig.finishComponent.forfeit = true;
		messenger.matchForfeit.dispatch();
		messageBus.matchComplete.dispatch();
	}
	
	/// <summary>
	/// For each score type, the player wins only with a strictly higher count, so a tie gives
	/// false. After partialCleanup sets player to null, GetComponent throws; the exception is
	/// caught and won keeps the value partialCleanup computed.
	/// </summary>
	private void  extractScores()
	{
		try
		{
			var winner = player.GetComponent<Score>();
			var loser = opponent.GetComponent<Score>();
			var switchVar0 = matchConfig.gameType.scoreType;
			if (switchVar0 == "sets")
			{
				won = winner.sets > loser.sets;
			}
			else if (switchVar0 == "games")
			{
				won = winner.totalGames > loser.totalGames;
			}
			else if (switchVar0 == "points")
			{
				won = winner.totalPoints > loser.totalPoints;
			}
		}
		catch (Exception)
		{
		}
	}
	
	/// <summary>
	/// Scores are read first because the entities are destroyed below. Destroy takes effect at the
	/// end of the frame, while DestroyImmediate removes materials and textures at once. The systems
	/// object, AudioSystem, entityGroup and courtBlurGo are left for dispose.
	/// </summary>
	private void  partialCleanup()
	{
		Tennis tennis = this;
		tennis.extractScores();

		UnityEngine.Object.Destroy(systems.GetComponent<ScoreKeeperSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<HitSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<BallPhysicsSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<StateTransitionSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<UpdatePlaySystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<MatchSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<RunningSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<ScoreboardSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<FlameTrailSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<OverlayTextSystem>());
		UnityEngine.Object.Destroy(systems.GetComponent<RenderSystem>());
		if (pracometer)
		{
			UnityEngine.Object.Destroy(pracometer);
			pracometer = null;
		}
		if (net)
		{
			UnityEngine.Object.Destroy(net);
			net = null;
		}
		if (ball)
		{
			UnityEngine.Object.Destroy(ball);
			ball = null;
		}
		if (bounce)
		{
			UnityEngine.Object.Destroy(bounce);
			bounce = null;
		}
		if (flame)
		{
			UnityEngine.Object.Destroy(flame);
			flame = null;
		}
		if (player)
		{
			UnityEngine.Object.Destroy(player);
			player = null;
		}
		if (opponent)
		{
			UnityEngine.Object.Destroy(opponent);
			opponent = null;
		}
		if (pauseButton)
		{
			UnityEngine.Object.Destroy(pauseButton);
			pauseButton = null;
		}
		if (scordCardEntity)
		{
			UnityEngine.Object.Destroy(scordCardEntity);
			scordCardEntity = null;
		}
		if (umpire)
		{
			UnityEngine.Object.Destroy(umpire);
			umpire = null;
		}
		if (pauseHeartBeat)
		{
			UnityEngine.Object.Destroy(pauseHeartBeat);
			pauseHeartBeat = null;
		}
		if (pracometer)
		{
			UnityEngine.Object.Destroy(pracometer);
			pracometer = null;
		}
		if (court)
		{
			// Index 0 expects at least one Renderer on the court or its children.
			UnityEngine.Object.DestroyImmediate(court.GetComponentsInChildren<UnityEngine.Renderer>()[0].material);
			var courtBackground = court.GetComponent<CourtBackground>();
			UnityEngine.Object.DestroyImmediate(courtBackground.image.material);
			courtBackground.data1 = null;
			courtBackground.data2 = null;
			UnityEngine.Object.Destroy(court);
			court = null;
		}
		if (bgCreator != null)
		{
			bgCreator.dispose();
			if (bgCreator.backgroundBitmap)
			{
				UnityEngine.Object.DestroyImmediate(bgCreator.backgroundBitmap.material);
				UnityEngine.Object.Destroy(bgCreator.backgroundBitmap);
				bgCreator.backgroundBitmap = null;
			}
			if (bgCreator.net)
			{
				UnityEngine.Object.Destroy(bgCreator.net);
				bgCreator.net = null;
			}
			// Textures of a custom venue are only unreferenced, not destroyed.
			if (bgCreator.end1Texture)
			{
				if (!bgCreator.venue.isCustom)
				{
					UnityEngine.Object.DestroyImmediate(bgCreator.end1Texture);
				}
				bgCreator.end1Texture = null;
			}
			if (bgCreator.end2Texture)
			{
				if (!bgCreator.venue.isCustom)
				{
					UnityEngine.Object.DestroyImmediate(bgCreator.end2Texture);
				}
				bgCreator.end2Texture = null;
			}
			// If blur1 is active, blur2 and its texture are destroyed; otherwise blur1 and its
			// texture are. overlay2 and its material go in both branches.
			var courtBlur = courtBlurGo.GetComponent<CourtBlur>();
			if (bgCreator.blur1.active)
			{
				UnityEngine.Object.DestroyImmediate(courtBlur.overlay2.material);
				UnityEngine.Object.DestroyImmediate(courtBlur.overlay2);
				courtBlur.overlay2 = null;
				UnityEngine.Object.Destroy(bgCreator.blur2);
				bgCreator.blur2 = null;
				UnityEngine.Object.DestroyImmediate(bgCreator.blur2Texture);
				bgCreator.blur2Texture = null;
			}
			else 
			{
				UnityEngine.Object.DestroyImmediate(courtBlur.overlay2.material);
            	UnityEngine.Object.DestroyImmediate(courtBlur.overlay2);
            	courtBlur.overlay2 = null;
            	UnityEngine.Object.Destroy(bgCreator.blur1);
            	bgCreator.blur1 = null;
            	UnityEngine.Object.DestroyImmediate(bgCreator.blur1Texture);
            	bgCreator.blur1Texture = null;
			}
		}
		if (match)
		{
			UnityEngine.Object.Destroy(match);
			match = null;
		}
		// With the references nulled above, both calls can reclaim the released objects and
		// assets.
		GC.Collect();
		UnityEngine.Resources.UnloadUnusedAssets();
		UnityEngine.Debug.Log("partialCleanup");
	}
	
	/// <summary>
	/// Fades audio over 0.2 and dispatches pause whether or not a match is playing. systems is
	/// checked for null but messageBus is not, so initialise must have run.
	/// </summary>
	public virtual void  prepareToHide()
	{
		if (systems != null){
		var audioSystem = systems.GetComponent<AudioSystem>() as AudioSystem;
			if (audioSystem)
			{
				audioSystem.fadeOut(0.2f);
			}
		}
		messageBus.pause.dispatch();
	}
	
	/// <summary>
	/// Destroying entityGroup takes every entity parented to it. Removing all listeners stops any
	/// further signals from reaching this instance, and bgCreator is nulled so a second call skips
	/// it.
	/// </summary>
	public virtual void  dispose()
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
		removeAllSystems();
		if (entityCreator != null)
		{
			entityCreator.disposeAll();
		}
		if (hitControl != null){
			hitControl.detach();
		}
		// The sound object is found by name and disposed only if it exists.
		GameObject sound = GameObject.Find("StickTennisSound");
		if (sound)
		{
			Sound.Instance().dispose();
			UnityEngine.Object.Destroy(sound);
		}
	}
	
	/// <summary>
	/// Expects a FinishBossTrainingSystem on systems, added earlier by startFinishSystem, and
	/// removes it together with the finish wrapper before the players are reset. It then restarts
	/// the clock and dispatches replay, unblur, start, started and resume in that order.
	/// </summary>
	private void  replay()
	{
		Tennis tennis = this;
		matchConfig.finishComponent.reset();
		FinishBossTrainingSystem system = systems.GetComponent<FinishBossTrainingSystem>();
		system.dispose();
		UnityEngine.Object.Destroy(match.GetComponent<FinishComponentWrapper>());
		UnityEngine.Object.Destroy(system);
		tennis.resetPlayer(opponent, 1);
		tennis.resetPlayer(player, -1);
		matchStartTime = (int) timestamp.now();
		playing = true;
		messenger.replay.dispatch();
		messageBus.unBlurCourt.dispatch();
		messageBus.startMatch.dispatch();
		messenger.matchStarted.dispatch();
		messageBus.resume.dispatch();
	}
	
	/// <summary>
	/// Adds a new Player component instead of reusing the old one. Side 1 goes to receiveStand with
	/// x negated, and any other side goes to serveStand with y negated; z is always 0. Example: a
	/// receiveStand of (3, 10) places the opponent at (-3, 10, 0).
	/// </summary>
	private void  resetPlayer( GameObject entity, int courtSide )
	{
		Player player = entity.AddComponent<Player>();
		player.courtSide = courtSide;
		player.serviceSide = 1;
		var pos = entity.GetComponent<Position>();
		if (courtSide == 1)
		{
			pos.point = new Point3d(-GameConfig.receiveStand.x, GameConfig.receiveStand.y, 0);
		}
		else
		{
			pos.point = new Point3d(GameConfig.serveStand.x, -GameConfig.serveStand.y, 0);
		}
	}
	
	public virtual void  removeAllSystems()
	{
		UnityEngine.Object.Destroy(systems);
	}
	
	/// <summary>
	/// Each button is hooked up only if it is found, then moved to z -100 and deactivated.
	/// </summary>
	private void  initTestButtons()
	{
		var go = (tk2dUIItem) STUtils.FindComponentIfObjectNotNull("winButton", typeof(tk2dUIItem));
		if (go)
		{
			go.OnClick += winMatch;
			int z0 = -100;
			var position = go.gameObject.transform.position;
			position.z = z0;
			go.gameObject.transform.position = position;
			go.gameObject.SetActive(false);
		}
		go = (tk2dUIItem) STUtils.FindComponentIfObjectNotNull("loseButton", typeof(tk2dUIItem));
		if (go)
		{
			go.OnClick += loseMatch;
			int z1 = -100;
			var position1 = go.gameObject.transform.position;
			position1.z = z1;
			go.gameObject.transform.position = position1;
			go.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Both click handlers are removed first, so a second click fires nothing. In "games" mode with
	/// gameLength 7, games is (int)3.5 = 3 and points is (int)14 = 14. Any type other than points
	/// or games uses fillScore. matchComplete then runs the normal finish path.
	/// </summary>
	private void  winMatch()
	{
		Tennis tennis = this;
		GameObject.Find("winButton").GetComponent<tk2dUIItem>().OnClick -= winMatch;
		GameObject.Find("loseButton").GetComponent<tk2dUIItem>().OnClick -= loseMatch;
		systems.GetComponent<ScoreKeeperSystem>().forceEndMatch();
		var playerScoreConfig = player.GetComponent<ScoreConfig>();
		var opponentScoreConfig = opponent.GetComponent<ScoreConfig>();
		var playerScore = player.GetComponent<Score>();
		var opponentScore = opponent.GetComponent<Score>();
		if (matchConfig.gameType.scoreType == "points")
		{
			playerScoreConfig.set1 = 1;
			opponentScoreConfig.set1 = 0;
			playerScore.sets = 1;
			opponentScore.sets = 0;
			playerScore.games = 0;
			opponentScore.games = 0;
			playerScore.points = matchConfig.gameType.gameLength;
			opponentScore.points = 0;
			playerScore.won = true;
			opponentScore.won = false;
		}
		else if (matchConfig.gameType.scoreType == "games")
		{
			playerScoreConfig.set1 = 1;
			opponentScoreConfig.set1 = 0;
			playerScore.sets = 1;
			opponentScore.sets = 0;
			playerScore.games = (int)(matchConfig.gameType.gameLength * 0.5F);
			opponentScore.games = 0;
			playerScore.points = (int)(matchConfig.gameType.gameLength * 0.5F * 4);
			opponentScore.points = 0;
			playerScore.won = true;
			opponentScore.won = false;
		}
		else
		{
			tennis.fillScore(playerScoreConfig, opponentScoreConfig, playerScore, opponentScore);
		}
		messageBus.matchComplete.dispatch();
	}
	
	/// <summary>
	/// Same as winMatch, but the opponent's components are passed as the winner's to fillScore.
	/// </summary>
	private void  loseMatch()
	{
		Tennis tennis = this;
		GameObject.Find("winButton").GetComponent<tk2dUIItem>().OnClick -= winMatch;
		GameObject.Find("loseButton").GetComponent<tk2dUIItem>().OnClick -= loseMatch;
		systems.GetComponent<ScoreKeeperSystem>().forceEndMatch();
		var playerScoreConfig = opponent.GetComponent<ScoreConfig>();
		var opponentScoreConfig = player.GetComponent<ScoreConfig>();
		var playerScore = opponent.GetComponent<Score>();
		var opponentScore = player.GetComponent<Score>();
		tennis.fillScore(playerScoreConfig, opponentScoreConfig, playerScore, opponentScore);
		messageBus.matchComplete.dispatch();
	}
	
	/// <summary>
	/// The checks are not exclusive, so later blocks overwrite earlier ones. With numberOfSets 3,
	/// the first two blocks run: set1 and set2 are 6-1, sets 2-0, games 12-5, points 4-2. With 0
	/// sets, only the won flags are set.
	/// </summary>
	private void  fillScore( ScoreConfig winnerConfig, ScoreConfig loserConfig, Score winnerScore, Score loserScore )
	{
		if (matchConfig.numberOfSets >= 1)
		{
			winnerConfig.set1 = 6;
			loserConfig.set1 = 1;
			winnerScore.sets = 1;
			loserScore.sets = 0;
			winnerScore.games = 6;
			loserScore.games = 1;
			winnerScore.points = 4;
			loserScore.points = 0;
		}
		if (matchConfig.numberOfSets >= 3)
		{
			winnerConfig.set2 = 6;
			loserConfig.set2 = 1;
			winnerScore.sets = 2;
			loserScore.sets = 0;
			winnerScore.games = 12;
			loserScore.games = 5;
			winnerScore.points = 4;
			loserScore.points = 2;
		}
		if (matchConfig.numberOfSets >= 5)
		{
			winnerConfig.set3 = 6;
			loserConfig.set3 = 1;
			winnerScore.sets = 3;
			loserScore.sets = 0;
			winnerScore.games = 18;
			loserScore.games = 3;
			winnerScore.points = 4;
			loserScore.points = 0;
		}
		winnerScore.won = true;
		loserScore.won = false;
	}
}
