/*
 * Runs a match view: prepare coerces the current view data to a MatchConfig, configures it, builds
 * the game and starts loading the court, and start runs the match and dispatches resume.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GameView : GameViewBase
{
    public GameView() {}

    public override void prepare()
	{
		var view = this;	    
		base.prepare();
		// Reset after base.prepare; courtLoaded sets it again once the engine is loaded.
		prepared = false;
        object viewData = app.getCurrentViewData();
        if (!(viewData is MatchConfig)) {
            viewData = Boo.Lang.Runtime.RuntimeServices.Coerce(viewData, typeof(MatchConfig));
        }
        var matchConfig = (MatchConfig)viewData;
		view.init(matchConfig);
		view.initMatch();
	}
	
	private void init(MatchConfig match)
	{
		this.match = match;

		app.storeManager.matchConfigurator.configureMatch(match);
	}
	
	private void initMatch()
	{
		game = createTennisGame(match);
		game.initialise(match);
		// Added before loadCourt so the court-loaded signal is handled.
		addListeners();
		game.loadCourt();
	}
		
    protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		game.loadEngine();
		prepared = true;
	}

	public override void start()
	{
		var view = this;	    
		base.start();
		view.startMatch();
	}
	
	private void startMatch()
	{
		game.start();
		
		logStartMatch();
		game.getMessageBus().resume.dispatch();
	}
	
	public override void handleBackButton()
	{
		game.handleBackButton();
	}

}
