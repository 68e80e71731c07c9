/*
 * Renders one practice tile for a PracticeTileData. Awake caches child sprites and texts by path;
 * setData casts the data and calls prepareTile. prepareTile resets the stars and token, styles the
 * tile by match mode (a null match means the tutorial), applies the lock state, and sets the tick.
 * When the tile is unlocked, clicks on the Playbg item dispatch matchSelected with the tile's
 * MatchConfig. When it is locked, the handler is detached and the collider disabled. length comes
 * from the root BoxCollider's height.
 */
using System;
using System.Linq;
using UnityEngine;

public class PracticeItemRenderer : ItemRenderer
{
    public PracticeTileData tileData;
	public Signal1 matchSelected = new Signal1(typeof(MatchConfig));
	
    //Player Data
    tk2dSprite locked;
    tk2dSprite star1;
    tk2dSprite star2;
    tk2dSprite star3;
    tk2dSprite icon;
    tk2dSprite tick;
    tk2dSprite tile;
    tk2dTextMesh title;
    tk2dTextMesh score;
    CCText earnToken;
    CCText play;
    BoxCollider box;
    tk2dUIItem button;
	
    /// <summary>
    /// Tints for locked and unlocked tiles, applied to the earn-token text and the root
    /// ColorComponent.
    /// </summary>
    static readonly Color32 DULL_COLOR = new Color32(128, 128, 128, 255);
    static readonly Color32 BRIGHT_COLOR = new Color32(255, 255, 255, 255);

    public static PracticeItemRenderer create(TileData data)
    {
        return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/PracticeTile", typeof(GameObject)))).AddComponentIfNotAdded(typeof(PracticeItemRenderer)) as PracticeItemRenderer;
    }

    public override void Awake()
    {
        // Paths are relative to the tile root, so a renamed or moved prefab child makes these
        // lookups throw.
        this.locked = this.gameObject.transform.FindChild("Playbg/Lock").GetComponent<tk2dSprite>();

        this.star1 = this.gameObject.transform.FindChild("Star1").GetComponent<tk2dSprite>();
        this.star2 = this.gameObject.transform.FindChild("Star2").GetComponent<tk2dSprite>();
        this.star3 = this.gameObject.transform.FindChild("Star3").GetComponent<tk2dSprite>();

        this.icon = this.gameObject.transform.FindChild("BlackBox/Icon").GetComponent<tk2dSprite>();
        this.tick = this.gameObject.transform.FindChild("Tick").GetComponent<tk2dSprite>();

        this.tile = this.gameObject.transform.FindChild("Tile").GetComponent<tk2dSprite>();
        this.title = this.gameObject.transform.FindChild("Title").GetComponent<tk2dTextMesh>();
        this.score = this.gameObject.transform.FindChild("Score").GetComponent<tk2dTextMesh>();
        this.earnToken = this.gameObject.transform.FindChild("EarnToken").GetComponent<CCText>();
        this.play = this.gameObject.transform.FindChild("Playbg/Play").GetComponent<CCText>();


        var obj = this.gameObject.transform.FindChild("Playbg").gameObject as GameObject;
        this.button = obj.GetComponent<tk2dUIItem>();
        this.box = this.gameObject.GetComponent<BoxCollider>();
    }

    public override void prepareTile()
    {
        // Stars and token are hidden on every call, so a reused tile does not keep the previous
        // tile's state. Only the boss branch turns them on again.
        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);

        earnToken.gameObject.SetActive(false);

