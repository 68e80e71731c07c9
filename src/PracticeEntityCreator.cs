/*
 * Builds the entities for practice modes on top of EntityCreator: players, the match, the score
 * HUD, the scorecard, explanatory graphics, a ball machine and a placement target. Each method
 * instantiates or wraps a GameObject, configures it from the MatchConfig, and subscribes its
 * methods to MessageBus or Messenger signals, so later raises drive it. GameModes predicates on
 * the config id pick the server, the practice component type that handles bounces and hits, the
 * HUD rows and the graphics shown. The config's practiceComponent and placementTarget are shared
 * instances, held or subscribed by several of these entities.
 */
using System;
using UnityEngine;

[Serializable]
public class PracticeEntityCreator : EntityCreator
{
	/// <summary>
	/// Both buses go to the base, and these methods reach them through messageBus and messenger.
	/// </summary>
	public PracticeEntityCreator (MessageBus messageBus, Messenger messenger) : base (messageBus, messenger)
	{

	}
	
	/// <summary>
	/// The base builds the player; this method then relies on the player having a Hitting
	/// component, since GetComponent returns null otherwise and the next lines throw.
	/// </summary>
	public override GameObject createPlayer (GameObject ball, int courtSide, PlayerConfig config, Racquet racquet, MatchConfig matchConfig)
	{
		GameObject player = base.createPlayer (ball, courtSide, config, racquet, matchConfig);
		Hitting hitting = player.GetComponent<Hitting> ();

		// Every player created here has hitNet subscribed to forceHitNet and the forceHitNet flag
		// set, whatever the mode.
		messageBus.forceHitNet.add (hitting.hitNet);
		hitting.forceHitNet = true;
		
		//make opponent return to home position on each point, but only for timing and placement
		// (and not for first two placement practices. service is also excluded.)
		if (GameModes.isTiming (matchConfig.id) || (GameModes.isPlacement (matchConfig.id) && !GameModes.isNovice (matchConfig.id))) {
			messageBus.preparePoint.add (hitting.reset);
		}
		
		return player;
	}
	
	public override GameObject createMatch (MatchConfig config, GameObject player1, GameObject player2, bool isPlayer1Server, GameObject ball, CourtBackgroundCreator bgCreator)
	{
		// The caller's isPlayer1Server is discarded. Player 1 serves only in service modes that
		// are not level 2 and in level-2 timing, so a level-2 service id leaves it false.
		isPlayer1Server = false;
		if ((GameModes.isService (config.id) && !GameModes.isLevel2 (config.id)) || (GameModes.isTiming (config.id) && GameModes.isLevel2 (config.id))) {
			isPlayer1Server = true;
		}
		
		GameObject match = base.createMatch (config, player1, player2, isPlayer1Server, ball, bgCreator);
		match.AddComponent<UnityComponentWrapper> ().component = config.practiceComponent;

		// Each branch casts practiceComponent to the type its mode needs, so a component of
		// another type throws InvalidCastException here. Timing routes bounces and hits to
		// PracticeTiming and also adds an Audio component.
		if (GameModes.isTiming (config.id)) {
			messageBus.bounce.add (((PracticeTiming)config.practiceComponent).ballBounce);
			messageBus.hitBall.add (((PracticeTiming)config.practiceComponent).ballHit);
			match.AddComponent<Audio> ();
		}

		// Non-level-2 service routes lost serves and hits to PracticeService. The match also wraps
		// the same placementTarget that createPlacementTarget wraps.
		if (GameModes.isService (config.id) && !GameModes.isLevel2 (config.id)) {
			messageBus.serveLost.add (((PracticeService)config.practiceComponent).serveLost);
			messageBus.hitBall.add (((PracticeService)config.practiceComponent).ballHit);
			match.AddComponent<UnityComponentWrapper> ().component = config.placementTarget;
		}

		// Level-2 service is handled like placement, so its practiceComponent must be a
		// PracticePlacement rather than a PracticeService.
		if (GameModes.isPlacement (config.id) || (GameModes.isService (config.id) && GameModes.isLevel2 (config.id))) {
			messageBus.bounce.add (((PracticePlacement)config.practiceComponent).ballBounce);
			messageBus.hitBall.add (((PracticePlacement)config.practiceComponent).ballHit);
			match.AddComponent<UnityComponentWrapper> ().component = config.placementTarget;
		}


		return match;
	}
	
