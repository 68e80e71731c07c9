using System;
using UnityEngine;

/// <summary>
/// The blurred court shown behind menus: overlay is the blurred picture of the current end, overlay2
/// the other end's; blurred tells whether the blur is shown.
/// </summary>
[Serializable]
public class CourtBlur : MonoBehaviour
{
	public Renderer overlay;
	public Renderer overlay2;
	public bool blurred;
}
