/*
 * Keeps a material's texture offset in step with a tk2d scroll area, so a background texture moves
 * along with the scrolled content.
 */
using System;
using UnityEngine;

/// <summary>
/// Used that this object scrolls with the scroller
/// </summary>
[System.Serializable]
public class RepeatingScrollingBackground : MonoBehaviour
{
	public tk2dUIScrollableArea scroller;
	
	public RepeatingScrollingBackground ()
	{
	}
	
	
	public void Awake()
	{
		scroller.OnScroll += onScroll;
	}
	
	private void onScroll(tk2dUIScrollableArea scroller)
	{
						
		if(scroller.isXAxis)
			scroll(-scroller.contentContainer.transform.localPosition.x , 0);
		else
			scroll(0, scroller.contentContainer.transform.localPosition.y);


	}
	
	void scroll(float xUnits, float yUnits)
	{
		// The content offset is divided by the screen size in world units; for example, a content
		// x of -10 on a screen 20 units wide gives an offset of 0.5.
		float x = (float)(xUnits / (ScreenSize.nativeWidth / ScreenSize.ppm));
		float y = (float)(yUnits / (ScreenSize.nativeHeight / ScreenSize.ppm));
		this.gameObject.renderer.sharedMaterial.mainTextureOffset = new Vector2(x, y);
	}
}
