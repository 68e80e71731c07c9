using System;
using UnityEngine;

/// <summary>
/// Holds a reference to another entity (a player's opponent, the ball).
/// </summary>
[Serializable]
public class EntityWrapper : IEntityWrapper
{
	public virtual GameObject entity { get; set; }
}
