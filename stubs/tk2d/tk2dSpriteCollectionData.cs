// Stand-in for 2D Toolkit's tk2dSpriteCollectionData (the sprites a collection holds) and
// tk2dSpriteDefinition (one sprite of it, known by name).
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    internal tk2dSpriteDefinition findDefinition(string spriteName)
    {
        foreach (tk2dSpriteDefinition definition in spriteDefinitions)
            if (definition.name == spriteName) return definition;
        return null;
    }
}

public class tk2dSpriteDefinition
{
    public string name;
}
