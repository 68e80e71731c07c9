using System;
using UnityEngine;

/// <summary>
/// Tints every sprite under this object with one colour. Each sprite keeps its own alpha, so fades
/// are not undone.
/// </summary>
[Serializable]
public class ColorComponent : MonoBehaviour
{
	private Color _color = Color.white;

	public virtual Color color {
		get { return _color; }
		set {
			_color = value;
			foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
				sprite.color = new Color(value.r, value.g, value.b, sprite.color.a);
		}
	}
}
