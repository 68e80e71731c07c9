/*
 * Exercises PurchaseManager buying and restoring on a fully initialised app. The constructor sets
 * the invariant culture, points data at a fresh folder, runs App.init and two frames, then swaps
 * in a verification service that accepts every receipt. It also marks the network available,
 * clears stored purchases and records each onItemPurchased report as "state id" text. Tests use
 * Unibiller.completePurchaseForTest to make the billing store hold an item, then compare the
 * reports, the purchase flags and the manager's other events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Boo.Lang;
using Unibill;
using UnityEngine;
using Xunit;

// The purchase job through the program's own join: App.init builds StoreManager and every store
// in a fresh data folder, and the purchases go through its PurchaseManager.
[Collection("Engine")]
public class PurchaseTests : IDisposable
{
    /// <summary>
    /// Store id under which the stickReact item is reported.
    /// </summary>
    private const string shoeStoreId = "com.garteno.sticktennistour.shoe2";

    // Stands for the game server accepting the receipt; the server stand-in itself never does.
    private class AcceptingVerification : IAPVerificationService
    {
        public override void verifyReceipt(string userId, PurchaseEvent purchaseEvent, ICallable successCallback)
        {
            // Passes the same event and callback straight to the success signal, with no request
            // made.
            onVerificationSuccess.dispatch(purchaseEvent, successCallback);
        }
    }

    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "purchase-tests-" + Guid.NewGuid().ToString("N"));
    private readonly PurchaseManager purchases;
    /// <summary>
    /// Fully qualified because the Boo.Lang using also brings a List type into scope.
    /// </summary>
    private readonly System.Collections.Generic.List<string> reports = new System.Collections.Generic.List<string>();

    public PurchaseTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineLoop.reset();
        App app = App.Instance();
        app.init();
        // The start-up's requests (network check, config download) fail here, as offline.
        EngineLoop.runFor(2);
        // Replaced after start-up, so receipts from these tests go through the accepting service.
        app.storeManager.iapVerificationService = new AcceptingVerification();
        NetAvailabiltyService.isAvailable = true;
        purchases = app.storeManager.purchaseStore;
        // Each test starts with no recorded purchases.
        purchases.removeAllPurchases();
        purchases.onItemPurchased.add(new Action<PurchaseManager.PurchaseState, string>((state, id) => reports.Add(state + " " + id)));
    }

    public void Dispose()
    {
        EngineLoop.reset();
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void APurchaseAskedForStaysUnpaid()
    {
        purchases.purchaseItem("stickReact");

        // With nothing completed in the billing store, the request reports Failed under the store
        // id and nothing counts as bought.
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

        // The completed store purchase reports Success. The later purchaseItem call then reports
        // Item_already_purchased instead of buying again, and the state-changed event fires once
        // with true.
        Assert.Equal(new[] { "Success " + shoeStoreId, "Item_already_purchased " + shoeStoreId }, reports);
        Assert.Equal(new[] { true }, stateChanges);
        Assert.True(purchases.isPurchased("stickReact"));
    }

    [Fact]
    public void ARestoreBringsBackWhatTheStoreHolds()
    {
        Unibiller.completePurchaseForTest(shoeStoreId);
        // The billing store keeps the item while the manager's record is reset, so only the
        // restore can bring it back.
        purchases.getPurchaseStore().resetAllPurchases();
        var restored = new System.Collections.Generic.List<bool>();
        purchases.onPurchasesRestored.add(new Action<bool>(restored.Add));

        purchases.restorePurchases("Settings", true);

        Assert.Equal(new[] { true }, restored);
        Assert.Equal(new[] { "Success " + shoeStoreId }, reports);
        Assert.True(purchases.isPurchased("stickReact"));
    }
}
