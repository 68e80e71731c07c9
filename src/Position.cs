using System;
using UnityEngine;

/// <summary>
/// Where an entity is, in court units (see Point3d).
/// </summary>
[Serializable]
public class Position : MonoBehaviour
{
	public Point3d point = new Point3d(0, 0, 0);
}
