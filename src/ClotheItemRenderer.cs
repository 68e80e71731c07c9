/*
 * Drives one shop tile for a clothing item: Awake caches the buttons, labels and outfit transforms
 * from the prefab, and setData stores the ClotheTileData and calls prepareTile. prepareTile wires
 * the buttons, colours the male or female outfit from the tile's two colours, and shows either the
 * buy state or the select state. A buy click registers onPurchaseCallBack with the purchase store
 * and then dispatches the buy signal. A successful purchase marks the data bought and switches the
 * tile to its select state.
 */
using System;
using UnityEngine;

[Serializable]
public class ClotheItemRenderer : ItemRenderer
{
	public ClotheTileData tileData;
	public Signal1 select;
	public Signal1 buy;
	public tk2dUIItem buyButton;
	public tk2dUIItem selectButton;
	public TextMesh selectText;
	public Transform maleClothe;
	public Transform femaleClothe;
	public TextMesh buyButtonText;
	
	public ClotheItemRenderer ()
	{
		// The select signal carries the renderer itself, while the buy signal carries the tile
		// data.
		this.select = new Signal1 (typeof(ClotheItemRenderer));
		this.buy = new Signal1 (typeof(ClotheTileData));
	}
	
	public static ClotheItemRenderer create (TileData data)
	{
		// Instantiates the ClotheTile prefab with this component attached.
		return (ClotheItemRenderer)STUtils.createObject ("Tiles/ClotheTile", typeof(ClotheItemRenderer));
	}

	public override void Awake ()
	{
		// The prefab must contain these child paths, because GetComponent is called directly on
		// the result of each FindChild.
		buyButton = this.gameObject.transform.FindChild ("Buy").GetComponent<tk2dUIItem> ();
		selectButton = this.gameObject.transform.FindChild ("Select").GetComponent<tk2dUIItem> ();
		selectText = this.gameObject.transform.FindChild ("Select/graphic/text").GetComponent<TextMesh> ();
		maleClothe = this.gameObject.transform.FindChild ("Clothe/Male").GetComponent<Transform> ();
		femaleClothe = this.gameObject.transform.FindChild ("Clothe/Female").GetComponent<Transform> ();
		buyButtonText = this.gameObject.transform.FindChild ("Buy/graphic/text").GetComponent<TextMesh> ();
	}

	public override float length {
		get { return 15; }
	}
	
	public override void prepareTile ()
	{
		ClotheItemRenderer self = this;
		
		// The purchase callback is registered before buy is dispatched, so the store's result
		// reaches this tile.
		buyButton.OnClick += () => {
			if(tileData.bought == false)
			{
				App.Instance().storeManager.purchaseStore.onItemPurchased.add(onPurchaseCallBack);
				buy.dispatch(tileData);
			}
		};
		
		selectButton.OnClick += () => select.dispatch(this);
		
		// Only one outfit is shown at a time. The female dress uses both colours, and the male
		// shorts reuse the secondary colour.
		if(tileData.female)
		{
			femaleClothe.gameObject.SetActive(true);
			maleClothe.gameObject.SetActive(false);
			femaleClothe.FindChild("dress").GetComponent<tk2dSprite>().color = tileData.primaryColor;
			femaleClothe.FindChild("dressDetail").GetComponent<tk2dSprite>().color = tileData.secondaryColor;
		}
		else
		{
			femaleClothe.gameObject.SetActive(false);
			maleClothe.gameObject.SetActive(true);
			maleClothe.FindChild("shirt").GetComponent<tk2dSprite>().color = tileData.primaryColor;
			maleClothe.FindChild("shirtDetail").GetComponent<tk2dSprite>().color = tileData.secondaryColor;
			maleClothe.FindChild("shorts").GetComponent<tk2dSprite>().color = tileData.secondaryColor;
		}
		
		// Bought items show the select button, and unbought items show the buy button with the
		// store price.
		if(tileData.bought)
		{
			this.showSelectConfigurations();
			
			if(tileData.inUse)
			{
				selectItem();
			}
		}
		else
		{
			self.showBuyConfigurations();
		}
	}
	
	public override void selectItem ()
	{
		// Sets both the button label and the data flag, so the tile's text and its state stay in
		// step.
		selectText.text = StringsStore.Get("inUse");
		tileData.inUse = true;
	}
	
	public override void unselectItem ()
	{
		selectText.text = StringsStore.Get("fcSelectButton");
		tileData.inUse = false;
	}
	
	private void showSelectConfigurations ()
	{
		buyButton.gameObject.SetActive (false);
		selectButton.gameObject.SetActive (true);
		this.unselectItem ();
	}
	
	private void showBuyConfigurations ()
	{
		// The tile id is passed to the store as the product id for the price lookup.
		this.buyButtonText.text = StringsStore.Get ("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName ((string)tileData.id);
		buyButton.gameObject.SetActive (true);
		selectButton.gameObject.SetActive (false);
	}
	
	private void onPurchaseCallBack (PurchaseManager.PurchaseState status, string IapId)
	{
		ClotheItemRenderer self = this;
		
		// The callback unsubscribes itself first, so it handles one purchase result. On a failed
		// purchase the tile stays in its buy state.
		App.Instance().storeManager.purchaseStore.onItemPurchased.remove(onPurchaseCallBack);

		if(status == PurchaseManager.PurchaseState.Success)
		{
			tileData.bought = true;
			self.showSelectConfigurations();
		}
	}
	
	public override void setData (TileData data)
	{
		// The tile is rebuilt each time data is set.
		tileData = data as ClotheTileData;
		this.prepareTile ();
	}
	
	public override TileData getData (){
		return this.tileData;
	}

	public override void OnDestroy ()
	{
		tileData = null;
	}
}
