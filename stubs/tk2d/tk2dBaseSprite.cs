// Stand-in for 2D Toolkit's tk2dBaseSprite: the shared base of tk2dSprite and tk2dSlicedSprite. It keeps
// the collection, the sprite shown, the colour and the scale; nothing is drawn.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    tk2dSpriteCollectionData collection;
    tk2dSpriteDefinition currentSprite;

    public Color color { get; set; } = Color.white;

    public Vector3 scale { get; set; } = Vector3.one;

    public tk2dSpriteCollectionData Collection
    {
        get { return collection; }
    }

    /// <summary>
    /// The sprite shown last, or null before any SetSprite.
    /// </summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return currentSprite; }
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return currentSprite;
    }

    public bool SetSprite(string spriteName)
    {
        return SetSprite(collection, spriteName);
    }

    /// <summary>
    /// Shows the named sprite. A collection that lacks the name leaves the sprite as it was and gives false;
    /// without a collection (no sprite data loaded) any name is taken.
    /// </summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        tk2dSpriteDefinition definition = newCollection != null ? newCollection.findDefinition(spriteName) : new tk2dSpriteDefinition { name = spriteName };
        if (definition == null) return false;
        collection = newCollection;
        currentSprite = definition;
        return true;
    }
}
