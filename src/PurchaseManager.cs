/*
 * Wraps the Unibill billing plugin: buys and restores in-app products, verifies each receipt
 * through the store manager's verification service, and records the result in an encrypted local
 * purchase store. Control runs from purchaseItem or restorePurchases into Unibill, back through
 * onPurchaseCompleted, then to verifyReceiptWithGarteNo, whose success handler calls whichever
 * callback was chosen: onPurchaseCompleted2, onRestoredPurchaseVerified or
 * unlockAvatarItemSuccessCallback. Two shared flags, isRestoreInProgress and
 * isSilentVerificationInProgress, decide whether the wait indicator shows, whether verification
 * listeners are removed and whether failures open a retry popup. Results go out through three
 * signals: purchaseStateChanged, onItemPurchased and onPurchasesRestored.
 */
using Boo.Lang;
using System;
using System.Collections.Generic;
using SimpleJSON;
using Unibill;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PurchaseManager
{
    private OkContinue retryPopup;
    private MessagePopup restorePopup;
    public Signal1 purchaseStateChanged;
    public Signal2 onItemPurchased;
    public Signal1 onPurchasesRestored;
    private StoreManager storeManager;
    private string restoreInitiatedAt;
    private PurchaseStore storage;
    private readonly double updateInterval;
    private double updateIntervalCounter;
    private int newBallRateInSec;
    private int currentBallCap;
    private bool isInit;
    private bool isRestoreInProgress;
    private bool isSilentVerificationInProgress;
    private Dictionary<string, string> slientVerReceipts;
    private bool unibillInitStarted;
    private bool isSlientRestore;

    /// <summary>
    /// If the inventory resource is missing, construction stops early, so Unibill is never
    /// initialised, isInit stays false and storage stays null.
    /// </summary>
    public PurchaseManager(StoreManager storeManager) {
        var self = this;
        purchaseStateChanged = new Signal1(typeof(bool));
        onItemPurchased = new Signal2(typeof(PurchaseState), typeof(string));
        onPurchasesRestored = new Signal1(typeof(bool));
        updateInterval = 1;
        this.storeManager = storeManager;

        if(Resources.Load("unibillInventory.json") == null) {
            Debug.LogError("Unibill Error: You must define your purchasable inventory within the inventory editor!");
            return;
        }

        self.init();
        storage = new PurchaseStoreEncryptedDb(storeManager.configStore);
    }

    private void init() {
        // Guards against subscribing the Unibill event handlers twice.
        if(unibillInitStarted) {
            return;
        }

        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onPurchaseFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchaseCompleted;
        Unibiller.onPurchaseRefunded += onPurchaseRefunded;
        Unibiller.Initialise(null);
        unibillInitStarted = true;
    }

    private void onBillerReady(UnibillState state) {
        // SUCCESS_WITH_ERRORS still counts as ready, so every store query and purchase method is
        // enabled in that state too.
        if(state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS) {
            Debug.Log("Unibill: onBillerReady:" + state);
            isInit = true;
        } else {
            Debug.LogError("Unibill Error: Unibill could not initialize successfully");
            isInit = false;
        }
    }

    private void onTransactionsRestored(bool success) {
        Debug.Log("Transactions restored.");
        // The flag is cleared before dispatching. While a restore runs, recordPurchase suppresses
        // purchaseStateChanged, so the single dispatch here covers every item restored.
        isRestoreInProgress = false;
        if(success) {
            const string FlurryEvent = "IAP_restored";
            var parameters = new Hash();
            parameters.Add("Item", restoreInitiatedAt);
            FlurryManager.logEvent(FlurryEvent, parameters);
            purchaseStateChanged.dispatch(hasPurchasedAnything());
            onPurchasesRestored.dispatch(true);
            if (!isSlientRestore) {
                App.Instance().hideServerWaitIndicator();
            }
        } else {
            onPurchasesRestored.dispatch(false);
            if (!isSlientRestore) {
                App.Instance().hideServerWaitIndicator();
            }
        }
    }

    private void onPurchaseCompleted(PurchaseEvent e) {
        var self = this;
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);
        Debug.Log(string.Format("{0} has now been purchased {1} times, typeof {2}",e.PurchasedItem.name,Unibiller.GetPurchaseCount(e.PurchasedItem),UnityRuntimeServices.GetTypeOf(e.Receipt)));
        // During a restore, verified receipts only go to storage through
        // onRestoredPurchaseVerified. A fresh purchase first clears the silent flag so that the
        // wait indicator shows and the listeners are removed once verification ends.
        if (!isRestoreInProgress) {
            isSilentVerificationInProgress = false;
            self.verifyReceiptWithGarteNo(e, new CallableDelegate(new Action<PurchaseEvent>(onPurchaseCompleted2)));
        } else {
            self.verifyReceiptWithGarteNo(e, new CallableDelegate(new Action<PurchaseEvent>(onRestoredPurchaseVerified)));
        }
    }

    private void onRestoredPurchaseVerified(PurchaseEvent purchaseEvent) {
        recordPurchase(purchaseEvent.PurchasedItem.Id);
    }

    /// <summary>
    /// Runs only after the receipt has verified. It signals Success, stores the item, and then
    /// reports revenue to AdjustManager, but only for new purchases whose id has a token in
    /// AppConfig.adjustIapTokens.
    /// </summary>
    private void onPurchaseCompleted2(PurchaseEvent purchaseEvent) {
        var self = this;
        var purchaseItemId = purchaseEvent.PurchasedItem.Id;
        onItemPurchased.dispatch(PurchaseState.Success, purchaseItemId);
        self.recordPurchase(purchaseItemId);
        if(purchaseEvent.IsNewPurchase) {
            if(AppConfig.adjustIapTokens.ContainsKey(purchaseItemId)) {
                string token = Convert.ToString(AppConfig.adjustIapTokens[purchaseItemId]);
                double price = (double)purchaseEvent.PurchasedItem.priceInLocalCurrency;
                string currency = purchaseEvent.PurchasedItem.isoCurrencySymbol;
                string receipt_ = purchaseEvent.Receipt;
                string transaction_id = purchaseEvent.TransactionId;
                AdjustManager.PurchaseEvent(token, price, currency, receipt_, transaction_id);
                return;
            }
            Debug.LogError("Purchase: Unable to find adjust purchase event token (purchaseItemId = " + purchaseItemId + ")");
            return;
        }
        Debug.Log("Purchase: Not sending restored purchase to adjust (purchaseItemId = " + purchaseItemId + ")");
    }

    private void onPurchaseCancelled(PurchasableItem item) {
        onItemPurchased.dispatch(PurchaseState.Cancelled, item.Id);
        App.Instance().hideServerWaitIndicator();
    }

    private void onPurchaseFailed(PurchaseFailedEvent @event) {
        onItemPurchased.dispatch(PurchaseState.Failed, @event.PurchasedItem.Id);
        App.Instance().hideServerWaitIndicator();
        const string FlurryEvent = "IAP_failed";
        var parameters = new Hash();
        parameters.Add("Item", @event.PurchasedItem.Id);
        FlurryManager.logEvent(FlurryEvent, parameters);
    }

    private void onPurchaseRefunded(PurchasableItem item) {
        storage.remove(item.Id);
        purchaseStateChanged.dispatch(hasPurchasedAnything());
        App.Instance().hideServerWaitIndicator();
    }

    /// <summary>
    /// purchasableId is a game-side key that AppConfig.IAPIds maps to a store product id. The
    /// method returns an empty string when billing is not ready, the network is down or the product
    /// has no price.
    /// </summary>
    public virtual string getLocalizedProductPrice(string purchasableId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(purchasableId)) {
            var item = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[purchasableId]);
            if(!object.ReferenceEquals(item, null) && item.localizedPriceString != null) {
                return item.localizedPriceString;
            }
        }
        return string.Empty;
    }

    public virtual double getProductPrice(string purchasableId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(purchasableId)) {
            var item = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[purchasableId]);
            if(!object.ReferenceEquals(item, null)) {
                return Convert.ToDouble(item.priceInLocalCurrency);
            }
        }
        return 0;
    }

    /// <summary>
    /// Unlike the price getters above, this one and getLocalizedProductAmount take the store
    /// product id directly, with no AppConfig.IAPIds lookup.
    /// </summary>
    public virtual string getLocalizedProductCurrency(string iAppId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(iAppId)) {
            var item = Unibiller.GetPurchasableItemById(iAppId);
            if (!object.ReferenceEquals(item, null)) {
                return item.isoCurrencySymbol;
            }
        }
        return null;
    }

    public virtual float getLocalizedProductAmount(string iAppId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(iAppId)) {
            var item = Unibiller.GetPurchasableItemById(iAppId);
            if (!object.ReferenceEquals(item, null)) {
                return (float)item.priceInLocalCurrency;
            }
        }
        return 0;
    }

    public virtual PurchaseStore getPurchaseStore() {
        return storage;
    }

    /// <summary>
    /// Removes every occurrence of the ISO code from the price string. For example, "USD 0.99" with
    /// "USD" gives " 0.99", and the leading space is kept.
    /// </summary>
    public virtual string getLocalizedProductPriceWithoutCountryName(string purchasableId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(purchasableId)) {
            var item = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[purchasableId]);
            if(!object.ReferenceEquals(item, null) && item.localizedPriceString != null && item.isoCurrencySymbol != null) {
                return item.localizedPriceString.Replace(item.isoCurrencySymbol, string.Empty);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Asks Unibill's own purchase count, not the local store. It returns false when billing is not
    /// ready or the device is offline.
    /// </summary>
    public virtual bool isPurchasedFromUnibill(string purchasableId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(purchasableId)) {
            var item = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[purchasableId]);
            if(!object.ReferenceEquals(item, null)) {
                return Unibiller.GetPurchaseCount(item as PurchasableItem) > 0;
            }
        }
        return false;
    }

    public virtual string getReceiptFromUnibill(string purchasableId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(purchasableId)) {
            var item = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[purchasableId]);
            if(!object.ReferenceEquals(item, null)) {
                return item.receipt;
            }
        }
        return null;
    }

    /// <summary>
    /// The three default items always count as owned. Every other id is answered from local
    /// storage, not from Unibill.
    /// </summary>
    public virtual bool isPurchased(string purchasableId) {
        if(purchasableId.Equals("stickBasic") || purchasableId.Equals("standard") || purchasableId.Equals("M_F_standard"))
            return true;
        var self = this;
        return self.getPurchased((string)AppConfig.IAPIds[purchasableId]);
    }

    /// <summary>
    /// Queues a receipt for silent verification, keyed by store product id. This happens only when
    /// local storage does not mark the item as owned and Unibill still holds a non-empty receipt
    /// for it. The dictionary is created lazily because removeAllPurchases sets it to null.
    /// </summary>
    private void checkAvatarItemStatus(string purchasableId) {
        if(purchasableId.Equals("stickBasic") || purchasableId.Equals("standard") || purchasableId.Equals("M_F_standard"))
            return;
        if(object.ReferenceEquals(slientVerReceipts, null)) {
            slientVerReceipts = new Dictionary<string, string>();
        }
        var self = this;
        if(!self.getPurchased((string)AppConfig.IAPIds[purchasableId])) {
            var receipt = getReceiptFromUnibill(purchasableId);
            if(!string.IsNullOrEmpty(receipt)) {
                slientVerReceipts[(string)AppConfig.IAPIds[purchasableId]] = receipt;
            }
        }
    }

    /// <summary>
    /// Sets the silent flag first, so these verifications show no wait indicator and their failures
    /// drop the receipt instead of opening the retry popup.
    /// </summary>
    public virtual void unlockAvatarItems(STAvatar stAvatar) {
        var self = this;
        isSilentVerificationInProgress = true;
        self.checkAvatarItemStatus(stAvatar.shoes);
        self.checkAvatarItemStatus(stAvatar.racquet);
        self.checkAvatarItemStatus(stAvatar.clothes);
        if(!object.ReferenceEquals(slientVerReceipts, null) && slientVerReceipts.Count > 0) {
            // Loops over a copy of the keys, so receipts that callbacks remove from
            // slientVerReceipts during the loop do not disturb it.
            var productIds = new System.Collections.Generic.List<string>(slientVerReceipts.Keys);
            foreach(var productId in productIds) {
                var item = Unibiller.GetPurchasableItemById(productId);
                var receipt = slientVerReceipts[productId];
                // The rebuilt event is marked as not new, so it carries no transaction.
                var purchaseEvent = new PurchaseEvent(item, false, receipt, string.Empty);
                self.verifyReceiptWithGarteNo(purchaseEvent, new CallableDelegate(new Action<PurchaseEvent>(unlockAvatarItemSuccessCallback)));
            }
            productIds.Clear();
        }
    }

    /// <summary>
    /// Writes straight to storage, which skips bundle expansion and the purchaseStateChanged
    /// dispatch done in recordPurchase.
    /// </summary>
    private void unlockAvatarItemSuccessCallback(PurchaseEvent purchaseEvent) {
        var self = this;
        var productId = purchaseEvent.PurchasedItem.Id;
        storage.purchase(productId);
        self.silentVerRemoveHandlers(productId);
    }

    /// <summary>
    /// Once the last pending receipt is answered, whether it passed or failed, the verification
    /// listeners are removed and silent mode ends. Any exception here is swallowed, for example
    /// when removeAllPurchases has already set the dictionary to null.
    /// </summary>
    private void silentVerRemoveHandlers(string productId) {
        var self = this;
        try {
            slientVerReceipts.Remove(productId);
            if (slientVerReceipts.Count == 0 && isSilentVerificationInProgress) {
                self.removeReceiptVerificationListeners();
                isSilentVerificationInProgress = false;
            }
        } catch(Exception) {
        }
    }

    public virtual void restorePurchases(string restoreInitiatedAt) {
        restorePurchases(restoreInitiatedAt, false);
    }

    /// <summary>
    /// Does nothing, and dispatches nothing, when billing is not ready or the device is offline. A
    /// silent restore hides the wait indicator, and onTransactionsRestored checks the same stored
    /// flag.
    /// </summary>
    public virtual void restorePurchases(string restoreInitiatedAt, bool isSlientRestore) {
        if(isInit && NetAvailabiltyService.isAvailable) {
            this.restoreInitiatedAt = restoreInitiatedAt;
            this.isSlientRestore = isSlientRestore;
            if (!isSlientRestore) {
                App.Instance().showServerWaitIndicator();
            }
            isRestoreInProgress = true;
            Unibiller.restoreTransactions();
        }
    }

    /// <summary>
    /// Checks run in this order. An already owned non-consumable reports Item_already_purchased
    /// without contacting the store. A known item starts a purchase. An unknown one reports
    /// Item_Not_Found. Not ready or offline reports Error. Each signal carries the store product
    /// id, not purchasableId.
    /// </summary>
    public virtual void purchaseItem(string purchasableId) {
        if(isInit && NetAvailabiltyService.isAvailable && !string.IsNullOrEmpty(purchasableId)) {
            var item = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[purchasableId]);
            if(!object.ReferenceEquals(item, null) && item.PurchaseType == PurchaseType.NonConsumable && isPurchasedFromUnibill(purchasableId)) {
                onItemPurchased.dispatch(PurchaseState.Item_already_purchased, AppConfig.IAPIds[purchasableId]);
                return;
            }
            if(!object.ReferenceEquals(item, null)) {
                App.Instance().showServerWaitIndicator();
                Unibiller.initiatePurchase(item as PurchasableItem, string.Empty);
                return;
            }
            onItemPurchased.dispatch(PurchaseState.Item_Not_Found, AppConfig.IAPIds[purchasableId]);
            return;
        }
        onItemPurchased.dispatch(PurchaseState.Error, AppConfig.IAPIds[purchasableId]);
    }

    /// <summary>
    /// Removes three setting keys and then every purchase record.
    /// </summary>
    public virtual void flush() {
        storage.remove("TokensForTournament");
        storage.remove("WildCardsForTournament");
        storage.remove("energyDrinkKey");
        removeAllPurchases();
    }

    /// <summary>
    /// Clears Unibill's transactions and local storage, then ends any silent verification, so
    /// pending receipts and listeners are dropped together.
    /// </summary>
    public virtual void removeAllPurchases() {
        var self = this;
        Unibiller.clearTransactions();
        storage.resetAllPurchases();
        self.removeReceiptVerificationListeners();
        isSilentVerificationInProgress = false;
        if(slientVerReceipts != null) {
            slientVerReceipts.Clear();
            slientVerReceipts = null;
        }
    }

    private bool getPurchased(string id) {
        return storage.isPurchased(id);
    }

    /// <summary>
    /// A bundle's IAP id is not stored itself. Instead, the clothes, racquet and shoe it contains
    /// are stored. The loop does not break, so every bundle that shares the id expands.
    /// </summary>
    private void recordPurchase(string id) {
        bool isBundle = false;
        foreach(var bundle in PromotionBundleBase.promotionNames) {
            if(id.Equals(PromotionBundleBase.getIAPId(bundle))) {
                var clotheId = PromotionBundleBase.clotheId(bundle);
                var racquetId = PromotionBundleBase.racquetId(bundle);
                var shoeId = PromotionBundleBase.shoeId(bundle);
                storage.purchase((string)AppConfig.IAPIds[clotheId]);
                storage.purchase((string)AppConfig.IAPIds[racquetId]);
                storage.purchase((string)AppConfig.IAPIds[shoeId]);
                isBundle = true;
            }
        }
        if(!isBundle)
        storage.purchase(id);
        if(!isRestoreInProgress) {
            purchaseStateChanged.dispatch(hasPurchasedAnything());
        }
    }

    public virtual bool hasPurchasedAnything() {
        return (bool)storage.purchaseMade;
    }

    public virtual object isFirstPurchase() {
        return storage.isFirstPurchaseMade;
    }

    /// <summary>
    /// Adds the success and failure listeners on each call and passes successCallback through the
    /// service, so the handlers know which follow-up to run. The wait indicator appears only for
    /// ordinary purchases.
    /// </summary>
    private void verifyReceiptWithGarteNo(PurchaseEvent purchaseEvent, ICallable successCallback) {
        if(!isRestoreInProgress && !isSilentVerificationInProgress) {
            App.Instance().showServerWaitIndicator();
        }
        storeManager.iapVerificationService.onVerificationSuccess.add(new CallableDelegate(new Action<PurchaseEvent, ICallable>(receiptVerificationSuccess)));
        storeManager.iapVerificationService.onVerificationFailed.add(new CallableDelegate(new Action<PurchaseEvent, ICallable, string, bool>(receiptVerificationFailure)));
        storeManager.iapVerificationService.verifyReceipt((storeManager.accountStore.retrievePlayer().playerId), purchaseEvent, successCallback);
    }

    /// <summary>
    /// During a restore or a silent verification the listeners stay registered, because more
    /// receipts may still be answered.
    /// </summary>
    private void receiptVerificationSuccess(PurchaseEvent purchaseEvent, ICallable successCallback) {
        var self = this;
        if(!isRestoreInProgress && !isSilentVerificationInProgress) {
            self.removeReceiptVerificationListeners();
        }
        if(!object.ReferenceEquals(successCallback, null)) {
            successCallback.Call(new object[] {
                purchaseEvent
            });
        }
        if(!isRestoreInProgress && !isSilentVerificationInProgress) {
            App.Instance().hideServerWaitIndicator();
        }
    }

    /// <summary>
    /// Silent failures just drop the receipt. Otherwise the message comes from the error key when
    /// the error is known, falls back to the generic text when that lookup is empty, and is shown
    /// in a retry popup holding the same event and callback.
    /// </summary>
    private void receiptVerificationFailure(PurchaseEvent purchaseEvent, ICallable successCallback, string error, bool isKnownError) {
        var self = this;
        if(isSilentVerificationInProgress) {
            self.silentVerRemoveHandlers(purchaseEvent.PurchasedItem.Id);
            return;
        }
        if(!isRestoreInProgress)
            self.removeReceiptVerificationListeners();
        App.Instance().hideServerWaitIndicator();
        string message = null;
        if(isKnownError) {
            message = StringsStore.Get(error);
        }
        if(string.IsNullOrEmpty(message)) {
            message = StringsStore.Get("receiptVerificationUnknownError");
        }
        self.showRetryPopup(message, purchaseEvent, successCallback);
    }

    /// <summary>
    /// New wrapper instances can still remove the registered ones, because CallableDelegate
    /// equality compares the wrapped delegates.
    /// </summary>
    private void removeReceiptVerificationListeners() {
        storeManager.iapVerificationService.onVerificationSuccess.remove(new CallableDelegate(new Action<PurchaseEvent, ICallable>(receiptVerificationSuccess)));
        storeManager.iapVerificationService.onVerificationFailed.remove(new CallableDelegate(new Action<PurchaseEvent, ICallable, string, bool>(receiptVerificationFailure)));
    }

    /// <summary>
    /// Holds the event and callback so that a retry re-runs the same verification with the same
    /// follow-up.
    /// </summary>
    [Serializable]
	internal class RetryContext {
	    internal PurchaseEvent purchaseEvent;
        internal ICallable successCallback;
	}

    [Serializable]
	internal class RetryAction {
	    internal PurchaseManager manager;
        internal PurchaseManager.RetryContext context;

		public RetryAction(PurchaseManager manager, PurchaseManager.RetryContext context) {
			this.manager = manager;
			this.context = context;
		}

		/// <summary>
		/// Starts verification again, which adds the listeners again, then frees the popup slot.
		/// </summary>
		public void Invoke() {
			manager.verifyReceiptWithGarteNo(context.purchaseEvent, context.successCallback);
			manager.retryPopup = null;
		}
	}

    /// <summary>
    /// Adapts a delegate to ICallable. Call forwards the argument array through DynamicInvoke, and
    /// equality and hashing follow the wrapped delegate.
    /// </summary>
    private class CallableDelegate : ICallable {
        private readonly Delegate target;

        public CallableDelegate(Delegate target) {
            this.target = target;
        }

        public object Call(object[] args) {
            return target.DynamicInvoke(args);
        }

        public override bool Equals(object obj) {
            var other = obj as CallableDelegate;
            return other != null && target.Equals(other.target);
        }

        public override int GetHashCode() {
            return target.GetHashCode();
        }
    }

    private void showRetryPopup(string message, PurchaseEvent purchaseEvent, ICallable successCallback) {
        var context = new PurchaseManager.RetryContext();
        context.purchaseEvent = purchaseEvent;
        context.successCallback = successCallback;
        // Only one retry popup exists at a time. A failure that arrives while one is open is not
        // shown, and its context is dropped.
        if(retryPopup == null) {
            retryPopup = OkContinue.create(true);
            retryPopup.ok.addOnce(new CallableDelegate(new Action(new PurchaseManager.RetryAction(this, context).Invoke)));
            retryPopup.cancel.addOnce(new CallableDelegate(new Action(delegate {
                var self = this;
             // Cancelling during a restore reports the restore as failed, which clears the restore
             // flag and hides the indicator.
             if(isRestoreInProgress) {
                self.onTransactionsRestored(false);
             }
             retryPopup = null;})));
            retryPopup.show(string.Empty, message, StringsStore.Get("receiptVerificationRetry"), StringsStore.Get("receiptVerificationCancel"));
        }
    }

    private void showRestorePrompt() {
        // Shows at most one prompt. Pressing OK destroys its object and frees the field.
        if(restorePopup == null) {
            restorePopup = MessagePopup.create(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
            restorePopup.ok.addOnce(new CallableDelegate(new Action(delegate {
             UnityEngine.Object.Destroy(restorePopup.gameObject);
             restorePopup = null;})));
        }
    }

    /// <summary>
    /// Outcomes sent through onItemPurchased together with the store product id.
    /// </summary>
    [Serializable]
    public enum PurchaseState
    {
        Success,
        Cancelled,
        Failed,
        Item_Not_Found,
        Error,
        Item_already_purchased
    }

    /// <summary>
    /// Marks the user "Paid" as soon as one entry's productId is a valid IAP id. A null array, or
    /// no match, leaves the saved segment unchanged.
    /// </summary>
    public virtual void saveUserSegment(JSONArray segment) {
        if(segment == null)
            return;
        foreach(var node in segment) {
            var entry = (JSONClass)node;
            if(AppConfig.isValidIAPId((string)entry["productId"])) {
                storage.saveUserSegment("Paid");
                break;
            }
        }
    }

    public virtual string userSegment {
        get {
            return (string)storage.userSegment;
        }
    }
}
