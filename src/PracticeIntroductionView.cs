/*
 * Hosts the practice introduction panel. It finds the panel in the scene, passes it the
 * MatchConfig taken from view data, and listens for its continue signal. On continue, a boss id
 * replaces this view with PreMatch, given the config and a blue background. Any other id replaces
 * it with the game view that GameViewFactory chooses for the config.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class PracticeIntroductionView : ViewContainer
{
	private PracticeIntroduction introPanel;
	
	private MatchConfig matchConfig;

	public override void prepare()
	{
		base.prepare();
		introPanel = GameObject.Find("PracticeIntroduction").GetComponent<PracticeIntroduction>();

		matchConfig = (MatchConfig) RuntimeServices.Coerce(app.getCurrentViewData(), typeof(MatchConfig));

		// init fills the panel before the continue listener is attached.
		introPanel.init(matchConfig);

		introPanel.continued.add(continueClicked);
		
		this.setBackgroundColour(ColourConfig.blue);
	}

	//called from continued event
	private void continueClicked()
	{
		showPreMatch();
	}

	public void showPreMatch()
	{
		if(GameModes.isBoss(matchConfig.id))
		{
			app.replaceView("PreMatch", new Hash() {{"matchConfig", matchConfig}, {"bgColour", ColourConfig.blue}} );
		}
		else
		{
			app.replaceView(GameViewFactory.GameView(matchConfig), matchConfig);
		}
	}

	public override void handleBackButton()
	{
		app.popView();
	}

}
