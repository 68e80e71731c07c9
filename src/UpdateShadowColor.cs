/*
 * At Start, sets the shadow colour and opacity of a HelveticaBoldWithShadowFontGenerator on the
 * same object, if one exists, from the chosen enum and ShadowOpacity, which defaults to 0.5.
 */
using System;
using UnityEngine;		

[Serializable]
public partial class UpdateShadowColor : MonoBehaviour
{
	[Serializable]
	enum ShadowColors : int {
		DARK_BLUE,
		BLACK
	}

	[SerializeField] private ShadowColors ShadowColor;
	public float ShadowOpacity;

	public UpdateShadowColor() {
		ShadowOpacity = 0.5f;
	}
		
	public virtual void Start() {
		var updateShadow = this;
		var mTK2DShadowController = GetComponent<HelveticaBoldWithShadowFontGenerator>();
		if (mTK2DShadowController != null)
		{
			mTK2DShadowController.updateShadowColour(STCommon.HexToRGB(updateShadow.GetHexCode()));
			mTK2DShadowController.updateShadowColourAlphaOnly(ShadowOpacity);
		}
	}
	
	/// <summary>
	/// Maps the enum to a six-digit hex string for STCommon.HexToRGB; any value outside the two
	/// members yields null.
	/// </summary>
	private string GetHexCode()
	{
		return ShadowColor switch
		{
			UpdateShadowColor.ShadowColors.DARK_BLUE => "160A6A",
			UpdateShadowColor.ShadowColors.BLACK => "000000",
			_ => null
		};
	}
}
