/*
 * Copies the full screen into one static RGB24 texture without mipmaps, reusing it across calls
 * and resizing it only when the screen size changes.
 */
using UnityEngine;

[System.Serializable]
public class ScreenCaptureService
{
	[System.NonSerialized]
	private static Texture2D texture2D;
		
	public static Texture2D Capture()
 	{
		return Capture(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
	}

	private static Texture2D Capture(Rect source, int destX, int destY)
	{
		int width = destX + Mathf.RoundToInt(source.width);
	    int height = destY + Mathf.RoundToInt(source.height);
	    
	   	if (texture2D == null) 
	   	{
			texture2D = new Texture2D(width, height, TextureFormat.RGB24, false);
		}
		else if (texture2D.width != width || texture2D.height != height) 
		{
			texture2D.Resize(width, height);
		}
		texture2D.ReadPixels(source, destX, destY, false);
		texture2D.Apply();
		// Every call returns the same texture object, so a later capture overwrites the pixels
		// held by earlier callers.
		return texture2D;
	}
}
