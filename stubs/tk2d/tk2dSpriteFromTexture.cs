// Stand-in for 2D Toolkit's tk2dSpriteFromTexture (a sprite made from one texture at run time) and
// tk2dSpriteCollectionSize (how many pixels make one world unit).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture { get; set; }

    public tk2dSpriteCollectionSize spriteCollectionSize { get; set; }

    /// <summary>
    /// Makes a one-sprite collection from the texture and shows it on the object's sprite (added when
    /// missing).
    /// </summary>
    public void ForceBuild()
    {
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
        tk2dSpriteCollectionData collection = GetComponent<tk2dSpriteCollectionData>();
        if (collection == null) collection = gameObject.AddComponent<tk2dSpriteCollectionData>();
        collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = texture.name } };
        sprite.SetSprite(collection, texture.name);
    }
}

public class tk2dSpriteCollectionSize
{
    internal float pixelsPerMeter;

    public static tk2dSpriteCollectionSize PixelsPerMeter(float ppm)
    {
        return new tk2dSpriteCollectionSize { pixelsPerMeter = ppm };
    }
}
