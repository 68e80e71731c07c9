/*
 * Shows the introduction to a daily match challenge, read with its match config from the current
 * view data, and when the enter button is pressed replaces itself with the PreMatch view for that
 * match.
 */
using Hash = Boo.Lang.Hash;

[System.Serializable]
public class DailyIntroductionView : ViewContainer {
	
	private DailyMatchChallenge dailyChallenge;
	private MatchConfig matchConfig;
	private DailyIntroduction dailyIntroduction;	

	public DailyIntroductionView(){
		
	}

	public override void prepare(){
		base.prepare();
		// The view data must be a Hashtable with "dailyChallenge" and "matchConfig" entries; the
		// challenge also supplies the background colour.
		System.Collections.Hashtable args = app.getCurrentViewData() as System.Collections.Hashtable;
		dailyChallenge = args["dailyChallenge"] as DailyMatchChallenge;
		matchConfig = args["matchConfig"] as MatchConfig;
		dailyIntroduction = DailyIntroduction.create(dailyChallenge, matchConfig);
		dailyIntroduction.enter.add(enterButtonPressed);
		setBackgroundColour(dailyChallenge.backgroundColour);
	}
	
	public override void start()
	{
		base.start();
		dailyIntroduction.start();
	}
	
	private void enterButtonPressed()
	{
        app.replaceView("PreMatch", new Hash {{ "matchConfig", matchConfig }, { "bgColour", dailyChallenge.backgroundColour }});
	}

	public override void stop()
	{
		dailyIntroduction.stop();
		base.stop();
	}
	
	public override void dispose()
	{
		dailyIntroduction.dispose();
		base.dispose();
	}

	public override void handleBackButton(){
		app.popView();
	}
}
