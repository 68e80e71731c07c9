/*
 * Moves a slider transform vertically inside the height of a BoxCollider, in proportion to
 * currentValue between minValue and maxValue. Setting currentValue repositions it, and in the
 * editor Update repeats this every frame, including in edit mode.
 */
using System;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class PositionSlider : MonoBehaviour {
	public float _currentValue;
	public float maxValue;	public float minValue;
	public BoxCollider slidingBounds;
	public Transform slider;
	float yOffset;
	
	// Update is called once per frame
	public virtual void Update () {
		if (Application.isEditor){
			float unitValue = slidingBounds.size.y/(maxValue - minValue);
			// Same offset as in Start, recomputed each frame so changes to the bounds in the
			// editor are picked up.
			yOffset = (-(slidingBounds.center.y / (slidingBounds.size.y / 2) / 2)+0.5f)*slidingBounds.size.y;
			float newY = unitValue * (Mathf.Clamp(currentValue, minValue, maxValue) - minValue);
			slider.localPosition = new Vector3(slider.localPosition.x, newY, slider.localPosition.z);
			slider.localPosition = new Vector3(slider.localPosition.x, (slider.localPosition.y-yOffset), slider.localPosition.z);
		}
	}
	
	public virtual void Start () {
		// This simplifies to size.y/2 - center.y, so subtracting it maps minValue to the bottom
		// edge of the bounds. With size 10 and center 0, yOffset is 5, minValue lands at -5 and
		// maxValue at 5.
		yOffset = (-(slidingBounds.center.y / (slidingBounds.size.y / 2) / 2)+0.5f)*slidingBounds.size.y;
	}
	
	public virtual float currentValue {
		get {
			return _currentValue;
		}
		set {
			// The raw value is stored unclamped; only the position is clamped. With min 0, max 100
			// and size 10 at center 0, a value of 50 gives newY 5, then 5 - 5 = 0.
			_currentValue = value;
			float unitValue = slidingBounds.size.y/(maxValue - minValue);
			float newY =  unitValue * (Mathf.Clamp(currentValue,minValue,maxValue) - minValue);
			slider.localPosition = new Vector3(slider.localPosition.x, newY, slider.localPosition.z);
			slider.localPosition = new Vector3(slider.localPosition.x, (slider.localPosition.y-yOffset), slider.localPosition.z);
			
		}
	}
}
