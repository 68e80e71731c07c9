using System;
using UnityEngine;

/// <summary>
/// The court picture: image shows data1 (first end) or data2 (after the players change ends).
/// </summary>
[Serializable]
public class CourtBackground : MonoBehaviour
{
	public Renderer image;
	public Texture2D data1;
	public Texture2D data2;
}
