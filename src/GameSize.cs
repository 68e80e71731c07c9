using UnityEngine;

/// <summary>
/// Court areas in court units (metres): x across the court, y along it, the net at y = 0 and the
/// user's side negative. The far side is the opponent's.
/// </summary>
public static class GameSize {

	/// <summary>
	/// Where a ball bouncing on the far side lands in: the doubles court half, 10.97 wide and 11.885
	/// from net to baseline.
	/// </summary>
	public static readonly Rect farBounceBounds = new Rect(-5.485f, 0, 10.97f, 11.885f);

	/// <summary>
	/// Where the far player can move: the court half plus 3.66 of run-off beside each sideline and
	/// 6.4 behind the baseline.
	/// </summary>
	public static readonly Rect farBounds = new Rect(-9.145f, 0, 18.29f, 18.285f);
}
