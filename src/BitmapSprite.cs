using System;
using UnityEngine;

/// <summary>
/// Builds sprites from the sprite collections kept in Resources.
/// </summary>
[Serializable]
public class BitmapSprite
{
	/// <summary>
	/// Adds a new child of parent showing spriteName from the collection at collectionResourcePath,
	/// at the parent's origin and scaled evenly by scale. Every call adds another child.
	/// </summary>
	public static tk2dSprite AddSprite(string collectionResourcePath, string spriteName, GameObject parent, float scale = 1f) {
		GameObject collectionObject = Resources.Load(collectionResourcePath, typeof(GameObject)) as GameObject;
		tk2dSpriteCollectionData collection = collectionObject != null ? collectionObject.GetComponent<tk2dSpriteCollectionData>() : null;
		GameObject spriteObject = new GameObject(spriteName);
		spriteObject.transform.parent = parent.transform;
		spriteObject.transform.localPosition = Vector3.zero;
		tk2dSprite sprite = spriteObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(collection, spriteName);
		sprite.scale = Vector3.one * scale;
		return sprite;
	}
}
