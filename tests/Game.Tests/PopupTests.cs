/*
 * Drives the promotion bundle popups and the trophy cabinet's detail panel through the engine loop
 * and asserts what they show and what they change. The constructor resets the engine, installs a
 * strings store that echoes ids, and registers prefab builders that attach the components and
 * named children each popup's fields expect. Dispose clears those builders and the scene builders,
 * then deletes this instance's folder. Purchase tests go through purchasing, which builds one
 * static StoreManager on first use and resets it on each call. Tests advance frames with
 * EngineLoop.runFor so deferred work has run before they assert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Unibill;
using UnityEngine;
using Xunit;
using static TestObjects;

// The promotion bundles the menus and finish screens offer, bought through PurchaseManager over the
// billing stand-in, and the trophy cabinet's detail panel. The prefabs carry no art here, so each
// popup is built with the parts its inspector fields name.
[Collection("Engine")]
public class PopupTests : IDisposable
{
    /// <summary>
    /// Store id of the female pack, reported as a completed store purchase in
    /// APackBoughtMakesItsKitRacquetAndShoesOwned.
    /// </summary>
    private const string dominatorStoreIdF = "com.garteno.sticktennistour.dominator_pack_f";

    // Texts show their ids.
    private class IdStrings : StringsStore
    {
        /// <summary>
        /// Returns the id unchanged, so assertions compare against ids such as racquet7Name rather
        /// than translated text.
        /// </summary>
        public override string retrieve(string id)
        {
            return id;
        }
    }

    // Stands for the game server accepting the receipt; the server stand-in itself never does.
    private class AcceptingVerification : IAPVerificationService
    {
        /// <summary>
        /// Dispatches onVerificationSuccess at once with the same event and callback, so the flow
        /// continues without contacting any server.
        /// </summary>
        public override void verifyReceipt(string userId, PurchaseEvent purchaseEvent, Boo.Lang.ICallable successCallback)
        {
            onVerificationSuccess.dispatch(purchaseEvent, successCallback);
        }
    }

    // The billing stand-in keeps every PurchaseManager made listening to it, so the class makes one,
    // over a data folder kept for it.
    private static StoreManager purchaseStores;

    /// <summary>
    /// A new Guid per test instance keeps the trophy test's saved data apart from other runs.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "popup-tests-" + Guid.NewGuid());
    private readonly App app;

    /// <summary>
    /// xUnit builds a fresh instance for each test, so this setup runs before every test; the
    /// Engine collection keeps tests that share EngineLoop's static state from running in parallel.
    /// </summary>
    public PopupTests()
    {
        EngineLoop.reset();
        new IdStrings();
        NetAvailabiltyService.isAvailable = true;
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        app = App.Instance();
        // create resolves its prefab path to this builder, which wires each inspector field to a
        // named child text mesh or button.
        EngineLoop.prefabBuilders["Components/DominatorBundle"] = prefab =>
        {
            DominatorBundle bundle = prefab.AddComponent<DominatorBundle>();
            bundle.racquetTitleValue = text(prefab, "racquetTitle");
            bundle.shoesTitleValue = text(prefab, "shoesTitle");
            bundle.clothesTitle = text(prefab, "clothesTitle");
            bundle.priceValue = text(prefab, "price");
            bundle.savingValue = text(prefab, "saving");
            bundle.buyButton = button(prefab, "buyButton");
            bundle.closeButton = button(prefab, "closeButton");
        };
        // The Message child's CCText is where the first test reads the failure text.
        EngineLoop.prefabBuilders["Components/MessagePopup"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            button(prefab, "okButton");
        };
    }

    public void Dispose()
    {
        EngineLoop.reset();
        // The builder dictionaries are static, so the trophy test's tile, thumbnail and scene
        // builders would otherwise carry into later tests.
        EngineLoop.prefabBuilders.Clear();
        EngineLoop.sceneBuilders.Clear();
        // An IOException is swallowed so teardown cannot fail the test; the shared purchase folder
        // is never deleted because the static StoreManager keeps using it.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    private static tk2dTextMesh text(GameObject parent, string name)
    {
        return child(parent, name).AddComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Pairs a BoxCollider with the tk2dUIItem, as the trophy tile and detail panel below also do.
    /// </summary>
    private static tk2dUIItem button(GameObject parent, string name)
    {
        GameObject go = child(parent, name);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<tk2dUIItem>();
    }

    /// <summary>
    /// The stores are wired before the PurchaseManager, which is built last and handed
    /// purchaseStores.
    /// </summary>
    private StoreManager purchasing(bool female)
    {
        if (purchaseStores == null)
        {
            // A fixed folder name, so every instance's purchases land in the same place the one
            // StoreManager uses.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "popup-tests-purchases");
            purchaseStores = new StoreManager();
            purchaseStores.settingsStore = new SettingsStore();
            // The shipped config is taken as fresh, so nothing is fetched.
            purchaseStores.settingsStore.store("configDownloaded", timestamp.forDate(DateTime.UtcNow));
            purchaseStores.configStore = new ConfigStore(purchaseStores);
            purchaseStores.accountStore = new AccountStore(purchaseStores);
            purchaseStores.iapVerificationService = new AcceptingVerification();
            purchaseStores.purchaseStore = new PurchaseManager(purchaseStores);
        }
        // Without this, the pack bought in APackBoughtMakesItsKitRacquetAndShoesOwned would make
        // hasPurchasedAnything true in the first test.
        purchaseStores.purchaseStore.removeAllPurchases();
        // The player's sex picks the pack variant: false gives M_ ids, true gives F_ ids.
        purchaseStores.accountStore.playerAccount.female = female;
        // Set on every call because the trophy test puts its own StoreManager on the app.
        app.storeManager = purchaseStores;
        return purchaseStores;
    }

    [Fact]
    public void ABundleOffersItsPackAndItsPurchaseStaysUnpaid()
    {
        // The buy click ends in the failure message, and nothing is owned afterward.
        PurchaseManager purchases = purchasing(false).purchaseStore;
        // The main menu's offer.
        PromotionBundleBase bundle = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Dominator, "main menu");
        int closed = 0;
        bundle.promotionClosed.add(() => closed++);
        // One frame lets the bundle fill its texts before they are read.
        EngineLoop.runFor(1);

        // With a male player the purchase id takes the M_ prefix.
        Assert.Equal("M_DominatorPack", bundle.purcahseId);
        Assert.Equal("racquet7Name", bundle.racquetTitleValue.text);
        Assert.Equal("dominatorPackShoesTitle", bundle.shoesTitleValue.text);
        Assert.Equal("dominatorPackClothesTitle", bundle.clothesTitle.text);

        bundle.buyButton.simulateClick();
        EngineLoop.runFor(1);

        Assert.Equal("iapFailedError", app.messagePopup.transform.Find("Message").GetComponent<CCText>().Text);
        Assert.False(purchases.isPurchased("M_7"));
        Assert.False(purchases.isPurchased("ultimaX900R"));
        Assert.False(purchases.hasPurchasedAnything());
        // The wait indicator shown for the purchase is hidden again and kept for the next one.
        Assert.True(app.activityIndicator);
        Assert.Equal(0f, app.activityIndicator.GetComponent<AlphaChannel>().alpha);
        Assert.True(bundle);
        Assert.Equal(0, closed);

        // Closing takes a frame: the count is still 0 right after the click, and only after runFor
        // does it become 1 and the bundle compare false, as a destroyed Unity object does.
        bundle.closeButton.simulateClick();
        Assert.Equal(0, closed);
        EngineLoop.runFor(1);

        Assert.Equal(1, closed);
        Assert.False(bundle);
    }

    [Fact]
    public void ATapOnTheOffersBackgroundClosesItOnlyOnceItIsShown()
    {
        purchasing(false);
        PromotionBundleBase bundle = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Dominator, "main menu");
        int closed = 0, taps = 0;
        bundle.promotionClosed.add(() => closed++);
        // taps counts what reaches backgroundTouched, which shows whether the first tap got
        // through.
        bundle.popUp.backgroundTouched.add(() => taps++);
        tk2dUIItem background = bundle.transform.Find("blockingArea").GetComponent<tk2dUIItem>();

        // While it fades in, the background takes the tap and does nothing.
        background.simulateClick();
        EngineLoop.runFor(1);
        Assert.Equal(0, closed);
        Assert.True(bundle);

        // After a frame the second tap is the only one counted, so the tap during fade-in never
        // reached backgroundTouched.
        background.simulateClick();
        EngineLoop.runFor(1);
        Assert.Equal(1, taps);
        Assert.Equal(1, closed);
        Assert.False(bundle);
    }

    [Fact]
    public void APackBoughtMakesItsKitRacquetAndShoesOwned()
    {
        PurchaseManager purchases = purchasing(true).purchaseStore;

        // Reporting the female pack grants its kit F_7, the ultimaX900R racquet and the
        // stickResponders shoes; the male kit stays unowned and the pack id itself is not
        // recorded.
        Assert.True(Unibiller.completePurchaseForTest(dominatorStoreIdF));

        Assert.True(purchases.isPurchased("F_7"));
        Assert.True(purchases.isPurchased("ultimaX900R"));
        Assert.True(purchases.isPurchased("stickResponders"));
        Assert.False(purchases.isPurchased("M_7"));
        Assert.False(purchases.isPurchased("F_DominatorPack"));
    }

    [Fact]
    public void TheNoneAndPropackOffersShowNothing()
    {
        purchasing(false);

        // These two names return null and leave no bundle behind, as the third assertion checks.
        Assert.Null(PromotionBundleBase.create(PromotionBundleBase.PromotionName.None, "training"));
        Assert.Null(PromotionBundleBase.create(PromotionBundleBase.PromotionName.Propack, "training"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<PromotionBundleBase>());
    }

    [Fact]
    public void TheTrophyCabinetShowsATrophysDetailsAndItsPortrait()
    {
        // Uses its own folder and a fresh StoreManager rather than the shared purchase one.
        Application.persistentDataPath = folder;
        StoreManager storeManager = new StoreManager();
        app.storeManager = storeManager;
        storeManager.offlineSyncService = new OfflineSyncService(app);
        storeManager.settingsStore = new SettingsStore();
        storeManager.accountStore = new AccountStore(storeManager);
        storeManager.playerTourRankStore = new PlayerTourRankStore(storeManager);
        PlayerAccount player = storeManager.accountStore.playerAccount;
        player.playerId = "42";
        player.avatar = new STAvatar { female = false, hairStyle = "short", headGear = CharacterConfig.none };
        // 2014-05-13 16:53:20 UTC; the image host is a closed local port.
        storeManager.accountStore.storeTrophies(new List<STTrophy> { new STTrophy { title = "Open", description = "Won the open", time = 1400000000, gameMode = "tour", image = new TrophyURL("http://127.0.0.1:9/trophy7_hands1@2x.png") } });
        // The portrait's thumbnail model needs no parts here, so its builder adds nothing.
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model3_thumb] = prefab => { };
        EngineLoop.prefabBuilders["Tiles/TrophyTile"] = prefab =>
        {
            prefab.AddComponent<tk2dUIItem>();
            TrophyItemRenderer tile = prefab.AddComponent<TrophyItemRenderer>();
            tile.box = prefab.AddComponent<BoxCollider>();
            tile.time = text(prefab, "time");
            tile.trophyImage = child(prefab, "image").AddComponent<SmartSprite>();
        };
        TrophyDetailPanel panel = null;
        // pushView runs this builder; the controller is kept inactive while its fields are wired
        // and activated last, so Unity calls its Awake only once the fields are set.
        EngineLoop.sceneBuilders["TrophyCabinet"] = () =>
        {
            new GameObject("CharacterPortraitTransform");
            GameObject scroller = new GameObject("Scroller");
            scroller.AddComponent<tk2dUIScrollableArea>();
            GameObject go = new GameObject("TrophyCabinetController");
            go.SetActive(false);
            TrophyCabinet cabinet = go.AddComponent<TrophyCabinet>();
            cabinet.backButton = button(go, "backButton");
            cabinet.viewOnlineButton = button(go, "viewOnline");
            cabinet.rankInfoButton = button(go, "rankInfo");
            cabinet.playerName = text(go, "playerName");
            cabinet.emptyCabinetMessage = text(go, "empty");
            cabinet.trophiesCount = text(go, "count");
            cabinet.playerRank = text(go, "rank");
            GameObject panelObject = child(go, "TrophyDetailPanel");
            // The panel starts hidden; the tile click is what shows it.
            panelObject.SetActive(false);
            panelObject.AddComponent<BoxCollider>();
            panelObject.AddComponent<tk2dUIItem>();
            panel = panelObject.AddComponent<TrophyDetailPanel>();
            panel.title = text(panelObject, "title");
            panel.description = text(panelObject, "description");
            panel.date = text(panelObject, "date");
            panel.gameMode = text(panelObject, "gameMode");
            panel.trophyImage = child(panelObject, "image").AddComponent<SmartSprite>();
            cabinet.trophyDetailPanel = panel;
            go.SetActive(true);
        };

        app.pushView("TrophyCabinet");
        EngineLoop.runFor(1);

        // The portrait arrives through modelCreated.
        Assert.NotNull(GameObject.Find("CharacterPortraitTransform").GetComponentInChildren<CharacterModel>());
        // A click on the single trophy's tile opens the detail panel with that trophy's fields.
        UnityEngine.Object.FindObjectOfType<TrophyItemRenderer>().uiItem.simulateClick();
        EngineLoop.runFor(1);

        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("Open", panel.title.text);
        Assert.Equal("Won the open", panel.description.text);
        Assert.Equal("tour", panel.gameMode.text);
        // The expected date is formatted with the same MM/dd/yy pattern the panel is checked
        // against.
        Assert.Equal(new DateTime(2014, 5, 13).ToString("MM/dd/yy"), panel.date.text);

        // A tap on the panel closes it, as back does; the cabinet stays.
        panel.GetComponent<tk2dUIItem>().simulateClick();
        EngineLoop.runFor(1);

        Assert.False(panel.gameObject.activeSelf);
        // The current view is still the cabinet, so the tap closed only the panel.
        Assert.IsType<TrophyCabinet>(app.currentView);
    }
}
