/// <summary>
/// Display depths of the match's overlays. More negative means drawn further in front; the court
/// itself spans about -19 to 19 along its length, so the overlays sit in front of it and behind the
/// menu popups (MenuDisplayDepths, from -300).
/// </summary>
public static class GameDisplayDepths {

	/// <summary>
	/// The practice placement target lies flat on the court, behind everything standing on it.
	/// </summary>
	public static readonly double placementTarget = 19;

	public static readonly double scoreBoard = -30;

	/// <summary>
	/// The sound and forfeit buttons sit 0.5 and 1 in front of the pause button.
	/// </summary>
	public static readonly double pauseButton = -40;

	public static readonly double scoreCard = -50;
	public static readonly double finalScoreCard = scoreCard - 10;
	public static readonly double tutorialOverlay = -70;
}
