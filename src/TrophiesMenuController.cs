/// <summary>
/// Passes each lifecycle call to ViewContainer unchanged; its only own behaviour is popping the
/// view on back.
/// </summary>
[System.Serializable]
public class TrophiesMenuController : ViewContainer  {
	private Server stickTennisScript;

	public override void prepare() {
		base.prepare();
	}
	
	public override void start() {
		base.start();
	}
	
	public override void stop() {
		base.stop();
	}
	
	public void fetchFriendList() {
	
	}
	
	public override void dispose() {
		base.dispose();
	}

	public override void handleBackButton() {
		app.popView();
	}
}
