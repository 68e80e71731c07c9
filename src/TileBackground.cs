/*
 * Drives a background that shows either a standard two-colour layer or a custom image loaded
 * through a SmartSprite. Setting backgroundUrl shows both layers, makes the colour sprites
 * transparent and starts the load; when the sprite reports it has loaded, the standard layer is
 * hidden. Setting mainColour or courtColour switches back to the standard layer and tints its
 * sprites. In edit mode, Update reapplies presets and colours every frame.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
[ExecuteInEditMode]
public class TileBackground : MonoBehaviour
{
    public GameObject standardBackground;
    public tk2dSprite mainColourSprite;
    public tk2dSprite courtColourSprite;
    public GameObject customBackground;
    public SmartSprite smartSprite;

    public Color _mainColour;
    public Color _courtColour;
    public ColourConfig.Presets mainColourPreset;
    public ColourConfig.Presets courtColourPreset;

    public virtual object backgroundUrl {
        set {
            if (standardBackground) standardBackground.SetActive(true);
            if (customBackground) customBackground.SetActive(true);
            mainColourSprite.color = new Color(0, 0, 0, 0);
            if (courtColourSprite) courtColourSprite.color = new Color(0, 0, 0, 0);
            // Subscribing before load means the handler is registered when loading finishes; the
            // handler removes itself, so each load hides the standard layer once.
            smartSprite.onLoaded.add(disableStandardBackground);
            smartSprite.load((string) RuntimeServices.Coerce(value, typeof(string)), string.Empty); 
        }
    }
    
    private void disableStandardBackground()
    {
        smartSprite.onLoaded.remove(disableStandardBackground);
        standardBackground.SetActive(false);
    }

    public virtual object mainColour {
        set {
            if (standardBackground) standardBackground.SetActive(true);
            if (customBackground) customBackground.SetActive(false);
            _mainColour = (Color) value;
            mainColourSprite.color = (Color) value;
        }
    }

    public virtual object courtColour {
        set {
            if (standardBackground) standardBackground.SetActive(true);
            if (customBackground) customBackground.SetActive(false);
            if (courtColourSprite)
            {
                // The court colour is stored only when courtColourSprite exists, so without it
                // _courtColour keeps its previous value.
                _courtColour = (Color) value;
                courtColourSprite.color = (Color) value;
            }
        }
    }

    // Update is called once per frame
    public virtual void Update () {
         if(!Application.isPlaying){
            // A preset other than None overwrites the stored colour each frame, so it wins over a
            // hand-set colour; with None the last stored colour is reapplied.
            if (mainColourPreset != ColourConfig.Presets.None) _mainColour = ColourConfig.presetToColour(mainColourPreset); 
            if (courtColourPreset != ColourConfig.Presets.None) _courtColour = ColourConfig.presetToColour(courtColourPreset); 
            mainColour = _mainColour;
            courtColour = _courtColour;
        }
    }
    
    /// <summary>
    /// Unhooks from onLoaded so the sprite's signal no longer references this component's handler.
    /// </summary>
    public virtual void OnDestroy() {
        if (smartSprite)
        {
            smartSprite.onLoaded.remove(disableStandardBackground);
            smartSprite = null;
        }
    }
}
