using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A popup offering a pack (a kit, a racquet and shoes, for the player's gender) for one purchase.
/// The subclass sets purcahseId (the pack's local id, e.g. "M_ElitePack") before start and fills the
/// titles. The base shows the price and the saving against buying the three items alone, buys through
/// PurchaseManager, and closes on its close button, on a touch outside or once bought. promotionClosed
/// is dispatched when the popup has gone, so the screen that opened it can go on.
/// </summary>
[Serializable]
public class PromotionBundleBase : MonoBehaviour
{
	/// <summary>
	/// The four packs first: a random pick among them is Random.Range(0,4).
	/// </summary>
	public enum PromotionName
	{
		Propack,
		Elite,
		Dominator,
		Beacher,
		None
	}

	public static readonly PromotionName[] promotionNames = { PromotionName.Propack, PromotionName.Elite, PromotionName.Dominator, PromotionName.Beacher };

	// Each pack's local id without the gender prefix, and its kit number (with the prefix it is a
	// clothes id), racquet id and shoe id.
	private static readonly Dictionary<PromotionName, string[]> packs = new Dictionary<PromotionName, string[]>
	{
		{ PromotionName.Propack, new[] { "Propack", "3", "proPower", "stickReact" } },
		{ PromotionName.Elite, new[] { "ElitePack", "5", "ultimaGS5", "stickSpeed" } },
		{ PromotionName.Dominator, new[] { "DominatorPack", "7", "ultimaX900R", "stickResponders" } },
		{ PromotionName.Beacher, new[] { "BeacherPack", "9", "ultimaX900", "stickResponders" } }
	};

	// The pack a subclass shows; each subclass declares its own.
	protected static PromotionName promotionPackName = PromotionName.None;

	public PopUp popUp;
	public string purcahseId;
	public tk2dTextMesh racquetTitleValue;
	public tk2dTextMesh shoesTitleValue;
	public tk2dTextMesh clothesTitle;
	public tk2dTextMesh priceValue;
	public tk2dTextMesh savingValue;
	public tk2dUIItem buyButton;
	public tk2dUIItem closeButton;
	public readonly Signal0 promotionClosed = new Signal0();

	// The analytics label of the screen that opened it.
	private string gameMode;

	/// <summary>
	/// Shows the pack's popup, or gives null for None and for the Propack, which has no popup.
	/// </summary>
	public static PromotionBundleBase create(PromotionName name, string gameMode)
	{
		PromotionBundleBase bundle = null;
		if (name == PromotionName.Elite) bundle = ElitePackBundle.create();
		else if (name == PromotionName.Dominator) bundle = DominatorBundle.create();
		else if (name == PromotionName.Beacher) bundle = BeacherPackBundle.create();
		if (bundle != null) bundle.gameMode = gameMode;
		return bundle;
	}

	/// <summary>
	/// The store product id of the pack for the player's gender.
	/// </summary>
	public static string getIAPId(PromotionName name)
	{
		return (string)AppConfig.IAPIds[(isFemale() ? "F_" : "M_") + packs[name][0]];
	}

	public static string clotheId(PromotionName name)
	{
		return (isFemale() ? "F_" : "M_") + packs[name][1];
	}

	public static string racquetId(PromotionName name)
	{
		return packs[name][2];
	}

	public static string shoeId(PromotionName name)
	{
		return packs[name][3];
	}

	protected static bool isFemale()
	{
		return App.Instance().storeManager.accountStore.retrievePlayer().female;
	}

	public virtual string getPromotionName()
	{
		return string.Empty;
	}

	public virtual void start()
	{
		buyButton.OnClick += buy;
		closeButton.OnClick += close;
		popUp.backgroundTouched.add(close);
	}

	protected void setData(PromotionName name)
	{
		priceValue.text = App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(purcahseId);
	}

	/// <summary>
	/// Shows how much cheaper the pack is than its three items bought alone, rounded to a whole
	/// percent; nothing while the store gives no prices.
	/// </summary>
	protected void computeSavingPercentage(PromotionName name)
	{
		PurchaseManager store = App.Instance().storeManager.purchaseStore;
		double separately = store.getProductPrice(clotheId(name)) + store.getProductPrice(racquetId(name)) + store.getProductPrice(shoeId(name));
		double price = store.getProductPrice(purcahseId);
		savingValue.text = separately > 0 ? Math.Round((1 - price / separately) * 100) + "%" : string.Empty;
	}

	private Hash analytics()
	{
		Hash parameters = new Hash();
		parameters.Add("Game Mode", gameMode);
		parameters.Add("Item", AppConfig.IAPIds[purcahseId]);
		return parameters;
	}

	private void buy()
	{
		PurchaseManager store = App.Instance().storeManager.purchaseStore;
		store.onItemPurchased.add(new Action<PurchaseManager.PurchaseState, string>(purchaseFinished));
		store.purchaseItem(purcahseId);
		FlurryManager.logEvent(string.Format(Id.flurryIAP_promotion_initiated, getPromotionName()), analytics());
	}

	private void purchaseFinished(PurchaseManager.PurchaseState state, string iapId)
	{
		App app = App.Instance();
		app.storeManager.purchaseStore.onItemPurchased.remove(new Action<PurchaseManager.PurchaseState, string>(purchaseFinished));
		if (state == PurchaseManager.PurchaseState.Success)
		{
			FlurryManager.logEvent(string.Format(Id.flurryIAP_promotion_confirmed, getPromotionName()), analytics());
			GAManager.logPurchase(gameMode, "Promotion", iapId);
			close();
		}
		else if (state == PurchaseManager.PurchaseState.Cancelled)
			FlurryManager.logEvent(string.Format(Id.flurryIAP_promotion_cancelled, getPromotionName()), analytics());
		else if (state == PurchaseManager.PurchaseState.Failed)
			app.messagePopup.show(StringsStore.Get("iapFailedError"));
		else if (state == PurchaseManager.PurchaseState.Item_Not_Found)
			app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
		else if (state == PurchaseManager.PurchaseState.Error)
			app.messagePopup.show(StringsStore.Get("iapInternalError"));
		else if (state == PurchaseManager.PurchaseState.Item_already_purchased)
			app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
	}

	/// <summary>
	/// The buttons stop answering at once; the popup is destroyed after its fade out.
	/// </summary>
	private void close()
	{
		buyButton.OnClick -= buy;
		closeButton.OnClick -= close;
		popUp.backgroundTouched.remove(close);
		App.Instance().storeManager.purchaseStore.onItemPurchased.remove(new Action<PurchaseManager.PurchaseState, string>(purchaseFinished));
		popUp.hideComplete.addOnce(() =>
		{
			promotionClosed.dispatch();
			Destroy(gameObject);
		});
		popUp.hide();
	}
}
