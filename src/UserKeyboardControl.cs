/*
 * Drives the UserControl interface from the arrow keys. While attached, Update latches at most one
 * flag per frame, on the frame a key is released, checking left, right, up and down in that order.
 * Flags stay set until reset or attach clears them, and every hit or toss query returns true once
 * any flag is set.
 */
using UnityEngine;

[System.Serializable]
public class UserKeyboardControl : MonoBehaviour, UserControl {

    private bool attached=false;

    private bool leftDown=false;
    private bool rightDown=false;
    private bool upDown=false;
    private bool downDown=false;

    private Vector2 swipePoint=new Vector2();

	public UserKeyboardControl() {
        attach();
    }

    public object isAttached {
        [Boo.Lang.DuckTyped()]
        get {return attached;}
    }
    public void attach() {
        leftDown = false;
        rightDown = false;
        upDown = false;
        downDown = false;

        attached=true;
    }
	public void Update() {
        if(attached) { keyDown(); }
	}
    public void detach() {  attached=false;  }
    public void reset() {
        leftDown = false;
        rightDown = false;
        upDown = false;
        downDown = false;
    }
    public void ballIsHittable() {}

    private void keyDown() {
        if(Input.GetKeyUp("left")) {
            leftDown=true;
        } else if(Input.GetKeyUp("right")) {
            rightDown=true;
        } else if(Input.GetKeyUp("up")) {
            upDown=true;
        } else if(Input.GetKeyUp("down")) {
            downDown=true;
        }
    }

    public bool tossBall() { return isHit(); }
    public bool isHit() { return(leftDown || rightDown || upDown || downDown); }
    public bool wouldHit() { return isHit(); }
    public bool wouldToss() { return isHit(); }
    /// <summary>
    /// Each flag adds 100 on its axis, so flags latched across frames combine. Left then up gives
    /// (-100, 100), while left and right give x 0 even though isHit is still true.
    /// </summary>
    public Vector2 swipeDirection() {
        swipePoint.x=0;
        if(leftDown) { swipePoint.x-=100; }
        if(rightDown) { swipePoint.x+=100; }            
        swipePoint.y=0;            
        if(upDown) { swipePoint.y+=100; }
        if(downDown) { swipePoint.y-=100; }
        return swipePoint;
    }
}
