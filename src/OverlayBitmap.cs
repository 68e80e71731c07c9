using System;
using UnityEngine;

/// <summary>
/// A message over the court: a text and a picture (the sprite shown names it).
/// </summary>
[Serializable]
public class OverlayBitmap : MonoBehaviour
{
	public CCText overlayText;
	public tk2dSprite overlay;
}
