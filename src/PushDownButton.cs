using System;
using UnityEngine;

/// <summary>
/// Gives a tk2dUIItem a pressed look: while it is held down, the sprite under it shows downSprite,
/// and on release the sprite it had comes back. An empty downSprite, or a disabled component, keeps
/// the sprite unchanged.
/// </summary>
[Serializable]
public class PushDownButton : MonoBehaviour
{
	public string downSprite = string.Empty;
	private tk2dUIItem item;
	private tk2dBaseSprite sprite;
	private string upSprite;

	public virtual void Start() {
		item = GetComponent<tk2dUIItem>();
		sprite = GetComponentInChildren<tk2dBaseSprite>();
		item.OnDown += pressed;
		item.OnUp += released;
	}

	public virtual void OnDestroy() {
		if (item != null) {
			item.OnDown -= pressed;
			item.OnUp -= released;
		}
	}

	private void pressed() {
		if (!enabled || string.IsNullOrEmpty(downSprite) || sprite == null || sprite.CurrentSprite == null)
			return;
		upSprite = sprite.CurrentSprite.name;
		sprite.SetSprite(downSprite);
	}

	private void released() {
		if (upSprite == null)
			return;
		sprite.SetSprite(upSprite);
		upSprite = null;
	}
}
