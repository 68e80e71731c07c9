using System;
using UnityEngine;

/// <summary>
/// The drop shadow of a bold text label: its colour and opacity.
/// </summary>
[Serializable]
public class HelveticaBoldWithShadowFontGenerator : MonoBehaviour
{
	private Color shadowColour = Color.black;

	public virtual void updateShadowColour(Color colour) {
		shadowColour = colour;
	}

	/// <summary>
	/// Changes only the opacity, keeping the shadow's colour.
	/// </summary>
	public virtual void updateShadowColourAlphaOnly(float alpha) {
		shadowColour.a = alpha;
	}
}
