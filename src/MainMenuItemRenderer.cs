/*
 * Builds and fills main-menu tiles from MainMenuTileData. The static create picks a prefab by the
 * tile id and attaches this renderer; setData stores the data and calls prepareTile, which fills
 * the tile in a way that depends on that id. Clicks from the UI item or through STClicked both
 * dispatch selected with the tile data. Exhibition and daily challenge tiles run a Counter whose
 * completion handler, timeup, is registered in prepareTile and removed when it fires or in
 * OnDestroy. Tour tiles subscribe to the static CharacterModel.modelCreated signal before
 * requesting a model, and characterLoaded parents the result under characterTransform.
 */
using UnityEngine;

public class MainMenuItemRenderer : ItemRenderer
{
    public MainMenuTileData tileData;

    /// <summary>
    /// OnTileClick dispatches this with the current tileData.
    /// </summary>
    public readonly Signal1 selected = new Signal1(typeof(MainMenuTileData));
    /// <summary>
    /// Dispatched from timeup when a daily challenge countdown completes.
    /// </summary>
    public readonly Signal1 refresh = new Signal1(typeof(MainMenuTileData));

    public tk2dTextMesh message;
    public tk2dUIItem uiItem;
		
    public tk2dSprite bar1;
    public tk2dSprite bar2;
    public tk2dSprite bar3;
	
    public SmartSprite promoImage;
    public tk2dSprite tileBackground;
    public GameObject notification;
    public tk2dSprite notificationArrow;

    public Transform characterTransform;
    public TileBackground background;
    public tk2dTextMesh title1TextMesh;
    public CCText title1CCText;
    public CCText title2;
    public CCText time;
    public Counter counter;

    /// <summary>
    /// Maps the tile id to a prefab under Resources "Tiles/", instantiates it and attaches this
    /// renderer through AddComponentIfNotAdded. An unknown id returns null, so callers must handle
    /// a null component.
    /// </summary>
    public static Component create(TileData data)
    {
        switch (data.id)
        {
            case "menuPractice":
                return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/MainTileTraining", typeof(GameObject)))).AddComponentIfNotAdded(typeof(MainMenuItemRenderer));
            case "menuLive":
                return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/MainTileStickLive", typeof(GameObject)))).AddComponentIfNotAdded(typeof(MainMenuItemRenderer));
            case "menuTour":
                return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/MainTileTour", typeof(GameObject)))).AddComponentIfNotAdded(typeof(MainMenuItemRenderer));
            case "menuPromo":
                return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/MainTilePromo", typeof(GameObject)))).AddComponentIfNotAdded(typeof(MainMenuItemRenderer));
            case "menuExhibition":
                return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/MainTileExhibtionMatch", typeof(GameObject)))).AddComponentIfNotAdded(typeof(MainMenuItemRenderer));
            case "menuDailyChallenge":
                return ((GameObject)MonoBehaviour.Instantiate(Resources.Load("Tiles/MainTileDailyChallenge", typeof(GameObject)))).AddComponentIfNotAdded(typeof(MainMenuItemRenderer));
            default:
                return null;
        }
    }

    /// <summary>
    /// Empty and does not call the base Awake. No child lookups happen here, so every referenced
    /// component must already be assigned on the prefab.
    /// </summary>
    public override void Awake()
    {
    }

