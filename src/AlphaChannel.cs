using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades a group: the sprites and texts under this object and under every object added, plus the
/// channels added, all follow one alpha. Each element keeps its own opacity times the group's, so a
/// half-transparent sprite stays half as opaque as the rest. Elements made after the last change
/// join at the next change or refresh.
/// </summary>
[Serializable]
public class AlphaChannel : MonoBehaviour
{
	private float _alpha = 1f;
	private readonly List<GameObject> addedObjects = new List<GameObject>();
	private readonly List<AlphaChannel> addedChannels = new List<AlphaChannel>();
	private readonly Dictionary<Component, float> opacities = new Dictionary<Component, float>();

	/// <summary>
	/// 0 is invisible, 1 fully opaque; values past either end are clamped, so 255 also means opaque.
	/// </summary>
	public virtual float alpha {
		get { return _alpha; }
		set {
			_alpha = Mathf.Clamp01(value);
			refresh();
		}
	}

	public virtual AlphaChannel add(GameObject go) {
		addedObjects.Add(go);
		refresh();
		return this;
	}

	public virtual AlphaChannel add(AlphaChannel channel) {
		addedChannels.Add(channel);
		channel.alpha = _alpha;
		return this;
	}

	/// <summary>
	/// Takes in sprites and texts created since the last look and forgets destroyed ones. Known
	/// elements keep the opacity they had when first found.
	/// </summary>
	public virtual void refresh() {
		foreach (Component element in new List<Component>(opacities.Keys))
			if (element == null)
				opacities.Remove(element);
		collect(gameObject);
		foreach (GameObject go in addedObjects)
			if (go != null)
				collect(go);
		apply();
	}

	private void collect(GameObject go) {
		foreach (tk2dBaseSprite sprite in go.GetComponentsInChildren<tk2dBaseSprite>(true))
			if (!opacities.ContainsKey(sprite)) opacities[sprite] = sprite.color.a;
		foreach (tk2dTextMesh text in go.GetComponentsInChildren<tk2dTextMesh>(true))
			if (!opacities.ContainsKey(text)) opacities[text] = text.color.a;
		foreach (CCText text in go.GetComponentsInChildren<CCText>(true))
			if (!opacities.ContainsKey(text)) opacities[text] = text.Color.a;
	}

	private void apply() {
		foreach (KeyValuePair<Component, float> element in opacities) {
			if (element.Key == null) continue;
			float a = element.Value * _alpha;
			if (element.Key is tk2dBaseSprite sprite) {
				Color colour = sprite.color;
				colour.a = a;
				sprite.color = colour;
			} else if (element.Key is tk2dTextMesh textMesh) {
				Color colour = textMesh.color;
				colour.a = a;
				textMesh.color = colour;
			} else if (element.Key is CCText text) {
				Color colour = text.Color;
				colour.a = a;
				text.Color = colour;
			}
		}
		foreach (AlphaChannel channel in addedChannels)
			if (channel != null)
				channel.alpha = _alpha;
	}
}
