using UnityEngine;

/// <summary>
/// Shots by swiping with the mouse: a swipe runs from the button going down to it coming up. Only a
/// swipe finished after ballIsHittable counts as a hit; swipeDirection is the drag in screen pixels,
/// up positive.
/// </summary>
[System.Serializable]
public class UserMouseControl : MonoBehaviour, UserControl {

    private bool attached=false;

    private bool pressed=false;
    private bool released=false;

    protected Vector2 swipeStart=new Vector2();
    protected Vector2 swipeEnd=new Vector2();

	/// <summary>
	/// Starts attached, so Update reads the mouse from the first frame.
	/// </summary>
	public UserMouseControl() {
        attach();
    }

    public object isAttached {
        [Boo.Lang.DuckTyped()]
        get {return attached;}
    }
    public void attach() {
        reset();
        attached=true;
    }
	public void Update() {
        if(!attached) { return; }
        if(pressBegan()) {
            pressed=true;
            released=false;
            swipeStart=swipeEnd=pointer();
        } else if(pressed) {
            swipeEnd=pointer();
            if(pressEnded()) {
                pressed=false;
                released=true;
            }
        }
	}
    public void detach() {  attached=false;  }
    public void reset() {
        pressed=false;
        released=false;
    }
    /// <summary>
    /// Drops a swipe finished earlier; one under way still counts when it ends.
    /// </summary>
    public void ballIsHittable() { released=false; }

    protected virtual bool pressBegan() { return Input.GetMouseButtonDown(0); }
    protected virtual bool pressEnded() { return Input.GetMouseButtonUp(0); }
    protected virtual Vector2 pointer() { return Input.mousePosition; }

    public bool tossBall() { return isHit(); }
    public bool isHit() { return released; }
    public bool wouldHit() { return pressed || released; }
    public bool wouldToss() { return wouldHit(); }
    public Vector2 swipeDirection() { return swipeEnd - swipeStart; }
}
