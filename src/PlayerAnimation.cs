using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A player's animation state: label is the animation asked for, currentLabel the one playing (after
/// waitLabel, if set), at animationFrame of totalFrames, animationTime seconds in; hitDispatched tells
/// whether this swing's hit has been sent. animations maps labels to BitmapFrames.
/// </summary>
[Serializable]
public class PlayerAnimation : MonoBehaviour
{
	public string waitLabel = string.Empty;
	public string label = string.Empty;
	public string currentLabel = string.Empty;
	public double animationTime;
	public int animationFrame;
	public int totalFrames;
	public bool hitDispatched;
	public IDictionary animations = new Hashtable();
	public BitmapFrames currentAnimation;
	public MovieClipContainer container;
}
