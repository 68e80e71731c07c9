/*
 * Renders a shoe shop tile with colours, title, speed and reaction stats, and a button whose label
 * depends on ownership. The button dispatches buy with this renderer. setData stores the
 * ShoeTileData and redraws at once.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ShoeItemRenderer : ItemRenderer
{
	public new static ShoeItemRenderer create(TileData data)
	{
		return (ShoeItemRenderer)STUtils.createObject("Tiles/ShoeTile", typeof(ShoeItemRenderer));
	}
	
	public override void Awake() {}
	
	public ShoeTileData tileData;

	public tk2dSprite detail;
	
	public tk2dSprite color1;
	
	public tk2dSprite color2;
	
	public tk2dUIItem buyButton;
	
	public TextMesh price;
	
	public CCText title;
	
	public CCText reaction;
	
	public CCText speed;
	
	public Signal1 buy;

	public ShoeItemRenderer()
	{
		buy = new Signal1(typeof(ShoeItemRenderer));
	}

	public override float length
	{
		get
		{
			return 15f;
		}
	}

	public override void prepareTile()
	{
		// The label follows the shoe's state: in use, owned and selectable, or not owned with a
		// localized store price.
		if (tileData.bought && tileData.inUse)
		{
			price.text = StringsStore.Get("inUse");
		}
		else if (tileData.bought)
		{
			price.text = StringsStore.Get("fcSelectButton");
		}
		else
		{
			// The id is held as an object, so it is converted to a string before the store price
			// lookup.
			string text = (!(tileData.id is string)) ? ((string)RuntimeServices.Coerce(tileData.id, typeof(string))) : ((string)tileData.id);
			price.text = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(text);
		}
		color1.color = tileData.color1;
		color2.color = tileData.color2;
		title.Text = tileData.title;
		speed.Text = tileData.speed.ToString();
		reaction.Text = tileData.reaction.ToString();
		// The click handler dispatches buy with this renderer, so listeners read its tileData.
		buyButton.OnClick += delegate
		{
			buy.dispatch(this);
		};
	}

	/// <summary>
	/// Blanks the price label without changing any other part of the tile.
	/// </summary>
	public override void clearPrice()
	{
		price.text = string.Empty;
	}

	public override void setData(TileData data)
	{
		tileData = data as ShoeTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public override void OnDestroy()
	{
		tileData = null;
	}
}
