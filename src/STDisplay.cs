using System;
using UnityEngine;

/// <summary>
/// The display of an entity: the object shown for it. Hiding deactivates that object; noUpdate set
/// means the display is not moved to follow the entity's Position each frame.
/// </summary>
[Serializable]
public class STDisplay : MonoBehaviour
{
	public GameObject displayObject;
	public bool noUpdate;
	private bool _visible = true;

	public virtual bool visible {
		get { return _visible; }
		set {
			_visible = value;
			if (displayObject != null)
				displayObject.SetActive(value);
		}
	}

	/// <summary>
	/// Shows the display; a listener for signals such as startMatch.
	/// </summary>
	public virtual void setVisible() {
		visible = true;
	}
}
