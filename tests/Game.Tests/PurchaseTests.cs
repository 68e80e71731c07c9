using System;
using System.Collections.Generic;
using System.IO;
using Boo.Lang;
using Unibill;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
    private const string shoeStoreId = "com.garteno.sticktennistour.shoe2";

    // Stands for the game server accepting the receipt; the server stand-in itself never does.
    private class AcceptingVerification : IAPVerificationService
    {
        public override void verifyReceipt(string userId, PurchaseEvent purchaseEvent, ICallable successCallback)
        {
            onVerificationSuccess.dispatch(purchaseEvent, successCallback);
        }
    }

    private readonly PurchaseManager purchases;
    private readonly System.Collections.Generic.List<string> reports = new System.Collections.Generic.List<string>();

    public PurchaseTests()
    {
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        NetAvailabiltyService.isAvailable = true;
        var storeManager = new StoreManager();
        storeManager.configStore = new ConfigStore(storeManager);
        storeManager.accountStore = new AccountStore(storeManager);
        storeManager.iapVerificationService = new AcceptingVerification();
        purchases = new PurchaseManager(storeManager);
        purchases.removeAllPurchases();
        purchases.onItemPurchased.add(new Action<PurchaseManager.PurchaseState, string>((state, id) => reports.Add(state + " " + id)));
    }

    [Fact]
    public void APurchaseAskedForStaysUnpaid()
    {
        purchases.purchaseItem("stickReact");

        Assert.Equal(new[] { "Failed " + shoeStoreId }, reports);
        Assert.False(purchases.isPurchased("stickReact"));
        Assert.False(purchases.hasPurchasedAnything());
    }

    [Fact]
    public void APurchaseTheStoreCompletesIsStoredReportedAndNotSoldAgain()
    {
        var stateChanges = new System.Collections.Generic.List<bool>();
        purchases.purchaseStateChanged.add(new Action<bool>(stateChanges.Add));

        Assert.True(Unibiller.completePurchaseForTest(shoeStoreId));
        purchases.purchaseItem("stickReact");

        Assert.Equal(new[] { "Success " + shoeStoreId, "Item_already_purchased " + shoeStoreId }, reports);
        Assert.Equal(new[] { true }, stateChanges);
        Assert.True(purchases.isPurchased("stickReact"));
    }

    [Fact]
    public void ARestoreBringsBackWhatTheStoreHolds()
    {
        Unibiller.completePurchaseForTest(shoeStoreId);
        purchases.getPurchaseStore().resetAllPurchases();
        var restored = new System.Collections.Generic.List<bool>();
        purchases.onPurchasesRestored.add(new Action<bool>(restored.Add));

        purchases.restorePurchases("Settings", true);

        Assert.Equal(new[] { true }, restored);
        Assert.Equal(new[] { "Success " + shoeStoreId }, reports);
        Assert.True(purchases.isPurchased("stickReact"));
    }
}
