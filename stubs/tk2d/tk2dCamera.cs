// Stand-in for 2D Toolkit's tk2dCamera (an orthographic camera sized in pixels) and tk2dCameraSettings.
// TargetResolution is the resolution the scene is laid out for (the screen's by default); the extents are
// the screen's area in world units at the current zoom, centred on the camera, worked out by
// UpdateCameraMatrix.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();

    public Vector2 TargetResolution { get; set; } = new Vector2(Screen.width, Screen.height);

    public float ZoomFactor { get; set; } = 1;

    public Rect ScreenExtents { get; private set; }

    public Camera ScreenCamera
    {
        get { return GetComponent<Camera>(); }
    }

    public void UpdateCameraMatrix()
    {
        float unitsPerPixel = 1 / (CameraSettings.orthographicPixelsPerMeter * ZoomFactor);
        float width = Screen.width * unitsPerPixel;
        float height = Screen.height * unitsPerPixel;
        ScreenExtents = new Rect(-width / 2, -height / 2, width, height);
    }
}

public class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter = 20;
}