        if(tileData.match == null)
        {
            // A null match marks the tutorial tile, which has no mode icon.
            title.text = StringsStore.Get("tutorialTile");
            tile.SetSprite("60_tutorial");
            this.icon.gameObject.SetActive(false);
        }
        else if(GameModes.isBoss(tileData.match.id))
        {
            this.score.text = string.Empty;
            this.earnToken.gameObject.SetActive(true);
            // The score is built only when both lists exist with the same count. For example,
            // player [6, 4] and opponent [3, 6] give "6-3 4-6".
            if (tileData.playerScore != null && tileData.opponentScore != null && tileData.playerScore.Count == tileData.opponentScore.Count)
            {
                int count = tileData.playerScore.Count;
                for (int i = 0; i < count; i++)
                {
                    this.score.text += tileData.playerScore[i] + "-" + tileData.opponentScore[i];
                    if (i < count - 1)
                        this.score.text += " ";
                }
            }
            if (GameModes.isFinalBoss(tileData.match.id))
            {
                title.text = StringsStore.Get("superBoss");
                tile.SetSprite("60_bigbosscourt");
            }
            else
            {
                title.text = StringsStore.Get("boss");
                tile.SetSprite("60_bosscourt");
            }
            icon.SetSprite("60_icon_boss");

            // Each star is on when stars reaches its position. For example, stars = 2 lights star1
            // and star2 and leaves star3 off. The bool results are not used.
            bool value = tileData.stars < 1 ? star1.SetSprite("50_star_off") : star1.SetSprite("50_star_on");
            value = tileData.stars < 2 ? star2.SetSprite("50_star_off") : star2.SetSprite("50_star_on");
            value = tileData.stars < 3 ? star3.SetSprite("50_star_off") : star3.SetSprite("50_star_on");

            star1.gameObject.SetActive(true);
            star2.gameObject.SetActive(true);
            star3.gameObject.SetActive(true);
        }
        else if (GameModes.isTiming(tileData.match.id))
        {
            title.text = StringsStore.Get("timing");
            tile.SetSprite("60_greencourt");
            icon.SetSprite("60_icon_timing");
        }
        else if (GameModes.isService(tileData.match.id))
        {
            title.text = StringsStore.Get("service");
            tile.SetSprite("60_browncourt");
            icon.SetSprite("60_icon_serve");
        }
        else if (GameModes.isPlacement(tileData.match.id))
        {
            title.text = StringsStore.Get("placement");
            tile.SetSprite("60_bluecourt");
            icon.SetSprite("60_icon_acc");
        }

        // Locked tiles detach the handler and disable the collider. Unlocked tiles remove the
        // handler before adding it, so reuse keeps a single handler.
        if (tileData.isLocked)
        {
            locked.gameObject.SetActive(true);
            play.gameObject.SetActive(false);
            button.OnClick -= this.onTileClick;
            button.collider.enabled = false;

            earnToken.Color = DULL_COLOR;
            // The root must carry a ColorComponent, or this throws.
            this.gameObject.GetComponent<ColorComponent>().color = DULL_COLOR;
        }
        else
        {
                locked.gameObject.SetActive(false);
                play.gameObject.SetActive(true);
                button.OnClick -= this.onTileClick;
                button.OnClick += this.onTileClick;
                button.collider.enabled = true;

            earnToken.Color = BRIGHT_COLOR;
            this.gameObject.GetComponent<ColorComponent>().color = BRIGHT_COLOR;
        }

        // A completed stored result hides the earn token. Without one, the score is cleared, so a
        // boss score stays visible only when a completed result exists.
        if (tileData.match != null)
        {
            var bestResult = App.Instance().storeManager.progressStore.retrievePractice(tileData.match.id);
            if (bestResult != null && bestResult.complete)
            {
                this.earnToken.gameObject.SetActive(false);
            }
            else
            {
                this.score.text = string.Empty;
            }
        }

        if (tileData.isCompleted)
        {
            // Completed tutorial and non-boss tiles show the tick. Boss tiles show progress with
            // stars instead.
            if (tileData.match == null || !GameModes.isBoss(tileData.match.id))
            {
                this.tick.gameObject.SetActive(true);
            }
            else
            {
                this.tick.gameObject.SetActive(false);
            }
        }
        else
        {
            this.tick.gameObject.SetActive(false);
        }
    }

    void onTileClick()
    {
        // Dispatches the MatchConfig, which is null for the tutorial tile.
        matchSelected.dispatch(tileData.match);
    }

    public override void setData(TileData data)
    {
        // Any other TileData type becomes null here, and prepareTile then throws.
        tileData = data as PracticeTileData;
        prepareTile();
    }

    public override TileData getData()
    {
        return tileData;
    }

    public override float length
    {
        get
        {
            // The collider height plus one unit. For example, a height of 6 gives a length of 7.
            // Awake must have found box first.
            return this.box.size.y + 1;
        }
    }
}
