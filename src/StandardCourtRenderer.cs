/*
 * Configures a court's visuals from a VenueConfig and mirrors parts of them for end1. Assigning
 * venueConfig stores it and at once applies the shadows, umpire sprite and colour, surface colours
 * and textures, singles or doubles lines and width, logo and wear marks. Assigning end1 flips the
 * scale signs of the officials, umpire logo and both shadows. All the work happens inside the two
 * setters, so the court changes only when a property is assigned. In the editor outside play mode,
 * Update reassigns both every frame so inspector edits show at once.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
[ExecuteInEditMode]
public class StandardCourtRenderer : MonoBehaviour
{
    public Transform netShadow;
    public Transform shadow;
    public Transform officialsTransform;
    public Transform umpireLogo;
    public ColorComponent umpireColor;
    public ColorComponent backboardColour;
    public GameObject surfaceLeft;
    public GameObject surfaceRight;
    public GameObject surfaceCoverLeft;
    public GameObject surfaceCoverRight;
    public GameObject surfaceMownLines;
    public GameObject surfaceMownLinesLeft;
    public GameObject surfaceMownLinesRight;
    public GameObject linesSingle;
    public GameObject linesDouble;
    public tk2dSprite logoType;
    public tk2dSprite umpireDetail;
    public GameObject marksGrass;
    public GameObject marksScuff;
    public ColorComponent surfaceColour;
    public ColorComponent surroundColour;
    public GameObject vignette;

    /// <summary>
    /// Backing value for end1; being public it is serialized and editable in the inspector, and
    /// Update pushes it through the setter in edit mode.
    /// </summary>
    public bool _end1 = false;
    public VenueConfig _venueConfig;
    /// <summary>
    /// Each switch below matches exact lowercase strings; a value that matches no case leaves that
    /// part of the court as the previous assignment set it.
    /// </summary>
    public virtual VenueConfig venueConfig {
        get { return _venueConfig; }
        set {
            _venueConfig = value;

            // shadows
            this.netShadow.gameObject.SetActive(this.venueConfig.netShadow);
            this.shadow.gameObject.SetActive(this.venueConfig.shadow);

            // officials
            this.officialsTransform.gameObject.SetActive(true);
            // Every umpire case except none uses the same detail sprite and differs only in
            // colour; none swaps to the no-umpire sprite but still applies the brown colour.
            switch (this.venueConfig.officials)
            {
            case "black":
                this.umpireDetail.SetSprite("4_officials_umpire2_detail");
                this.umpireColor.color = ColourConfig.officialsBlack;
                break;
            case "green":
                this.umpireDetail.SetSprite("4_officials_umpire2_detail");
                this.umpireColor.color = ColourConfig.officialsGreen;
                break;
            case "purple":
                this.umpireDetail.SetSprite("4_officials_umpire2_detail");
                this.umpireColor.color = ColourConfig.officialsPurple;
                break;
            case "blue":
                this.umpireDetail.SetSprite("4_officials_umpire2_detail");
                this.umpireColor.color = ColourConfig.officialsBlue;
                break;
            case "brown":
                this.umpireDetail.SetSprite("4_officials_umpire2_detail");
                this.umpireColor.color = ColourConfig.officialsBrown;
                break;
            case "none":
                this.umpireDetail.SetSprite("4_officials_no_umpire_detail");
                this.umpireColor.color = ColourConfig.officialsBrown;
                break;
            }
            
            // colours
            this.backboardColour.color = this.venueConfig.backboard;
            // Backboard, surface and surround colours are copied straight from the config with no
            // mapping.
            this.surfaceColour.color = this.venueConfig.courtSurface;
            this.surroundColour.color = this.venueConfig.courtSurround;

            // Each texture loads the same half sprite into both surface halves; only mownGrass
            // also fills the two mow-line objects and enables surfaceMownLines, while every other
            // case disables it.
            switch (this.venueConfig.surfaceTexture)
            {
            case "grass":
                BitmapSprite.AddSprite("SpriteCollections/court_layer_8", "11_surface_grass_half", surfaceLeft);
                BitmapSprite.AddSprite("SpriteCollections/court_layer_8", "11_surface_grass_half", surfaceRight);
                this.surfaceMownLines.SetActive(false);
                break;
            case "mownGrass":
                // mown grass specific sprites
                BitmapSprite.AddSprite("SpriteCollections/court_layer_8", "11_surface_grass_half", surfaceLeft);
                BitmapSprite.AddSprite("SpriteCollections/court_layer_8", "11_surface_grass_half", surfaceRight);
                BitmapSprite.AddSprite("SpriteCollections/court_layer_7", "10_mow_lines", surfaceMownLinesLeft);
                BitmapSprite.AddSprite("SpriteCollections/court_layer_7", "10_mow_lines", surfaceMownLinesRight);
                this.surfaceMownLines.SetActive(true);
                break;
            case "hard":
                BitmapSprite.AddSprite("SpriteCollections/court_layer_9", "11_surface_hard_half", surfaceLeft);
                BitmapSprite.AddSprite("SpriteCollections/court_layer_9", "11_surface_hard_half", surfaceRight);
                this.surfaceMownLines.SetActive(false);
                break;
            case "clay":
                BitmapSprite.AddSprite("SpriteCollections/court_layer_10", "11_surface_clay_half", surfaceLeft);
                BitmapSprite.AddSprite("SpriteCollections/court_layer_10", "11_surface_clay_half", surfaceRight);                
                this.surfaceMownLines.SetActive(false);
                break;
            }

            // The surface colour's x scale sets court width: doubles uses 1 and singles 0.76, so a
            // singles surface is 0.76 of the doubles width; the other axes are kept because the
            // vector is read, changed and written back.
            switch (this.venueConfig.courtType)
            {
            case "doubles":
                this.linesDouble.SetActive(true);
                this.linesSingle.SetActive(true);
                var x = 1f;
                var doublesScale = this.surfaceColour.transform.localScale;
                doublesScale.x = x;
                this.surfaceColour.transform.localScale = doublesScale;
                this.surfaceCoverLeft.SetActive(false);
                this.surfaceCoverRight.SetActive(false);
                break;
            case "singles":
                this.linesDouble.SetActive(false);
                this.linesSingle.SetActive(true);
                var y = 0.76f;
                var scale = this.surfaceColour.transform.localScale;
                scale.x = y;
                this.surfaceColour.transform.localScale = scale;
                // Singles on a hard surface shows both cover objects with the single-court hard
                // sprite; any other texture hides them, and doubles always hides them.
                if (this.venueConfig.surfaceTexture == "hard")
                {
                    this.surfaceCoverLeft.SetActive(true);
                    BitmapSprite.AddSprite("SpriteCollections/court_layer_9", "11_surface_hard_single_half", surfaceCoverLeft);
                    this.surfaceCoverRight.SetActive(true);
                    BitmapSprite.AddSprite("SpriteCollections/court_layer_9", "11_surface_hard_single_half", surfaceCoverRight);
                } else
                {
                    this.surfaceCoverLeft.SetActive(false);
                    this.surfaceCoverRight.SetActive(false);
                }
                break;
            }

            switch (this.venueConfig.linesLogo)
            {
            // solid and worn show the logo object with the matching sprite; none hides it.
            case "solid":
                this.logoType.gameObject.SetActive(true);
                this.logoType.SetSprite("8_logo_solid");
                break;
            case "worn":
                this.logoType.gameObject.SetActive(true);
                this.logoType.SetSprite("8_logo_worn");
                break;
            case "none":
                this.logoType.gameObject.SetActive(false);
                break;
            }

            // marks
            switch (this.venueConfig.scuffMarks)
            {
            // At most one of the two mark objects ends up active: scuff, wornGrass, or neither for
            // none.
            case "scuff":
                this.marksScuff.SetActive(true);
                this.marksGrass.SetActive(false);
                break;
            case "wornGrass":
                this.marksScuff.SetActive(false);
                this.marksGrass.SetActive(true);
                break;
            case "none":
                this.marksScuff.SetActive(false);
                this.marksGrass.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Write-only: the value arrives as object and is unboxed to bool; with no getter, reads go
    /// through _end1.
    /// </summary>
    public virtual object end1 {
        set {
            this._end1 = RuntimeServices.UnboxBoolean(value);
            
            var officialsScale = this.officialsTransform.localScale;
            var officialsLensScale = this.umpireLogo.localScale;
            var shadowScale = this.shadow.localScale;
            var netShadowScale = this.netShadow.localScale;
            
            // With _end1 true the officials, shadow and net shadow get x scale 1 and the umpire
            // logo -1; false flips every sign, giving officials -1 and logo 1, so the logo always
            // has the opposite x sign to the officials.
            int officialX = !this._end1 ? -1 : 1;
            officialsScale.x = officialX;
            this.officialsTransform.localScale = officialsScale;

            int lensX = !this._end1 ? 1 : -1;
            officialsLensScale.x = lensX;
            this.umpireLogo.localScale = officialsLensScale;

            int shadowX = !this._end1 ? -1 : 1;
            shadowScale.x = shadowX;
            this.shadow.localScale = shadowScale;

            int netShadowX = !this._end1 ? -1 : 1;
            netShadowScale.x = netShadowX;
            this.netShadow.localScale = netShadowScale;

            // The net shadow also flips y; x and y are set on the same copy, so this second write
            // keeps the x set just above.
            int netShadowY = !this._end1 ? -1 : 1;
            netShadowScale.y = netShadowY;
            this.netShadow.localScale = netShadowScale;
        }
    }

    // Update is called once per frame
    public virtual void Update () {
    // Guarded so play mode does not rerun the full setup every frame; end1 is reapplied before
    // venueConfig, and each setter runs even when nothing changed.
    if(UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying){
        end1 = _end1; // updates the values in inspector
        venueConfig = _venueConfig; // updates the values in inspector
    }
    }
}
