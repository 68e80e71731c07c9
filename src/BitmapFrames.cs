using System;

/// <summary>
/// One animation of a player: the movie clip that plays its frames.
/// </summary>
[Serializable]
public class BitmapFrames
{
	public virtual pumpkin.display.MovieClip movieClip { get; } = new pumpkin.display.MovieClip();
}
