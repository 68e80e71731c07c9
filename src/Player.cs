using System;
using UnityEngine;

/// <summary>
/// A player on court: courtSide is 1 for the far (opponent's) side and -1 for the near (user's) side,
/// serviceSide 1 or -1 the half the next serve goes from; bounds is where the player may run and
/// bounceHitArea where a ball bouncing on the player's side lands.
/// </summary>
[Serializable]
public class Player : MonoBehaviour
{
	public EntityWrapper opponent = new EntityWrapper();
	public EntityWrapper ball = new EntityWrapper();
	public int courtSide;
	public int serviceSide = 1;
	public bool leftHanded;
	public Rect bounds;
	public Rect bounceHitArea;
}
