/*
 * Side-bar panel that offers the next coach tier for in-app purchase. prepare() asks the coach
 * service for the next available coach, maps its tier to a product id and fills in the description
 * and localized price. start() and stop() attach and detach the close and buy handlers. Buying
 * logs analytics, subscribes to the store's purchase signal and starts the purchase. The callback
 * unsubscribes, then updates the coach on success or shows an error message for each failure
 * state.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BuyCoachPanel : SideViewContainer
{
    public CCText detailText;

    public TextMesh buyButtonText;

    public tk2dUIItem coachBuyButton;

    public Vector3 initialPosition;

    public tk2dSprite coach;

    /// <summary>
    /// Null when no coach is left to buy; prepare then leaves the texts as they are and buyCoach
    /// does nothing.
    /// </summary>
    private Coach nextAvailableCoach;

    /// <summary>
    /// Stays null for any tier other than Semi-pro, Pro or Expert, and buyCoach then skips the
    /// purchase.
    /// </summary>
    private string nextCoachInAppId;

    public BuyCoachPanel()
    {
    }

    public override void prepare()
    {
        BuyCoachPanel buyCoachPanel = this;
        base.prepare();
        base.gameObject.transform.localPosition = initialPosition;
        animatedPosition.x = 12;
        menuSideBar.setBackMenu(SideBarBackMenu.EnergyPanel);
        nextAvailableCoach = app.storeManager.coachService.checkNextAvailableCoachToPurchase();
        if (nextAvailableCoach != null)
        {
            buyCoachPanel.setAvailableCoachInappId(nextAvailableCoach.tier);
            // The description key is built from the tier, e.g. tier "Pro" reads "ProCoachDetail".
            detailText.Text = StringsStore.Get(string.Format("{0}CoachDetail", nextAvailableCoach.tier));
            buyButtonText.text = string.Format("{0} {1}", StringsStore.Get("buy"), app.storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(nextCoachInAppId));
        }
    }

    public override void start()
    {
        base.start();
        ((SignalBase)menuSideBar.onSideBarClosePressed).add(new CompilerGenerated.Callable(onSideCloseButtonPressed));
        coachBuyButton.OnClick += new System.Action(buyCoach);
    }

    public override void stop()
    {
        ((SignalBase)menuSideBar.onSideBarClosePressed).remove(new CompilerGenerated.Callable(onSideCloseButtonPressed));
        coachBuyButton.OnClick -= new System.Action(buyCoach);
        base.stop();
    }
    private void onSideCloseButtonPressed()
    {
        // The string names the method run when the animation ends, so renaming
        // menuAnimationCompleted breaks the close path.
        base.animateOutOfSidebar(39, "menuAnimationCompleted");
    }
    private void menuAnimationCompleted()
    {
        menuSideBar.loadPreviousMenu();
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Tier names must match exactly, including case and hyphen; any other value leaves the current
    /// id in place.
    /// </summary>
    private void setAvailableCoachInappId(string nextCoachTier)
    {
        string str = nextCoachTier;
        if (str == "Semi-pro")
        {
            nextCoachInAppId = "semiProCoach";
        }
        else
        {
            if (str == "Pro")
            {
                nextCoachInAppId = "proCoach";
            }
            else
            {
                if (str == "Expert")
                {
                    nextCoachInAppId = "expertCoach";
                }
            }
        }
    }

    private void buyCoach()
    {
        if (nextAvailableCoach != null)
        {
            string str = "IAP_tapped";
            Hash hash = new Hash();
            // viewData must contain "Game Mode"; the same entry is reported again when the
            // purchase starts.
            hash.Add("Game Mode", viewData["Game Mode"]);
            hash.Add("Days since install", timestamp.daysElapsedSince((uint)app.storeManager.settingsStore.retrieve("installDate")));
            hash.Add("Minutes in session", FlurryManager.getMinutesInSession());
            FlurryManager.logEvent(str, hash);
            // The tap is logged even when no product id was found.
            if (nextCoachInAppId != null)
            {
                ((SignalBase)app.storeManager.purchaseStore.onItemPurchased).add(new CompilerGenerated.PurchaseStateCallable(onCoachPurchaseCallBack));
                app.storeManager.purchaseStore.purchaseItem(nextCoachInAppId);
                string str1 = "IAP_coach_initiated";
                Hash hash1 = new Hash();
                hash1.Add("Game Mode", viewData["Game Mode"]);
                hash1.Add("Item", AppConfig.IAPIds[nextCoachInAppId]);
                hash1.Add("Upsell", false);
                FlurryManager.logEvent(str1, hash1);
            }
        }
    }

    private void onCoachPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
    {
        ((SignalBase)app.storeManager.purchaseStore.onItemPurchased).remove(new CompilerGenerated.PurchaseStateCallable(onCoachPurchaseCallBack));
        if (status == PurchaseManager.PurchaseState.Success)
        {
            app.storeManager.coachService.setSyncRequired(true);
            app.storeManager.coachService.updatePlayerCoach();
            string str = "IAP_coach_confirmed";
            Hash hash = new Hash();
            hash.Add("Item", IapId);
            FlurryManager.logEvent(str, hash);
            // "gaMode" may hold a non-string, so it is coerced before being passed to GAManager.
            object item = viewData["gaMode"];
            if (!(item is string))
            {
                item = RuntimeServices.Coerce(item, typeof(string));
            }
            GAManager.logPurchase((string)item, "Coach", IapId);
            // Closes the panel through the side bar after a successful purchase.
            menuSideBar.sideBarButtonClicked();
        }
        else
        {
            if (status == PurchaseManager.PurchaseState.Failed)
            {
                app.messagePopup.show(StringsStore.Get("iapFailedError"));
            }
            else
            {
                if (status == PurchaseManager.PurchaseState.Item_Not_Found)
                {
                    app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
                }
                else
                {
                    if (status == PurchaseManager.PurchaseState.Error)
                    {
                        app.messagePopup.show(StringsStore.Get("iapInternalError"));
                    }
                    else
                    {
                        if (status == PurchaseManager.PurchaseState.Item_already_purchased)
                        {
                            app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
                        }
                        else
                        {
                            // Cancellation is only logged; any state not listed here is ignored.
                            if (status == PurchaseManager.PurchaseState.Cancelled)
                            {
                                string str1 = "IAP_coach_cancelled";
                                Hash hash1 = new Hash();
                                hash1.Add("Item", IapId);
                                FlurryManager.logEvent(str1, hash1);
                            }
                        }
                    }
                }
            }
        }
    }
}
