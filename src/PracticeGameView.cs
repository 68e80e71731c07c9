/*
 * Runs a practice match. prepare reads the MatchConfig passed as view data, has the match
 * configurator apply it, then creates and initialises the tennis game and starts loading the
 * court. When the court has loaded, courtLoaded shows a drill-specific tip overlay, loads the
 * engine and marks the view prepared. Once started, the tip stays for 1.5 s and then fades over
 * 1.5 s, after which it is destroyed and the match starts and resumes.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class PracticeGameView : GameViewBase
{
	PracticeExplanatoryGraphics tip;

	public override void prepare()
	{
		base.prepare();
		// Reset after base.prepare so the view stays unprepared until courtLoaded sets it once the
		// court and engine are loaded.
		prepared = false;

		// The current view data must be coercible to MatchConfig.
		MatchConfig matchConfig = (MatchConfig) RuntimeServices.Coerce(app.getCurrentViewData(), typeof(MatchConfig)); 
		this.init(matchConfig);
		// init must run first because initMatch reads the match field that init sets.
		this.initMatch();
	}

	private void init(MatchConfig match)
	{
		this.match = match;
		app.storeManager.matchConfigurator.configureMatch(match);
	}

	private void initMatch()
	{
		game = this.createTennisGame(match);
		game.initialise(match);
		// Listeners are added before loadCourt, so they are in place before court loading begins.
		addListeners();
		game.loadCourt();
	}

	protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		// The tip is created before the engine loads, so it is already in the scene when the view
		// reports prepared.
		this.createTip(bgCreator);

		game.loadEngine();

		prepared = true;
	}

	public override void start()
	{
		base.start();
		// Invoke finds the method by its string name, so renaming removeTip without updating this
		// string silently stops the tip from being removed.
		Invoke("removeTip", 1.5f);
	}


	private void removeTip()
	{
		if (tip.fadeTransition != null)
		{
			// The handler is attached with addOnce before the fade coroutine starts, so it runs a
			// single time when the fade completes.
			tip.fadeTransition.complete.addOnce(delegate
			{
				// Restores the game objects hidden while the tip was shown, before the tip object
				// is destroyed.
				game.setVisibleObjectsFortip(true);
				Destroy(tip.gameObject);
				startMatch();
			});

			StartCoroutine(tip.fadeTransition.transit(1, 0, 1.5f, false));	
		}
	}

	private void startMatch()
	{
		game.start();
		logStartMatch();
		// The message bus resume is dispatched after game.start.
		game.getMessageBus().resume.dispatch();
	}

	private void createTip(CourtBackgroundCreator bgCreator)
	{
		// Resources.Load needs the prefab under a Resources folder at this path.
		GameObject instance = (GameObject) Instantiate(Resources.Load("Entity/PracticeExplanatoryGraphics"));
		instance.name = "PracticeExplanatoryGraphics";
		tip = instance.GetComponent<PracticeExplanatoryGraphics>();
		
		// The timing, placement and service checks are separate ifs, not else-ifs, so for an id
		// that matches more than one mode, the last matching block's fadeTransition is the one
		// kept.
		if (GameModes.isTiming(match.id))
		{
			if (GameModes.isNovice(match.id) || GameModes.isNovice2(match.id))
			{
				tip.fadeTransition = tip.practiceTiming1.AddComponent<FadeTransition>();
				tip.practiceTiming1.SetActive(true);
			}
			else if (GameModes.isAdvance(match.id) || GameModes.isIntermediate(match.id))
			{
				tip.fadeTransition = tip.practiceTiming2.AddComponent<FadeTransition>();
				tip.practiceTiming2.SetActive(true);
			}
			else if (GameModes.isIntermediate2(match.id) || GameModes.isAdvanced2(match.id))
			{
				// Timing drills at the Intermediate2 and Advanced2 levels reuse the
				// practicePlacement1 graphic.
				tip.fadeTransition = tip.practicePlacement1.AddComponent<FadeTransition>();
				tip.practicePlacement1.SetActive(true);
			}
		}

		if (GameModes.isPlacement(match.id))
		{
			if (GameModes.isAdvance(match.id))
			{
				tip.fadeTransition = tip.practicePlacement3.AddComponent<FadeTransition>();
				tip.practicePlacement3.SetActive(true);
				// Each placement branch also shows one quadrant, mostly the far left one;
				// Intermediate2 shows the near half-left quadrant instead.
				tip.farLeftQuad.SetActive(true);
			}
			else if (GameModes.isAdvanced2(match.id))
			{
				tip.fadeTransition = tip.practicePlacement2.AddComponent<FadeTransition>();
				tip.practicePlacement2.SetActive(true);
				tip.farLeftQuad.SetActive(true);
			}
			else if (GameModes.isIntermediate(match.id))
			{
				tip.fadeTransition = tip.practicePlacement2.AddComponent<FadeTransition>();
				tip.practicePlacement2.SetActive(true);
				tip.farLeftQuad.SetActive(true);
			}
			else if (GameModes.isIntermediate2(match.id))
			{
				tip.fadeTransition = tip.practicePlacement5.AddComponent<FadeTransition>();
				tip.practicePlacement5.SetActive(true);
				tip.nearHalfLeftQuad.SetActive(true);
			}
			else if (GameModes.isNovice(match.id))
			{
				tip.fadeTransition = tip.practicePlacement1.AddComponent<FadeTransition>();
				tip.practicePlacement1.SetActive(true);
				tip.farLeftQuad.SetActive(true);
			}
			else if (GameModes.isNovice2(match.id))
			{
				tip.fadeTransition = tip.practicePlacement1.AddComponent<FadeTransition>();
				tip.practicePlacement1.SetActive(true);
				tip.farLeftQuad.SetActive(true);
			}
		}

		// Service tips mostly show the near left quadrant; Novice2 shows none, and Advanced2 shows
		// the court marking instead.
		if (GameModes.isService(match.id))
		{
			if (GameModes.isAdvance(match.id))
			{
				tip.fadeTransition = tip.practiceService3.AddComponent<FadeTransition>();
				tip.practiceService3.SetActive(true);
				tip.nearLeftQuad.SetActive(true);
			}
			else if (GameModes.isIntermediate(match.id))
			{
				tip.fadeTransition = tip.practiceService2.AddComponent<FadeTransition>();
				tip.practiceService2.SetActive(true);
				tip.nearLeftQuad.SetActive(true);
			}
			else if (GameModes.isNovice(match.id))
			{
				tip.fadeTransition = tip.practiceService1.AddComponent<FadeTransition>();
				tip.practiceService1.SetActive(true);
				tip.nearLeftQuad.SetActive(true);
			}
			else if (GameModes.isNovice2(match.id))
			{
				tip.fadeTransition = tip.practicePlacement1.AddComponent<FadeTransition>();
				tip.practicePlacement1.SetActive(true);
			}
			else if (GameModes.isIntermediate2(match.id))
			{
				tip.fadeTransition = tip.practicePlacement5.AddComponent<FadeTransition>();
				tip.practicePlacement5.SetActive(true);
				tip.nearLeftQuad.SetActive(true);
			}
			else if (GameModes.isAdvanced2(match.id))
			{
				tip.fadeTransition = tip.practicePlacement1.AddComponent<FadeTransition>();
				tip.practicePlacement1.SetActive(true);
				tip.courtMarking.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The empty override stops the base class from saving match results in practice.
	/// </summary>
	protected override void saveMatch() {}

	public override void handleBackButton()
	{
		game.handleBackButton();
	}
}
