using UnityEngine;

/// <summary>
/// Screen metrics, set up by CameraScaleSettings before sprites load. The scene is laid out for a
/// target resolution; scale is how much larger the screen is, fitting the whole target on screen
/// (a 960x640 screen for a 480x320 target gives 2).
/// </summary>
public static class ScreenSize {

	public static float scale { get; private set; } = 1;

	/// <summary>
	/// The screen's size in target pixels, e.g. 1136x640 for a 568x320 target gives 568x320.
	/// </summary>
	public static float nativeWidth { get; private set; }
	public static float nativeHeight { get; private set; }

	/// <summary>
	/// Pixels per world unit of the camera.
	/// </summary>
	public static float ppm { get; set; }

	/// <summary>
	/// The screen's area in world units, centred on the camera; x and y are its left and bottom
	/// edges.
	/// </summary>
	public static Rect screenExtents { get; set; }

	public static float dpi {
		get { return Screen.dpi; }
	}

	public static void init(float targetWidth, float targetHeight) {
		scale = Mathf.Min(Screen.width / targetWidth, Screen.height / targetHeight);
		nativeWidth = Screen.width / scale;
		nativeHeight = Screen.height / scale;
	}
}
