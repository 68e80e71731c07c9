/*
 * Sizes a tk2dCamera to the screen: it passes the camera's target resolution to ScreenSize,
 * applies ScreenSize.scale as the zoom, records pixels-per-meter and the screen extents, and picks
 * the 4x or 2x tk2d platform.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(tk2dCamera))]
[ExecuteInEditMode]
public class CameraScaleSettings : MonoBehaviour
{
	private tk2dCamera cam;

	public virtual void Awake()
	{
		cam = gameObject.GetComponent<tk2dCamera>();
	}

	public virtual void OnEnable()
	{
		ScreenSize.init(cam.TargetResolution.x, cam.TargetResolution.y);
		ScreenSize.ppm = cam.CameraSettings.orthographicPixelsPerMeter;
		cam.ZoomFactor = ScreenSize.scale;
		// Rebuilding the matrix before reading ScreenExtents makes the stored extents match the
		// zoom just set.
		cam.UpdateCameraMatrix();
		ScreenSize.screenExtents = cam.ScreenExtents;
		if (ScreenSize.scale >= 2)
		{
			tk2dSystem.CurrentPlatform = "4x";
		}
		else
		{
			tk2dSystem.CurrentPlatform = "2x";
		}
	}

	public virtual void LateUpdate()
	{
		// Only while editing outside play mode does the setup repeat every frame.
		if (Application.isEditor && !Application.isPlaying)
		{
			ScreenSize.init(cam.TargetResolution.x, cam.TargetResolution.y);
			ScreenSize.ppm = cam.CameraSettings.orthographicPixelsPerMeter;
			cam.ZoomFactor = ScreenSize.scale;
			if (ScreenSize.scale >= 2)
			{
				tk2dSystem.CurrentPlatform = "4x";
			}
			else
			{
				tk2dSystem.CurrentPlatform = "2x";
			}
		}
	}
}