    /// <summary>
    /// Tile size by id: promo 12.9, practice 4, the other known ids 5.05, and 0 for anything else.
    /// tileData must be set before this is read, or reading tileData.id throws.
    /// </summary>
    public override float length
    {
        get
        {
            switch (tileData.id)
            {
                case "menuPractice":
                    return 4;
                case "menuLive":
                    return 5.05f;
                case "menuExhibition":
                    return 5.05f;
                case "menuDailyChallenge":
                    return 5.05f;
                case "menuTour":
                    return 5.05f;
                case "menuPromo":
                    return 12.9f;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Unsubscribes first because prepareTile adds this handler again each time it runs for these
    /// ids. The exhibition branch writes 0 to nextDailyStartTime, so the next prepareTile fails the
    /// epoch &gt; 0 test and keeps the timer hidden.
    /// </summary>
    private void timeup()
    {
        this.counter.onCountComplete.remove(this.timeup);
        switch (this.tileData.id)
        {
            case "menuExhibition":
                App.Instance().storeManager.settingsStore.store("nextDailyStartTime", 0.0);
                App.Instance().storeManager.dailyService.fetchDailyMatches(true);
                this.counter.pause();
                this.time.gameObject.SetActive(false);
                break;
            case "menuDailyChallenge":
                this.counter.pause();
                this.refresh.dispatch(this);
                break;
        }
    }

    /// <summary>
    /// Called on every setData; the click handler is removed before being added, so a reused tile
    /// dispatches selected once per click.
    /// </summary>
    public override void prepareTile()
    {
        this.uiItem.OnClick -= this.OnTileClick;
        this.uiItem.OnClick += this.OnTileClick;
        switch (tileData.id)
        {
            case "menuPractice":
                // Only the first mode test that matches sets title2. If none matches, title2 keeps
                // whatever text it already had.
                if (GameModes.isTiming(tileData.match.id))
                {
                    this.title2.Text = StringsStore.Get("timing");
                }
                else if (GameModes.isService(tileData.match.id))
                {
                    this.title2.Text = StringsStore.Get("service");
                }
                else if (GameModes.isPlacement(tileData.match.id))
                {
                    this.title2.Text = StringsStore.Get("placement");
                }
                else if (GameModes.isBoss(tileData.match.id))
                {
                    this.title2.Text = StringsStore.Get("boss");
                }

                this.title1TextMesh.text = StringsStore.Get("practiceTitle");
                break;
            case "menuTour":
                this.title1CCText.Text = this.tileData.tourTitle;
                if (this.tileData.characterModel != null)
                {
                    // The character's shortName is cut to at most 20 characters. For example, a
                    // 25-character name keeps only its first 20, after the round text and ": ".
                    this.title2.Text = this.tileData.tourRound + ": " + (this.tileData.characterModel.shortName.Length <= 20 ? this.tileData.characterModel.shortName : this.tileData.characterModel.shortName.Substring(0, 20));
                    // Subscribes before calling createAsync, so a model that is reported straight
                    // away is not missed. characterLoaded removes the subscription again.
                    CharacterModel.modelCreated.add(this.characterLoaded);
                    CharacterModel.createAsync(this.tileData.characterModel, CharacterModel.model7);
                }
                // A null or empty tileImage uses the two colours. Otherwise the image URL is given
                // to the background.
                if (string.IsNullOrEmpty(this.tileData.tileImage))
                {
                    this.background.mainColour = this.tileData.tileBackgroundColor;
                    this.background.courtColour = this.tileData.tileCourtColor;
                }
                else
                {
                    this.background.backgroundUrl = this.tileData.tileImage;
                }
                break;
            case "menuLive":
                break;
            case "menuExhibition":
                // Stored start time in seconds. A stored 0 means no pending start, and the timer
                // stays hidden.
                uint epoch = (uint) App.Instance().storeManager.settingsStore.retrieve("nextDailyStartTime");
                if (epoch > 0 && !timestamp.secondsPassedSince(1, epoch))
                {
                    this.time.gameObject.SetActive(true);
                    // The counter starts from the remaining time. For example, an epoch of 1,000
                    // and a now of 940 start it at 60.
                    this.counter.reset(epoch - timestamp.now());
                    this.counter.onCountComplete.add(this.timeup);
                    this.counter.resume();
                }
                else
                {
                    // No valid future time, so the timer is paused and hidden.
                    this.counter.pause();
                    this.time.gameObject.SetActive(false);
                }
                title1TextMesh.text = this.tileData.exhibitionMatch.title;
                title2.Text = this.tileData.exhibitionMatch.opponent.shortName;
                break;
            case "menuPromo":
                this.tileBackground.color = this.tileData.promo.colour;
                this.promoImage.load(this.tileData.promo.imageUrl, null);
                break;
            case "menuDailyChallenge":
                // Counts down to the daily match's endTime, and timeup fires when it finishes.
                this.counter.reset(this.tileData.dailyMatch.endTime - timestamp.now());
                this.counter.onCountComplete.add(this.timeup);
                this.counter.resume();
                break;
        }
    }

    /// <summary>
    /// Unsubscribes after the first model arrives, then parents it at the origin with unit scale
    /// and an anchor of (0.5, 0). The model must carry an AnchorPoint component, or the last line
    /// throws.
    /// </summary>
    private void characterLoaded(CharacterModel character)
    {
        CharacterModel.modelCreated.remove(this.characterLoaded);
        this.characterTransform.AddChild(character);
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = Vector3.one;
        character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
    }

    public override void setData(TileData data)
    {
        // The as cast yields null for any other TileData type, and prepareTile would then throw
        // when it reads tileData.id.
        tileData = data as MainMenuTileData;
        prepareTile();
    }

    public override TileData getData()
    {
        return tileData;
    }

    void OnTileClick()
    {
        selected.dispatch(tileData);    
    }

    public void onTourUpdated(bool pointsIncreased)
    {
        // Shows the notification and chooses the up or down arrow sprite from pointsIncreased.
        notification.SetActive(true);
        if (pointsIncreased)
            notificationArrow.SetSprite("00_wt_up");
        else
            notificationArrow.SetSprite("00_wt_down");

    }

    /// <summary>
    /// Clears references and drops both subscriptions, so a counter or model that finishes after
    /// destruction does not call back into this tile. The counter check uses Unity's object
    /// truthiness, which skips it when it is unassigned or destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        tileData = null;
        message = null;
        uiItem = null;
        if (counter)
            this.counter.onCountComplete.remove(this.timeup);
        CharacterModel.modelCreated.remove(this.characterLoaded);
    }

    /// <summary>
    /// Takes the same path as a UI click.
    /// </summary>
    public override void STClicked()
    {
        OnTileClick();
    }
}