	/// <summary>
	/// Instantiates the practice HUD prefab, which must carry UnityComponentWrapper, STDisplay,
	/// Position and Pause. It then picks and places a score widget for the mode and subscribes it
	/// and the practice component to the score, attempt, replay and pause signals.
	/// </summary>
	public virtual GameObject createPracticeDisplay (MatchConfig config)
	{
		//load practice display prefab
		GameObject practiceDisplay = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Entity/PracticeDisplay"));
		practiceDisplay.name = "PracticeDisplay";
		
        PracticeComponent practiceComponent = config.practiceComponent;
		//assign relevant component wrapper and get handle to all components we'll need
		practiceDisplay.GetComponent<UnityComponentWrapper> ().component = config.practiceComponent;
		STDisplay display = practiceDisplay.GetComponent<STDisplay> ();
		Position position = practiceDisplay.GetComponent<Position> ();
		Pause pause = practiceDisplay.GetComponent<Pause> ();
        // Required scores above five are split over two rows, except in the four listed mode
        // pairs. For example, a requiredScore of 10 in novice placement gives rows 2, and the
        // widget below gets 10 / 2 = 5 per row. The division is integer, so 7 over two rows gives
        // 3.
        int rows = 1;
        if (practiceComponent.requiredScore > 5) {
			rows = 2;
			if ((GameModes.isService (config.id) && GameModes.isAdvanced2(config.id)) ||
			    (GameModes.isPlacement (config.id) && GameModes.isIntermediate (config.id)) ||
			    (GameModes.isPlacement (config.id) && GameModes.isAdvance(config.id)) ||
			   (GameModes.isPlacement (config.id) && GameModes.isAdvanced2 (config.id))) {
					rows = 1;
			}
		}
		GameObject score = null;
		Action show = null;
        Vector3 position2 = default(Vector3);
		// The level-2 timing variants show a stored best score. Every other mode uses the
		// row-based PracticeHudScore, built the same way in both else branches.
		if (GameModes.isTiming (config.id)) {
			if (GameModes.isNovice2 (config.id) || GameModes.isIntermediate2 (config.id) || GameModes.isAdvanced2 (config.id)) {
				BestResultPractice result = App.Instance ().storeManager.progressStore.retrievePractice (config.id);
				// The text falls back to "0" when nothing is stored or scoreToStr returns an empty
				// string. Otherwise it must be an integer string, or Convert.ToInt32 below throws
				// FormatException.
				string bestScore = "0";
				if (result != null) {
					bestScore = result.scoreToStr (result.playerScore);
					bestScore = (bestScore != string.Empty) ? bestScore : "0";
				}
				PracticeHudTimingScore hudScore = PracticeHudTimingScore.create (Convert.ToInt32 (bestScore),
				                                                                 0,//original non-started display is just 0 of 18
                                                                                 practiceComponent.maxAttempts, practiceComponent.requiredScore);
				hudScore.practice = practiceComponent;
				hudScore.practiceId = config.id;
				// In these variants messenger.replay runs showBest, and the shared show is added
				// to the same signal further down.
				messenger.replay.add (hudScore.showBest);
				show = hudScore.show;
				score = hudScore.gameObject;
				position2 = new Vector3 (ScreenSize.screenExtents.x + 6.8f, -ScreenSize.screenExtents.y - 1.8f, 0);
			} else {
				PracticeHudScore hudScore = PracticeHudScore.create (practiceComponent.requiredScore / rows, StringsStore.Get ("scoreTitlePractice" + config.gameLevel),
				                                                     rows, StringsStore.Get ("balls"), practiceComponent.maxAttempts);
				hudScore.practice = practiceComponent;
				show = hudScore.show;
				score = hudScore.gameObject;
				position2 = new Vector3 (ScreenSize.screenExtents.x, -ScreenSize.screenExtents.y, 0);
			}
		} else {
			PracticeHudScore hudScore = PracticeHudScore.create (practiceComponent.requiredScore / rows, StringsStore.Get ("scoreTitlePractice" + config.gameLevel),
			                                                     rows, StringsStore.Get ("balls"), practiceComponent.maxAttempts);
			hudScore.practice = practiceComponent;
			show = hudScore.show;
			score = hudScore.gameObject;
			position2 = new Vector3 (ScreenSize.screenExtents.x, -ScreenSize.screenExtents.y, 0);
		}

		// The widget is parented to the display object before its local position and unit scale
		// are set, so both are relative to that object.
		score.transform.parent = display.displayObject.transform;
		score.transform.localPosition = position2;
		score.transform.localScale = new Vector3 (1, 1, 1);
		
		//configure STDisplay
		display.noUpdate = true;
		display.visible = true;
		
		//position in front of camera
		position.point = new Point3d (0, GameDisplayDepths.scoreBoard, 0);
		
		//hook up signals
		messageBus.incrementPracticeScore.add (practiceComponent.incrementScore);
		messageBus.resetPracticeScore.add (practiceComponent.resetScore);
		messageBus.decrementPracticeAttempt.add (practiceComponent.decrementAttempt);
		// The score display shows the counts once the practice component has changed them, and again
		// once a replay has reset them.
		messageBus.incrementPracticeScore.add (show);
		messageBus.resetPracticeScore.add (show);
		messageBus.decrementPracticeAttempt.add (show);
		messenger.replay.add (show);
		messageBus.pause.add (pause.pause);
		messageBus.resume.add (pause.resume);
		
		return practiceDisplay;
	}
	
