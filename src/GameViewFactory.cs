/// <summary>
/// Picks PracticeGameView for timing, placement or service matches, else TennisScene.
/// </summary>
public static class GameViewFactory {
	
	public static string GameView(MatchConfig match) {
		return (GameModes.isTiming(match.id) || GameModes.isPlacement(match.id) || GameModes.isService(match.id)) ? "PracticeGameView" : "TennisScene";
	}
}
