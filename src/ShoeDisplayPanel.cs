/*
 * Shows a shoe's reaction and speed as localized labels, number text and progress bars, and tints
 * the low and high shoe sprites with the tile's two colors; the legs sprite is tinted separately.
 */
using System;
using UnityEngine;

[Serializable]
public class ShoeDisplayPanel : MonoBehaviour
{
    
    public tk2dTextMesh reactionLabel;

    public tk2dUIProgressBar reactionBar;

    public tk2dTextMesh reactionValue;

    public tk2dTextMesh speedLabel;

    public tk2dUIProgressBar speedBar;

    public tk2dTextMesh speedValue;

    public tk2dSprite shoeDetail;

    public tk2dSprite shoeLow;

    public tk2dSprite shoeHigh;

    public tk2dSprite legs;
    
    public virtual void setData(ShoeTileData data)
    {
        reactionLabel.text = StringsStore.Get("reaction");
        reactionValue.text = data.reaction.ToString();
        // The bar shows the stat out of 10, so a stat of 10 sets Value to 1, a full bar.
        reactionBar.Value = (float) (data.reaction / 10);
        speedLabel.text = StringsStore.Get("speed");
        speedValue.text = data.speed.ToString();
        speedBar.Value = (float) (data.speed / 10);
        shoeLow.color = data.color1;
        shoeHigh.color = data.color2;
    }
    
    public virtual void setCharacterLegColor(Color characterLegsColor)
    {
        legs.color = characterLegsColor;
    }
}
