/// <summary>
/// Where players stand at the start of a point, in court units given for the far side (y positive);
/// the near side mirrors them. init gives each match fresh points, so a match that moves one (an
/// entity's Position may hold it) does not move it for the next.
/// </summary>
public static class GameConfig
{
	public static Point3d serveStand;
	public static Point3d receiveStand;
	public static Point3d ballMachineStand;

	static GameConfig()
	{
		init(null);
	}

	public static void init(MatchConfig matchConfig)
	{
		// The server stands just beside the centre mark, the receiver behind the baseline in line
		// with the service box, the ball machine behind the centre of the baseline.
		serveStand = new Point3d(0.8, 12.2, 0);
		receiveStand = new Point3d(3.2, 12.8, 0);
		ballMachineStand = new Point3d(0, 12.5, 0);
	}
}
