/// <summary>
/// Declares a match's lifecycle calls, from initialising with a MatchConfig through to disposal,
/// plus getters for its messaging objects, engine and start timestamp.
/// </summary>
public interface TennisGame
{
	void initialise(MatchConfig match);
	void pause();
	void resume();
	void restart();
	void prepareToHide();
	void start();
	void dispose();
	void handleBackButton();
	void loadCourt();
	void loadEngine();
	Messenger getMessenger();
	MessageBus getMessageBus();
	Engine getEngine();
	void setVisibleObjectsFortip(bool visible);
	int getMatchStartTime();
	void setMatchStartTime(int timeStamp);
}
