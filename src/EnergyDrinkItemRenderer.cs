/*
 * Renders a shop tile for an energy drink pack. setData stores the EnergyDrinkTileData, and
 * prepareTile writes the localized price for the tile's id, shows the artwork matching the pack
 * type and builds the title from the bottle count. Clicks on the buy button are forwarded through
 * the buy signal, with the renderer itself as the payload.
 */
using System;
using UnityEngine;

[Serializable]
public class EnergyDrinkItemRenderer : ItemRenderer
{
	public EnergyDrinkItemRenderer()
	{
		buy = new Signal1( typeof(EnergyDrinkItemRenderer));
	}

	public static EnergyDrinkItemRenderer create(TileData data)
	{
		var result = ((EnergyDrinkItemRenderer) STUtils.createObject("Tiles/EnergyDrinkTile", typeof(EnergyDrinkItemRenderer)));
		return result;
	}

	public EnergyDrinkTileData tileData;
	public tk2dUIItem buyButton;
	public TextMesh price;
	public CCText title;
	public tk2dTextMesh save;
	public GameObject threeBottlePack;
	public GameObject sixBottlePack;
	public GameObject twentyBottlePack;
	public GameObject valuePack;
	[HideInInspector] public Signal1 buy;

	public override float length
	{
		get { return 15; }
	}

	public void prepareTile()
	{
		string buyPrefix = StringsStore.Get("buy") + " ";
		PurchaseManager purchaseStore = App.Instance().storeManager.purchaseStore;
		// The numeric id is turned into the product id string that the purchase store looks up.
		string productId = Convert.ToString(tileData.id);
		price.text = buyPrefix + purchaseStore.getLocalizedProductPriceWithoutCountryName(productId);

		// Stays null for any tile type other than the three packs; then no artwork is switched and
		// the title is formatted with null.
		string bottleCount = null;
		if (tileData.tileType == EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile)
		{
			setThreeBottlePack();
			bottleCount = "3";
		}
		else if (tileData.tileType == EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile)
		{
			setSixBottlePack();
			bottleCount = "6";
		}
		else if (tileData.tileType == EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile)
		{
			setTwentyBottlePack();
			bottleCount = "20";
		}
		title.Text = string.Format(StringsStore.Get("energyDrinkPackTitle"), bottleCount);
		save.text = "Save over X%";
		buyButton.OnClick += () => buy.dispatch(this);
	}

	public void setThreeBottlePack()
	{
		threeBottlePack.SetActive(true);
		sixBottlePack.SetActive(false);
		twentyBottlePack.SetActive(false);
		valuePack.SetActive(false);
	}

	public void setSixBottlePack()
	{
		threeBottlePack.SetActive(false);
		sixBottlePack.SetActive(true);
		twentyBottlePack.SetActive(false);
		valuePack.SetActive(false);
	}

	public void setTwentyBottlePack()
	{
		threeBottlePack.SetActive(false);
		sixBottlePack.SetActive(false);
		twentyBottlePack.SetActive(true);
		// The twenty-pack is the only variant that also shows the value-pack badge.
		valuePack.SetActive(true);
	}

	public override void setData(TileData data)
	{
		tileData = data as EnergyDrinkTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public void OnDestroy()
	{
		tileData = null;
	}
}
