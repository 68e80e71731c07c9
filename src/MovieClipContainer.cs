using System;
using UnityEngine;

/// <summary>
/// Shows a player's animation: movieClip is on the stage that shows the current clip, displayObject2
/// the clip shown.
/// </summary>
[Serializable]
public class MovieClipContainer : MonoBehaviour
{
	public pumpkin.display.MovieClip movieClip;
	public pumpkin.display.MovieClip displayObject2;
}
