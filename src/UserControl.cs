/*
 * Declares an attachable input control that reports hit and toss checks and a Vector2 swipe
 * direction.
 */
using UnityEngine;

public interface UserControl
{
	void attach();
	void detach();
    void reset();
    void ballIsHittable();
	bool isHit();
	bool tossBall();
	bool wouldHit();
	bool wouldToss();
	Vector2 swipeDirection();
	object isAttached{get;}
}
