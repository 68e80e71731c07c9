using UnityEngine;

/// <summary>
/// Shots by swiping a finger on the screen, read like the mouse: a swipe runs from the first finger
/// touching to it lifting.
/// </summary>
[System.Serializable]
public class UserTouchControl : UserMouseControl {

    protected override bool pressBegan() { return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began; }

    protected override bool pressEnded() {
        return Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled;
    }

    protected override Vector2 pointer() { return Input.touchCount > 0 ? Input.GetTouch(0).position : swipeEnd; }
}
