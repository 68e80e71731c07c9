using System;
using UnityEngine;

/// <summary>
/// The pivot of a character model, as a point of its bounds from (0,0) bottom-left to (1,1)
/// top-right; (0.5,0) is bottom-centred.
/// </summary>
[Serializable]
public class AnchorPoint : MonoBehaviour
{
	public Vector2 anchor = new Vector2(0.5f, 0.5f);
}
