using System;
using UnityEngine;

/// <summary>
/// Hangs a plain object (a practice component, a placement target list) on an entity.
/// </summary>
[Serializable]
public class UnityComponentWrapper : MonoBehaviour
{
	public object component;
}
