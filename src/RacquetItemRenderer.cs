/*
 * Shows one racquet shop tile. create instantiates the prefab; setData stores the data and calls
 * prepareTile. prepareTile sets the price label from the bought and in-use state, applies the
 * colours and title, swaps the title for a logo for one racquet id, and wires the buy button to
 * dispatch buy with this renderer. Awake does no lookups, so all fields come from the prefab.
 */
using UnityEngine;

public class RacquetItemRenderer : ItemRenderer
{
	public RacquetTileData tileData;
    public tk2dSprite detail;
    public tk2dSprite high;
    public tk2dSprite low;
    public tk2dUIItem buyButton;
    public TextMesh price;
    public CCText title;
    public GameObject dominatorWbLogo;

    public Signal1 buy = new Signal1(typeof(RacquetItemRenderer));
	
	public static RacquetItemRenderer create(TileData data)
	{
        return STUtils.createObject("Tiles/RacquetTile", typeof(RacquetItemRenderer)) as RacquetItemRenderer;
	}

    public override void Awake()
    {
    }

    public override float length
    {
        get
        {
            return 15;
        }
    }
	
	public override void prepareTile() {
        // There are three label states: in use, bought but not in use, and not bought, which shows
        // the localized store price for the id.
        if (this.tileData.bought && this.tileData.inUse)
        {
            this.price.text = StringsStore.Get("inUse");
        }
        else if (this.tileData.bought)
        {
            this.price.text = StringsStore.Get("fcSelectButton");
        }
        else
        {
            this.price.text = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(this.tileData.id as string);
        }


        this.high.color = this.tileData.highColor;
        this.low.color = this.tileData.lowColor;
        
        this.title.Text = this.tileData.title;
        
        // For this racquet the logo replaces the title. Otherwise the logo is hidden if it is
        // showing.
        if (Racquets.isDominatorWB(this.tileData.id as string))
        {
            this.dominatorWbLogo.SetActive(true);
            this.title.gameObject.SetActive(false);
        }
        else if (dominatorWbLogo.active)
            dominatorWbLogo.SetActive(false);

        // Listeners receive the renderer itself and can read tileData from it.
        buyButton.OnClick += () => this.buy.dispatch(this);
    }

    public override void clearPrice()
    {
        // Empties only the price label. The rest of the tile is unchanged.
        this.price.text = string.Empty;
    }

    public override void setData(TileData data)
    {
        tileData = data as RacquetTileData;
        prepareTile();
    }
    public override TileData getData()
    {
        return tileData;
    }
    /// <summary>
    /// Clears only tileData and does not call the base OnDestroy.
    /// </summary>
    public override void OnDestroy()
    {
        tileData = null;
    }

}
