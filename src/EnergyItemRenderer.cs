/*
 * Renders an energy shop tile in one of three forms chosen by tileType: an energy pack, a coach
 * upgrade or a promo video. For the promo video it subscribes a Boo callable to the energy
 * service's userEnergyRegenerated event, which re-runs checkUserEnergyAndUpdateBuyButton.
 * OnDestroy removes that subscription. Buy clicks are forwarded through the buy signal with the
 * renderer as payload.
 */
using System;
using UnityEngine;

[Serializable]
public class EnergyItemRenderer : ItemRenderer
{
	public EnergyItemRenderer()
	{
		buy = new Signal1(typeof(EnergyItemRenderer));
		energyRegeneratedHandler = new EnergyRegeneratedCallable(this);
	}

	public static EnergyItemRenderer create(TileData data)
	{
		var result = ((EnergyItemRenderer)STUtils.createObject("Tiles/EnergyTile", typeof(EnergyItemRenderer)));
		return result;
	}

	public EnergyTileData tileData;
	public tk2dUIItem buyButton;
	public tk2dSprite buyButtonSprite;
	public CCText price;
	public CCText title;
	public GameObject energyDrink;
	public GameObject upgradeCoach;
	public GameObject promoVideo;
	public GameObject playButtonImage;
	public Signal1 buy;
	/// <summary>
	/// Created once in the constructor, so the same instance is both added to the event and later
	/// removed from it.
	/// </summary>
	private readonly Boo.Lang.ICallable energyRegeneratedHandler;

	/// <summary>
	/// Adapter that lets the Boo-style event call back into its owner; it ignores its arguments and
	/// returns null.
	/// </summary>
	private sealed class EnergyRegeneratedCallable : Boo.Lang.ICallable
	{
		private readonly EnergyItemRenderer owner;

		public EnergyRegeneratedCallable(EnergyItemRenderer owner)
		{
			this.owner = owner;
		}

		public object Call(object[] args)
		{
			owner.checkUserEnergyAndUpdateBuyButton();
			return null;
		}
	}

	public override float length
	{
		get { return 15; }
	}

	public void prepareTile()
	{
		if (tileData.tileType == EnergyTileData.EnergyTileType.EnergyPack)
		{
			setEnergyTile();
		}
		else if (tileData.tileType == EnergyTileData.EnergyTileType.UpgradeCoach)
		{
			setUpgradeCoachTile();
		}
		else if (tileData.tileType == EnergyTileData.EnergyTileType.PromoVideo)
		{
			setPromoVideoTile();
			App.Instance().storeManager.energyManagerService.userEnergyRegenerated.add(energyRegeneratedHandler);
		}
		buyButton.OnClick += () => buy.dispatch(this);
	}

	public void setEnergyTile()
	{
		energyDrink.SetActive(true);
		upgradeCoach.SetActive(false);
		promoVideo.SetActive(false);
		playButtonImage.SetActive(false);
		price.Text = StringsStore.Get("buyNow");
		title.Text = StringsStore.Get("energyDrinks");
	}

	public void setUpgradeCoachTile()
	{
		energyDrink.SetActive(false);
		upgradeCoach.SetActive(true);
		promoVideo.SetActive(false);
		playButtonImage.SetActive(false);
		price.Text = StringsStore.Get("upgrade");
		title.Text = StringsStore.Get("upgradeCoach");
	}

	public void checkUserEnergyAndUpdateBuyButton()
	{
		// The button state changes only once the isRewardVideoShown setting is 1. It is then
		// enabled while energy is below 100: 99 enables it and 100 disables it.
		if (App.Instance().storeManager.settingsStore.retrieve("isRewardVideoShown") == 1)
		{
			setBuyButtonEnable(App.Instance().storeManager.energyManagerService.getCurrentUserEnergy() < 100);
		}
	}

	private void setBuyButtonEnable(bool enable)
	{
		// Turns off the push effect, swaps to the matching green or grey sprite and toggles the
		// tk2dUIItem component in one step.
		buyButton.gameObject.GetComponent<PushDownButton>().enabled = enable;
		if (enable)
		{
			buyButtonSprite.SetSprite("button_green_med_up");
		}
		else
		{
			buyButtonSprite.SetSprite("button_grey_med_up");
		}
		buyButton.enabled = enable;
	}

	public void setPromoVideoTile()
	{
		energyDrink.SetActive(false);
		upgradeCoach.SetActive(false);
		promoVideo.SetActive(true);
		playButtonImage.SetActive(true);
		// Only x changes, to -1.4; y and z are kept from the current local position.
		Vector3 pricePosition = price.gameObject.transform.localPosition;
		pricePosition.x = -1.4f;
		price.gameObject.transform.localPosition = pricePosition;
		price.Text = StringsStore.Get("play");
		title.Text = StringsStore.Get("promoVideo");
		checkUserEnergyAndUpdateBuyButton();
	}

	public override void setData(TileData data)
	{
		tileData = data as EnergyTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public void OnDestroy()
	{
		// Called even for tiles that never subscribed; the same handler instance is passed to
		// remove.
		App.Instance().storeManager.energyManagerService.userEnergyRegenerated.remove(energyRegeneratedHandler);
		tileData = null;
	}
}