	/// <summary>
	/// Assembles the scorecard in code. A root object holds Scorecard, STDisplay, Position and
	/// MatchConfigComponent, plus a popup container whose contents are the PracticeIntroduction,
	/// the config's forfeit dialogue and three buttons.
	/// </summary>
	public override GameObject createScorecard (MatchConfig config, STDisplay pauseButtonDisplay, PauseButtonHeartbeat pauseButtonHeartbeat)
	{
		//create science card
		GameObject objSciCard = new GameObject ();
		objSciCard.name = "scorecard";
		
		Scorecard scorecard = objSciCard.AddComponent<Scorecard> ();
		
		PracticeIntroduction practiceIntroduction = PracticeIntroduction.create (config);
		
		GameObject objScoreCardContainer = (GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Components/Popup", typeof(GameObject)));
		objScoreCardContainer.name = "ScorecardContainer";
		objScoreCardContainer.transform.localScale = Vector3.one;
		objScoreCardContainer.transform.parent = objSciCard.transform;
		scorecard.container = objScoreCardContainer.AddComponent<ScorecardContainer> ();
		
		practiceIntroduction.gameObject.transform.parent = objScoreCardContainer.transform;
		// The forfeit dialogue comes from the config, so it must already be set there. Its yes and
		// no buttons are copied onto the scorecard, and the dialogue is moved under the container
		// at z -1.
		scorecard.forfeitDialogue = config.forfeitDialogue;
		scorecard.forfeitYes = scorecard.forfeitDialogue.yesButton;
		scorecard.forfeitNo = scorecard.forfeitDialogue.noButton;
		scorecard.continueBtn = practiceIntroduction.continueButton;
		scorecard.pauseButtonDisplay = pauseButtonDisplay;
		scorecard.pauseButtonHeartbeat = pauseButtonHeartbeat;
		
		scorecard.forfeitDialogue.gameObject.transform.parent = objScoreCardContainer.transform;
		scorecard.forfeitDialogue.transform.localPosition = new Vector3 (0, 0, -1);
		
		// The sound and forfeit buttons all sit at the negative x and y screen extents. Their z
		// values are offset from the pause-button depth, with sound-off half a unit apart from the
		// other two.
		scorecard.soundOnBtn = ((GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Components/SoundOnButton", typeof(GameObject)))).GetComponent<tk2dUIItem> ();
		scorecard.soundOnBtn.transform.parent = objScoreCardContainer.transform;
		scorecard.soundOnBtn.transform.localPosition = new Vector3 ((-ScreenSize.screenExtents.x), -ScreenSize.screenExtents.y, (float)(GameDisplayDepths.pauseButton - 1));
		
		scorecard.soundOffBtn = ((GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Components/SoundOffButton", typeof(GameObject)))).GetComponent<tk2dUIItem> ();
		scorecard.soundOffBtn.transform.parent = objScoreCardContainer.transform;
		scorecard.soundOffBtn.transform.localPosition = new Vector3 ((-ScreenSize.screenExtents.x), -ScreenSize.screenExtents.y, (float)(GameDisplayDepths.pauseButton - 0.5f));
		
		scorecard.forfeitBtn = ((GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Components/ForfeitButton", typeof(GameObject)))).GetComponent<tk2dUIItem> ();
		scorecard.forfeitBtn.transform.parent = objScoreCardContainer.transform;
		scorecard.forfeitBtn.transform.localPosition = new Vector3 ((-ScreenSize.screenExtents.x), (-ScreenSize.screenExtents.y), (float)(GameDisplayDepths.pauseButton - 1));
		
		// AlphaChannel is added to the introduction only when absent and is reused otherwise. The
		// three buttons are chained onto it with add.
		scorecard.container.card = (AlphaChannel)STUtils.AddComponentIfNotAdded (practiceIntroduction.gameObject, typeof(AlphaChannel));
		scorecard.container.card.add (scorecard.soundOnBtn.gameObject).add (scorecard.soundOffBtn.gameObject).add (scorecard.forfeitBtn.gameObject);
		scorecard.container.alpha = 0;//initially invisible
		// Exactly one sound button is active: a volume of 0 activates soundOff, and any positive
		// volume activates soundOn.
		scorecard.soundOnBtn.gameObject.SetActive (config.initialVolume > 0);
		scorecard.soundOffBtn.gameObject.SetActive (!(config.initialVolume > 0));

		STDisplay display = objSciCard.AddComponent<STDisplay> ();
		display.displayObject = objScoreCardContainer;
		display.noUpdate = true;
		display.visible = false;
		
		Position position = objSciCard.AddComponent<Position> ();
		position.point = new Point3d (0, GameDisplayDepths.scoreCard, 0);
		
		//store match config for later examination
		objSciCard.AddComponent<MatchConfigComponent> ().matchConfig = config;
		
		// Replay on the bus resets the scorecard, while showScorecard and togglePause drive it
		// during play.
		messageBus.showScorecard.add (scorecard.showScorecard);
		messageBus.togglePause.add (scorecard.togglePause);
		messageBus.replay.add (scorecard.reset);
		
		return objSciCard;
	}
	
	/// <summary>
	/// Switches on parts of the explanatory graphics prefab by mode, and anything not activated
	/// keeps the prefab's saved state. Timing always shows graphic 1, and graphic 2 for all but
	/// novice. For placement and service, the first match among advance, intermediate and novice
	/// picks one numbered graphic plus a quad: far-left for placement, near-left for service.
	/// </summary>
	public virtual GameObject createExplanatoryGraphics (MatchConfig match)
	{
		GameObject explanatoryGraphicsObj = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Entity/PracticeExplanatoryGraphics"));
		explanatoryGraphicsObj.name = "PracticeExplanatoryGraphics";
		
		PracticeExplanatoryGraphics graphics = explanatoryGraphicsObj.GetComponent<PracticeExplanatoryGraphics> ();
		
		//only display the graphics for certain levels
		if (GameModes.isTiming (match.id)) {
			graphics.practiceTiming1.SetActive (true);
			if (!GameModes.isNovice (match.id)) {
				graphics.practiceTiming2.SetActive (true);
			}
		}
		
		if (GameModes.isPlacement (match.id)) {
			if (GameModes.isAdvance (match.id)) {
				graphics.practicePlacement3.SetActive (true);
				graphics.farLeftQuad.SetActive (true);
			} else if (GameModes.isIntermediate (match.id)) {
				graphics.practicePlacement2.SetActive (true);
				graphics.farLeftQuad.SetActive (true);
			} else if (GameModes.isNovice (match.id)) {
				graphics.practicePlacement1.SetActive (true);
				graphics.farLeftQuad.SetActive (true);
			}
		}
		
		if (GameModes.isService (match.id)) {
			if (GameModes.isAdvance (match.id)) {
				graphics.practiceService3.SetActive (true);
				graphics.nearLeftQuad.SetActive (true);
			} else if (GameModes.isIntermediate (match.id)) {
				graphics.practiceService2.SetActive (true);
				graphics.nearLeftQuad.SetActive (true);
			} else if (GameModes.isNovice (match.id)) {
				graphics.practiceService1.SetActive (true);
				graphics.nearLeftQuad.SetActive (true);
			}
		}
		
		return explanatoryGraphicsObj;
	}
	
	/// <summary>
	/// Builds the ball machine as the opponent. The prefab must carry BallMachine, Position,
	/// PlayerConfigComponent, Reaction, Player, STDisplay and Pause, and a ReactionSystem is added
	/// in code.
	/// </summary>
	public virtual GameObject createBallMachine (GameObject ball, MatchConfig matchConfig)
	{
		//load ball machine prefab
		GameObject ballMachine = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Entity/BallMachine"));
		ballMachine.name = "ballMachine";
		
		//assign relevant component wrapper and get handle to all components we'll need
		ballMachine.GetComponent<BallMachine> ().config = matchConfig.ballMachine;
		ballMachine.GetComponent<Position> ().point = GameConfig.ballMachineStand;
		ballMachine.GetComponent<PlayerConfigComponent> ().playerConfig = matchConfig.opponent;
		// The reaction countdown starts from the opponent's reactionTime and is tied to the
		// hitBall event name.
		ballMachine.GetComponent<Reaction> ().timeRemaining = matchConfig.opponent.reactionTime;
		ballMachine.GetComponent<Reaction> ().eventName = "hitBall";
		
		ballMachine.AddComponent<ReactionSystem> ();
		
		//configure player
		Player player = ballMachine.GetComponent<Player> ();
		player.leftHanded = matchConfig.opponent.leftHanded;
		// Court side and service side are fixed at 1, and both bound sets use the far values.
		player.courtSide = 1;
		player.serviceSide = 1;
		player.bounds = GameSize.farBounds;
		player.bounceHitArea = GameSize.farBounceBounds;
		player.ball.entity = ball;
		
		STDisplay display = ballMachine.GetComponent<STDisplay> ();
		// noUpdate is false here, while the HUD, scorecard and placement target set it true.
		display.visible = true;
		display.noUpdate = false;
		
		Pause pause = ballMachine.GetComponent<Pause> ();
		messageBus.pause.add (pause.pause);
		messageBus.resume.add (pause.resume);
		messageBus.replay.add (ballMachine.GetComponent<BallMachine> ().reset);
		return ballMachine;
	}
	
	public virtual GameObject createPlacementTarget (MatchConfig matchConfig)
	{
		GameObject placementTarget = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Entity/PlacementTarget"));
		placementTarget.name = "placementTarget";
		placementTarget.AddComponent<UnityComponentWrapper> ().component = matchConfig.practiceComponent;
		// Two wrappers go on this object: one for the practice component, and one for the same
		// placementTarget instance the match wraps in service and placement modes.
		placementTarget.AddComponent<UnityComponentWrapper> ().component = matchConfig.placementTarget;
		
		STDisplay target = placementTarget.GetComponent<STDisplay> ();
		// Stays hidden until startMatch calls setVisible.
		target.visible = false;
		target.noUpdate = true;

		// Only y is set, to the placement-target depth; x and z keep the prefab's values.
		placementTarget.GetComponent<Position> ().point.y = GameDisplayDepths.placementTarget;
		
		PlacementTargetDisplay targetDisplay = placementTarget.GetComponent<PlacementTargetDisplay> ();
		
		//hook up event listeners
		messageBus.startMatch.add (target.setVisible);
		// Replay resets both the target's display and the shared placementTarget object.
		messageBus.replay.add (targetDisplay.reset);
		messageBus.replay.add (matchConfig.placementTarget.reset);

		return placementTarget;
	}
}
