/*
 * Resumes a saved match. prepare reads RestoredMatchData from the current view data, configures
 * its match, builds the game with the saved start time and loads the court. Once the court is
 * loaded, the engine loads, the saved state is overlaid and the game restarts; only then is the
 * view marked prepared. At the end, the stored previous view is handed back to the app before the
 * normal post-game flow runs.
 */
using UnityEngine;
using System;
[System.Serializable]
public class RestartGameView : GameViewBase
{
	private RestoredMatchData restoredConfig;

	//-----------------------#Overrides-------------------------
	public override void prepare()
	{
		base.prepare();

		// ensure the view is not marked as prepared when we recieved the prepared signal in the super class
		prepared = false;

		// The cast requires this view to have been opened with RestoredMatchData as its view data.
		restoredConfig = (RestoredMatchData)app.getCurrentViewData();
		init(restoredConfig.match);
		initMatch();
	}

	private void init(MatchConfig matchConfig)
	{
		match = matchConfig;
		app.storeManager.matchConfigurator.configureMatch(match);
	}

	private void initMatch()
	{
		game = createTennisGame(match);
		// Uses the saved start time rather than a new one.
		game.setMatchStartTime(restoredConfig.matchStartTime);

		game.initialise(match);
		addListeners();

		game.loadCourt();
	}

	protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		game.loadEngine();
		// The overlay comes after loadEngine and before restart, so restart runs on the restored
		// state.
		app.storeManager.matchConfigurator.overlayRestoredState(game);
		startMatch();
		prepared = true;
	}

	public override void start()
	{
		base.start();
	}

	private void startMatch()
	{
		game.restart();
	}

	protected override void setPostGameView(bool won,bool forfeit,MatchConfig matchConfig){
		// Set before the base call, so the old view and its data are in place when the base
		// post-game handling runs.
		app.setOldView(restoredConfig.oldView, restoredConfig.additionalData);
		base.setPostGameView(won, forfeit, matchConfig);
	}

	public override void dispose()
	{
		base.dispose();
	}
}
