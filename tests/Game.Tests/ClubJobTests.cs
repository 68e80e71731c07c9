using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestObjects;

// The club house, shop, ranking, friends and settings screens, each followed from its screen through the
// stores as StoreManager.init builds them over a fresh data folder. The project ships no scenes or prefab
// art, so each scene and prefab is built here with the parts its inspector fields and lookups name.
[Collection("Engine")]
public class ClubJobTests : IDisposable
{
    /// <summary>
    /// A GUID in hex without dashes makes each test's folder unique, so stores saved by one test
    /// are never read by another; Dispose deletes it.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "club-job-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The messages of Error and Exception log lines, gathered by logged during the test.
    /// </summary>
    private readonly List<string> errors = new List<string>();
    private readonly App app;
    /// <summary>
    /// The value seen at construction; Dispose writes it back, so whatever a test leaves there is
    /// undone.
    /// </summary>
    private readonly string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
    /// <summary>
    /// Set only by tests that talk to the server; Dispose kills it if it is still running.
    /// </summary>
    private System.Diagnostics.Process server;

    public ClubJobTests()
    {
        // Reset first so objects left over from an earlier test do not turn up in
        // FindObjectOfType.
        EngineLoop.reset();
        Application.persistentDataPath = folder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        // Saved data goes to the fresh folder; streaming assets and Resources come from the copies
        // beside the test assembly.
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // The game starts out online; the find-friend test turns this off to watch an answer turn
        // it back on.
        NetAvailabiltyService.isAvailable = true;
        Debug.logged += logged;
        // The popups get only the children the tests read or click: MessagePopup's text and OK
        // button, and OkContinue's title, message and two buttons, each with a label.
        EngineLoop.prefabBuilders["Components/MessagePopup"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            child(prefab, "okButton").AddComponent<tk2dUIItem>();
        };
        EngineLoop.prefabBuilders["Components/OkContinue"] = prefab =>
        {
            child(prefab, "Title").AddComponent<CCText>();
            child(prefab, "Message").AddComponent<CCText>();
            foreach (string name in new[] { "OkButton", "CancelButton" })
            {
                GameObject button = child(prefab, name);
                button.AddComponent<tk2dUIItem>();
                child(child(button, "graphic"), "cctext").AddComponent<CCText>();
            }
        };
        // The four club tiles only need a tk2dUIItem to be clickable.
        foreach (string tile in new[] { "Clothing", "Racquet", "Shoe", "Friend" })
            EngineLoop.prefabBuilders["Tiles/ClubTile" + tile] = prefab => prefab.AddComponent<tk2dUIItem>();
        app = App.Instance();
        // App.Instance is shared across tests, so each test gives it a new StoreManager
        // initialised over its own folder.
        app.storeManager = new StoreManager();
        app.storeManager.init(app);
        // Nothing is owned, here or in the billing stand-in.
        app.storeManager.purchaseStore.removeAllPurchases();
        AccountStore accounts = app.storeManager.accountStore;
        // The signed-in player; the club house shows the last name upper-cased and the tests check
        // for that.
        accounts.savePlayer(new STPlayer { playerId = "42", displayName = "Ann Smith", firstName = "Ann", lastName = "Smith" });
        // The shop tests expect this avatar to wear the standard kit, racquet and shoes at the
        // start.
        accounts.switchAvatar(false);
    }

    public void Dispose()
    {
        // Only a server still running is killed; one that has exited needs nothing.
        if (server != null && !server.HasExited) server.Kill();
        // Every static setting the tests changed is put back: server URL, server URLs, log hook,
        // network and figure signals, engine objects and builders.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        Server.clearUrls();
        Debug.logged -= logged;
        NetAvailabiltyService.netAvailable.removeAll();
        CharacterModel.modelCreated.removeAll();
        CharacterModel.modelCreatedMultiple.removeAll();
        EngineLoop.reset();
        EngineLoop.prefabBuilders.Clear();
        EngineLoop.sceneBuilders.Clear();
        // Deleting can fail on a file still open; the IOException is ignored so cleanup never
        // fails a test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    private void logged(LogType type, string message)
    {
        // Only errors and exceptions count; warnings and plain logs do not fail a test.
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
    }

    // A component as its inspector sets it up: every object a game component refers to is a child of
    // it, set up the same way; a reference back to a component it sits under is left empty.
    private static void fill(Component component)
    {
        // Only the game's own components are filled; engine and plug-in components keep their
        // defaults, which also ends the recursion.
        if (component.GetType().Assembly != typeof(App).Assembly) return;
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field already holding an object is kept. The implicit bool of UnityEngine.Object
            // is false for destroyed objects, so those are filled again.
            if (field.GetValue(component) is UnityEngine.Object set && set) continue;
            // Only GameObject and Component fields are objects fill can make; strings, numbers and
            // other fields are left as they are.
            if (field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType)) continue;
            // A field whose type sits on this object or one above it refers back up the tree;
            // filling it would add that type below, whose own fields would add this one again,
            // without end.
            if (above(component.transform, field.FieldType)) continue;
            // The child is named after the field, e.g. a field okButton gives a child okButton, so
            // lookups by field name find it.
            GameObject part = child(component.gameObject, field.Name);
            if (field.FieldType == typeof(GameObject)) field.SetValue(component, part);
            else if (field.FieldType == typeof(Transform)) field.SetValue(component, part.transform);
            else
            {
                // Any other component type is added and filled in turn, so nested panels come out
                // whole.
                Component added = part.AddComponent(field.FieldType);
                field.SetValue(component, added);
                fill(added);
            }
        }
    }

    private static bool above(Transform transform, Type type)
    {
        // Engine types never count as above; otherwise every Transform field would match the
        // object's own Transform and stay empty.
        if (type.Assembly != typeof(App).Assembly) return false;
        // Walks from the component's own object up to the root.
        for (; transform != null; transform = transform.parent)
            if (transform.GetComponent(type) != null) return true;
        return false;
    }

    // The scene of a view: its "<view>Controller" with the screen's component set up before it wakes,
    // and the named objects the screen looks up.
    private void scene<T>(string view, Action<T> setUp, params string[] named) where T : ViewContainer
    {
        // Registers a builder rather than building now: the scene is built when a view by that
        // name is loaded, by pushView or a button.
        EngineLoop.sceneBuilders[view] = () =>
        {
            // The named objects come first, so the controller finds them when it wakes.
            foreach (string name in named) objectAt(name);
            GameObject go = new GameObject(view + "Controller");
            // Inactive while fill and setUp run, so Awake and OnEnable see the finished parts once
            // SetActive(true) wakes it.
            go.SetActive(false);
            T container = go.AddComponent<T>();
            fill(container);
            setUp?.Invoke(container);
            go.SetActive(true);
        };
    }

    // A named scene object (a path makes the parents too); "Scroller" objects scroll.
    private static GameObject objectAt(string path)
    {
        GameObject parent = null, go = null;
        foreach (string name in path.Split('/'))
        {
            // Only the first name may reuse an existing object found with GameObject.Find; each
            // further name becomes a new child of the one before.
            go = parent == null ? GameObject.Find(name) ?? new GameObject(name) : child(parent, name);
            parent = go;
        }
        // Only the last name gets a component: Scroller a scrollable area, a name ending in Button
        // or Tab a clickable item; for SocialPanel/GarteNoButton only the button gets one.
        if (go.name == "Scroller") go.AddComponent<tk2dUIScrollableArea>();
        else if (go.name.EndsWith("Button") || go.name.EndsWith("Tab")) go.AddComponent<tk2dUIItem>();
        return go;
    }

    // An item bought before, as the purchase store records it.
    private void owned(string id)
    {
        // Records the purchase under the billing id that AppConfig.IAPIds maps the game's id to,
        // as if bought earlier.
        app.storeManager.purchaseStore.getPurchaseStore().purchase((string)AppConfig.IAPIds[id]);
    }

    // An item the billing stand-in's inventory sells.
    private static bool sold(string id)
    {
        // True when the billing inventory has an item for the mapped id.
        return Unibill.Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds[id]) != null;
    }

    // The shown attribute panel's bar of one attribute with the given racquet or shoe tile looked at.
    private static AttributePanelValues bar(TileData tile, AttributePanelValues.AttributeType attribute)
    {
        // Computes the panel's bars with only the tile given, and Single picks the bar for this
        // attribute, failing if it is absent or repeated.
        return UnityEngine.Object.FindObjectOfType<AttributePanel>().computePanelValues(tile, null, false).Single(values => values.attribute == attribute);
    }

    private string shownMessage()
    {
        // The text of the MessagePopup the app holds, built from the popup builder set in the
        // constructor.
        return app.messagePopup.transform.Find("Message").GetComponent<CCText>().Text;
    }

    private void show(Action change)
    {
        change();
        // Runs the engine loop with runFor(1), so loads, coroutines and tweens the change starts
        // have frames to finish.
        EngineLoop.runFor(1);
    }

    private static T[] shown<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    private ClubMenu openClubMenu()
    {
        // An empty figure prefab is enough: the club house only needs a CharacterModel under
        // CharacterTransform.
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model7] = prefab => { };
        scene<ClubMenu>("ClubMenu", null, "Scroller", "CharacterTransform");
        // The club menu must be the current view and enabled once the loop has run.
        show(() => app.pushView("ClubMenu"));
        ClubMenu club = Assert.IsType<ClubMenu>(app.currentView);
        Assert.True(club.enabled);
        return club;
    }

    private static ClubItemRenderer clubTile(string id)
    {
        // Tiles are matched by data id; Single fails on no match or two.
        return shown<ClubItemRenderer>().Single(tile => (string)tile.tileData.id == id);
    }

    [Fact]
    public void TheClubHouseShowsThePlayerAndOpensTheShopItsTilesAndButtonsName()
    {
        ClubMenu club = openClubMenu();
        // The logout handler shows the player's last name upper-cased.
        Assert.Equal("SMITH", club.logoutHandler.playerName.text);
        Assert.NotNull(GameObject.Find("CharacterTransform").GetComponentInChildren<CharacterModel>());
        ClubItemRenderer[] tiles = shown<ClubItemRenderer>();
        // Four tiles, in this order on screen: clothing, racquet, shoe, friend.
        Assert.Equal(new[] { "clothing", "menuRacquet", "menuShoe", "menuFriend" }, tiles.Select(tile => (string)tile.tileData.id));

        show(() => clubTile("menuFriend").uiItem.simulateClick());
        Assert.Equal("FriendsScene", Application.loadedLevelName);
        // The friend tile's index, 3 counted from 0, is saved under clubMenuPosition and read back
        // as a double.
        Assert.Equal(3.0, app.storeManager.settingsStore.retrieve("clubMenuPosition"));

        // Each button is read on a fresh club house.
        show(() => app.replaceView("ClubMenu"));
        show(() => ((ClubMenu)app.currentView).customiseButton.simulateClick());
        Assert.Equal("ChangeAppearanceScene", Application.loadedLevelName);
        // The appearance screen gets view data whose Game Mode is clubhouse.
        Assert.Equal("clubhouse", ((Hashtable)app.getCurrentViewData())["Game Mode"]);
        show(() => app.replaceView("ClubMenu"));
        show(() => ((ClubMenu)app.currentView).changeTourButton.simulateClick());
        Assert.Equal("ChangeTourMenu", Application.loadedLevelName);
        Assert.Empty(errors);
    }

    // The clothes shop as the club house opens it, over the shipped kits, M_2 bought before.
    private void openClothesShop()
    {
        // M_2 is recorded as bought before the shop opens, so its tile shows Select instead of
        // Buy.
        owned("M_2");
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model7] = prefab => { };
        // Each kit tile gets Buy and Select buttons with text labels, and the male and female
        // clothe parts the tile colours.
        EngineLoop.prefabBuilders["Tiles/ClotheTile"] = prefab =>
        {
            foreach (string name in new[] { "Buy", "Select" })
            {
                GameObject button = child(prefab, name);
                button.AddComponent<tk2dUIItem>();
                child(child(button, "graphic"), "text").AddComponent<TextMesh>();
            }
            GameObject clothe = child(prefab, "Clothe");
            foreach (string part in new[] { "Male/shirt", "Male/shirtDetail", "Male/shorts", "Female/dress", "Female/dressDetail" })
            {
                string[] names = part.Split('/');
                // The Male or Female group is found or made, so both of a group's parts share one
                // parent.
                GameObject parent = clothe.transform.Find(names[0]) ? clothe.transform.Find(names[0]).gameObject : child(clothe, names[0]);
                child(parent, names[1]).AddComponent<tk2dSprite>();
            }
        };
        scene<ClothesMenu>("ClothesMenu", null, "Scroller", "CharacterTransform", "RestorePurchasesButton");
        // Opened with the same view data the club house passes.
        show(() => app.pushView("ClothesMenu", new Boo.Lang.Hash { { "Game Mode", "clubhouse" }, { "gaMode", "ClubHouse" } }));
        Assert.True(Assert.IsType<ClothesMenu>(app.currentView).enabled);
    }

    private static ClotheItemRenderer kit(string id)
    {
        return shown<ClotheItemRenderer>().Single(tile => tile.tileData._id == id);
    }

    [Fact]
    public void AKitBoughtBeforeIsPutOnSavedAndShownInUse()
    {
        openClothesShop();
        string[] kits = shown<ClotheItemRenderer>().Select(tile => tile.tileData._id).ToArray();
        // Nine shipped kits: the standard kit first, then M_2 to M_9.
        Assert.Equal(new[] { "M_F_standard", "M_2", "M_3", "M_4", "M_5", "M_6", "M_7", "M_8", "M_9" }, kits);
        Assert.Equal(StringsStore.Get("inUse"), kit("M_F_standard").selectText.text);
        Assert.True(kit("M_2").selectButton.gameObject.activeSelf);
        Assert.False(kit("M_2").buyButton.gameObject.activeSelf);
        // Every kit after the first two shows Buy and is on sale in the billing inventory.
        Assert.All(kits.Skip(2), id => Assert.True(kit(id).buyButton.gameObject.activeSelf && sold(id)));

        // Select applies without a run of the loop.
        kit("M_2").selectButton.simulateClick();

        // Read back through a new AccountStore, as the next start would read it.
        Assert.Equal("M_2", new AccountStore(app.storeManager).retrievePlayerAvatar().clothes);
        Assert.Equal(StringsStore.Get("inUse"), kit("M_2").selectText.text);
        Assert.Equal(StringsStore.Get("fcSelectButton"), kit("M_F_standard").selectText.text);
        // M_2's kit colour, pure blue, reaches the figure on screen.
        Assert.Equal(new Color(0, 0, 1), UnityEngine.Object.FindObjectOfType<CharacterModel>().getConfig().kitColour);
        Assert.Empty(errors);
    }

    [Fact]
    public void AKitBoughtInTheShopStaysUnpaidAndForSale()
    {
        openClothesShop();

        show(() => kit("M_3").buyButton.simulateClick());

        Assert.Equal(StringsStore.Get("iapFailedError"), shownMessage());
        Assert.False(app.storeManager.purchaseStore.isPurchased("M_3"));
        Assert.True(kit("M_3").buyButton.gameObject.activeSelf);
        // The failed purchase leaves the standard kit on.
        Assert.Equal("M_F_standard", app.storeManager.accountStore.retrievePlayerAvatar().clothes);
        Assert.Empty(errors);
    }

    [Fact]
    public void RestoringPurchasesReloadsTheClothesShopWithWhatTheStoreHolds()
    {
        openClothesShop();
        ClothesMenu before = (ClothesMenu)app.currentView;

        // Restoring purchases loads the shop again as a new instance.
        show(() => before.restorePurchasesButton.simulateClick());

        ClothesMenu after = Assert.IsType<ClothesMenu>(app.currentView);
        Assert.NotSame(before, after);
        Assert.True(after.enabled);
        // The reloaded shop keeps the view data the first one was opened with.
        Assert.Equal("clubhouse", ((Hashtable)app.getCurrentViewData())["Game Mode"]);
        Assert.True(kit("M_2").selectButton.gameObject.activeSelf);
        Assert.True(kit("M_3").buyButton.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    // The side bar as the main menu holds it, beside the player's figure, with the main menu's data.
    private MenuSideBar sideBar()
    {
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model3] = prefab => { };
        // createAsync makes the object at once; only its announcement waits a frame, so
        // FindObjectOfType finds it here.
        CharacterModel.createAsync(app.storeManager.accountStore.retrievePlayerAvatar(), CharacterModel.model3);
        STUtils.AddChild(new GameObject("CharacterTransform"), UnityEngine.Object.FindObjectOfType<CharacterModel>());
        GameObject go = new GameObject("MenuSideBar");
        // Same order as scene: filled while inactive, then woken.
        go.SetActive(false);
        MenuSideBar bar = go.AddComponent<MenuSideBar>();
        fill(bar);
        go.SetActive(true);
        // The view data is set after waking, as the main menu hands it over.
        bar.viewData = new Boo.Lang.Hash { { "Game Mode", "main menu" }, { "gaMode", "MainMenu" } };
        return bar;
    }

    // The racquet panel opened from the side bar, over the shipped racquets, sI135 bought before.
    private void openRacquetPanel()
    {
        owned("sI135");
        // Panel and tile prefabs are the game components themselves, filled like a scene.
        EngineLoop.prefabBuilders["Components/RacquetPanel"] = prefab => fill(prefab.AddComponent<RacquetPanel>());
        EngineLoop.prefabBuilders["Tiles/RacquetTile"] = prefab => fill(prefab.AddComponent<RacquetItemRenderer>());
        // The Racquet option makes the side bar load the racquet panel; the loop run lets it
        // appear.
        sideBar().openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.Racquet);
        EngineLoop.runFor(1);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<RacquetPanel>());
    }

    private static RacquetItemRenderer racquet(string id)
    {
        return shown<RacquetItemRenderer>().Single(tile => tile.tileData._id == id);
    }

    [Fact]
    public void ARacquetBoughtBeforeIsTakenFromTheSideBarAndSaved()
    {
        openRacquetPanel();
        string[] racquets = shown<RacquetItemRenderer>().Select(tile => tile.tileData._id).ToArray();
        Assert.Equal(new[] { "standard", "sI135", "cheetah", "proPower", "proAccura", "ultimaGS5", "ultimaX900", "ultimaX900R" }, racquets);
        // The price label also shows the state: in use for standard, select for the owned sI135.
        Assert.Equal(StringsStore.Get("inUse"), racquet("standard").price.text);
        Assert.Equal(StringsStore.Get("fcSelectButton"), racquet("sI135").price.text);
        // Every racquet after the first two is unbought and on sale.
        Assert.All(racquets.Skip(2), id => Assert.True(!racquet(id).tileData.bought && sold(id)));
        // Each racquet along the list serves harder and aims better than the one before.
        for (int i = 1; i < racquets.Length; i++)
            foreach (var attribute in new[] { AttributePanelValues.AttributeType.serveSpeed, AttributePanelValues.AttributeType.accuracy })
                Assert.True(bar(racquet(racquets[i]).tileData, attribute).increased > bar(racquet(racquets[i - 1]).tileData, attribute).increased);

        // For an owned racquet this button selects instead of buying.
        racquet("sI135").buyButton.simulateClick();

        // Saved as the avatar's racquet, read through a new AccountStore.
        Assert.Equal("sI135", new AccountStore(app.storeManager).retrievePlayerAvatar().racquet);
        Assert.Equal(StringsStore.Get("inUse"), racquet("sI135").price.text);
        Assert.Equal(StringsStore.Get("fcSelectButton"), racquet("standard").price.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void ARacquetBoughtFromTheSideBarStaysUnpaidAndForSale()
    {
        openRacquetPanel();

        show(() => racquet("cheetah").buyButton.simulateClick());

        Assert.Equal(StringsStore.Get("iapFailedError"), shownMessage());
        Assert.False(app.storeManager.purchaseStore.isPurchased("cheetah"));
        Assert.False(racquet("cheetah").tileData.bought);
        // The failed purchase leaves the standard racquet in use.
        Assert.Equal("standard", app.storeManager.accountStore.retrievePlayerAvatar().racquet);
        Assert.Empty(errors);
    }

    // The shoe panel opened from the side bar, over the shipped shoes, stickReact bought before.
    private void openShoePanel()
    {
        owned("stickReact");
        EngineLoop.prefabBuilders["Components/ShoePanel"] = prefab => fill(prefab.AddComponent<ShoePanel>());
        EngineLoop.prefabBuilders["Tiles/ShoeTile"] = prefab => fill(prefab.AddComponent<ShoeItemRenderer>());
        // The Shoe option loads the shoe panel the same way the racquet panel is loaded.
        sideBar().openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.Shoe);
        EngineLoop.runFor(1);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ShoePanel>());
    }

    private static ShoeItemRenderer shoe(string id)
    {
        return shown<ShoeItemRenderer>().Single(tile => tile.tileData._id == id);
    }

    [Fact]
    public void AShoeBoughtBeforeIsTakenFromTheSideBarAndSaved()
    {
        openShoePanel();
        string[] shoes = shown<ShoeItemRenderer>().Select(tile => tile.tileData._id).ToArray();
        Assert.Equal(new[] { "stickBasic", "stickReact", "stickSpeed", "stickResponders" }, shoes);
        Assert.Equal(StringsStore.Get("inUse"), shoe("stickBasic").price.text);
        Assert.Equal(StringsStore.Get("fcSelectButton"), shoe("stickReact").price.text);
        // Every shoe after the first two is unbought and on sale.
        Assert.All(shoes.Skip(2), id => Assert.True(!shoe(id).tileData.bought && sold(id)));
        // Each shoe along the list runs faster and reacts sooner than the one before.
        for (int i = 1; i < shoes.Length; i++)
        {
            Assert.True(bar(shoe(shoes[i]).tileData, AttributePanelValues.AttributeType.speed).increased > bar(shoe(shoes[i - 1]).tileData, AttributePanelValues.AttributeType.speed).increased);
            // Less than here: a smaller reaction-time bar means a quicker reaction.
            Assert.True(bar(shoe(shoes[i]).tileData, AttributePanelValues.AttributeType.reactionTime).increased < bar(shoe(shoes[i - 1]).tileData, AttributePanelValues.AttributeType.reactionTime).increased);
        }

        // stickReact is owned, so its button selects it instead of buying.
        shoe("stickReact").buyButton.simulateClick();

        Assert.Equal("stickReact", new AccountStore(app.storeManager).retrievePlayerAvatar().shoes);
        Assert.Equal(StringsStore.Get("inUse"), shoe("stickReact").price.text);
        Assert.Equal(StringsStore.Get("fcSelectButton"), shoe("stickBasic").price.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void AShoeBoughtFromTheSideBarStaysUnpaidAndForSale()
    {
        openShoePanel();

        show(() => shoe("stickSpeed").buyButton.simulateClick());

        Assert.Equal(StringsStore.Get("iapFailedError"), shownMessage());
        Assert.False(app.storeManager.purchaseStore.isPurchased("stickSpeed"));
        Assert.False(shoe("stickSpeed").tileData.bought);
        // The failed purchase leaves the basic shoes on.
        Assert.Equal("stickBasic", app.storeManager.accountStore.retrievePlayerAvatar().shoes);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnEnergyDrinkPackBoughtFromTheSideBarStaysUnpaid()
    {
        EngineLoop.prefabBuilders["Components/EnergyDrinkPanel"] = prefab => fill(prefab.AddComponent<EnergyDrinkPanel>());
        EngineLoop.prefabBuilders["Tiles/EnergyDrinkTile"] = prefab => fill(prefab.AddComponent<EnergyDrinkItemRenderer>());
        // The drink count before the attempt, compared after to show none were added.
        int drinks = app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
        // The main menu's tour tile with no drink left.
        sideBar().openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.EnergyDrink);
        EngineLoop.runFor(1);
        EnergyDrinkItemRenderer[] packs = shown<EnergyDrinkItemRenderer>();
        // Three packs in this order; packs[1] below is energyPack6.
        Assert.Equal(new[] { "energyPack3", "energyPack6", "energyPack20" }, packs.Select(pack => (string)pack.tileData.id));

        show(() => packs[1].buyButton.simulateClick());

        Assert.Equal(StringsStore.Get("iapFailedError"), shownMessage());
        Assert.Equal(drinks, app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
        Assert.Empty(errors);
    }

    [Fact]
    public void TheNextCoachIsOfferedFromTheSideBarAndStaysUnpaid()
    {
        EngineLoop.prefabBuilders["Components/BuyCoachPanel"] = prefab => fill(prefab.AddComponent<BuyCoachPanel>());
        sideBar().openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.Coach);
        EngineLoop.runFor(1);
        BuyCoachPanel panel = UnityEngine.Object.FindObjectOfType<BuyCoachPanel>();
        // The offer names the semi-pro tier, the one above the current coach.
        Assert.Equal(StringsStore.Get("Semi-proCoachDetail"), panel.detailText.Text);

        show(() => panel.coachBuyButton.simulateClick());

        Assert.Equal(StringsStore.Get("iapFailedError"), shownMessage());
        // The failed purchase leaves the coach at the Standard tier.
        Assert.Equal("Standard", app.storeManager.coachService.getCurrentCoach().tier);
        Assert.Empty(errors);
    }

    // The first tour of season 1 won, each of the player's matches 6-3 and stored by PostTourScoreHandler
    // as a tour match's end stores it: the final's sends the tournament to the server.
    private void winFirstTour()
    {
        File.Copy(Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files", "mensTour.json"), Path.Combine(folder, "mensTour.json"));
        StoreManager stores = app.storeManager;
        Tour tour = stores.tourStore.retrieveTour(1, "1");
        List<SeedConfig> seeds = stores.tourStore.retrieveTourSeeds(tour.matchId);
        // A draw over the stored seeds, centred on the player's own seed, with the tour's number
        // of sets and rounds.
        var draw = new TourDrawStatus(seeds, seeds.Find(seed => seed.isYou), tour.numberOfSets, true, tour.totalRounds, stores.settingsStore);
        GameObject scores = new GameObject("Scores");
        // Every match ends 6-3: six and three are the player's and opponent's games in set one,
        // and won holds the one set taken.
        ScoreConfig six = scores.AddComponent<ScoreConfig>(), three = scores.AddComponent<ScoreConfig>();
        six.set1 = 6;
        three.set1 = 3;
        Score won = scores.AddComponent<Score>(), lost = scores.AddComponent<Score>();
        won.sets = 1;
        // Stays null until the tour service answers; true once it has a result.
        bool? submitted = null;
        stores.tourService.onResultSubmit.add(new Action<TournamentResult>(result => submitted = result != null));
        // Rounds from 0 to the value TourProgress.Round.F gives for totalRounds, inclusive, one
        // player match per round.
        for (int round = 0; round <= TourProgress.Round.F(tour.totalRounds); round++)
        {
            // Each round's match comes from the draw and uses the draw's current round as its game
            // level.
            SlamMatchResult next = draw.getNextPlayerMatch();
            var match = new MatchConfig { id = tour.matchId, seasonId = 1, gameLevel = draw.currentRound, totalRounds = draw.totalRounds, player = next.player1.player, opponent = next.player2.player };
            new GameType(tour.numberOfSets).assign(match);
            new PostTourScoreHandler(stores, draw, new FinishTour()).storeScore(match, six, three, won, lost, TimeSpan.FromMinutes(5));
        }
        // The final's result reaches the server; the test waits for the answer and requires a
        // result.
        Assert.True(GameServerProcess.waitFor(() => submitted != null) && submitted.Value);
    }

    [Fact]
    public void AfterAWonTourTheTrophyCabinetHoldsItsTrophyAndTheServersRankAndItsRankButtonOpensTheRanking()
    {
        // Sign-in comes first: the server must be running before the final submits.
        signedInWithAFriend();
        winFirstTour();
        // As the game fetches them at its start: the rank (500 points, above the friend's 250) and the trophies.
        bool rank = false;
        app.storeManager.rankingService.onTourRankFetched.add(new Action<object>(fetched => rank = true));
        // true passed to both fetches; the wait ends once the rank signal has fired and trophies
        // are stored.
        app.storeManager.rankingService.fetchPlayerRank(true);
        app.storeManager.trophyService.fetchTrophies(true);
        Assert.True(GameServerProcess.waitFor(() => rank && app.storeManager.accountStore.retrieveTrophies() != null));
        // 500 points for winning the tour, as stored in the local rank store.
        Assert.Equal(500, app.storeManager.playerTourRankStore.loadPlayerRankFromDB(app.storeManager.accountStore.retrievePlayer()).current.points);
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model3_thumb] = prefab => { };
        EngineLoop.prefabBuilders["Tiles/TrophyTile"] = prefab => { prefab.AddComponent<tk2dUIItem>(); fill(prefab.AddComponent<TrophyItemRenderer>()); };
        // setUp hides the detail panel before the cabinet wakes.
        scene<TrophyCabinet>("TrophyCabinet", cabinet => cabinet.trophyDetailPanel.gameObject.SetActive(false), "Scroller", "CharacterPortraitTransform");

        show(() => app.pushView("TrophyCabinet"));
        TrophyCabinet shownCabinet = Assert.IsType<TrophyCabinet>(app.currentView);
        Assert.Equal("Ann Smith", shownCabinet.playerName.text);
        // Rank 1: the player's 500 points lead the friend's 250.
        Assert.Equal("1", shownCabinet.playerRank.text);
        Assert.Equal("1", shownCabinet.trophiesCount.text);
        STTrophy trophy = shown<TrophyItemRenderer>().Single().tileData.trophy;
        Assert.Equal(new[] { "tour", "Spring Open" }, new[] { trophy.gameMode, trophy.title });
        // The trophy shows the winner image of the stored tour.
        Assert.Equal(app.storeManager.tourStore.retrieveTour(1, "1").trophies.winner.normalURL, trophy.image.normalURL);
        // tourTrophiesCount reads 1 in the settings once the cabinet is shown.
        Assert.Equal(1.0, app.storeManager.settingsStore.retrieve("tourTrophiesCount"));

        show(() => shownCabinet.rankInfoButton.simulateClick());
        Assert.Equal("RankingScene", Application.loadedLevelName);
        Assert.Empty(errors);
    }

    // The first tour of season 1 forfeited as DrawViewController.forfeitTour does it, over the shipped
    // men's tour: the player's match is lost, the draw played out and the standings stored.
    private void forfeitFirstTour()
    {
        File.Copy(Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files", "mensTour.json"), Path.Combine(folder, "mensTour.json"));
        StoreManager stores = app.storeManager;
        Tour tour = stores.tourStore.retrieveTour(1, "1");
        List<SeedConfig> seeds = stores.tourStore.retrieveTourSeeds(tour.matchId);
        var draw = new TourDrawStatus(seeds, seeds.Find(seed => seed.isYou), tour.numberOfSets, true, tour.totalRounds, stores.settingsStore);
        SlamMatchResult next = draw.getNextPlayerMatch();
        var match = new MatchConfig { id = tour.matchId, seasonId = 1, gameLevel = draw.currentRound, totalRounds = draw.totalRounds, player = next.player1.player, opponent = next.player2.player };
        // The points for the player's match are computed before the draw moves on.
        TournamentResult result = TourPointsCalculator.calculate(1, 1, match.gameLevel, true, false, stores, tour.totalRounds);
        // Empty score lists record the player's match with no games played.
        draw.updatePlayerMatchResult(match, new List<int>(), new List<int>(), stores);
        // The rest of the draw is played out, so all 64 seeds get standings.
        draw.playAllNextMatches(match, stores);
        stores.progressStore.updateCumalativeTournamentPoints(1, 1, TourPointsCalculator.getPointsForAllRounds(1, 1, stores, tour.totalRounds), tour.players, result);
    }

    private void rankingScene()
    {
        EngineLoop.prefabBuilders["Tiles/RankTile"] = prefab => fill(prefab.AddComponent<RankItemRenderer>());
        // The ranking's scroller sits under RankTable, which the graph test later sees hidden.
        scene<RankingSceneController>("RankingScene", null, "RankTable/Scroller", "HelpButton");
    }

    [Fact]
    public void TheWorldRankingListsTheTourStandingsWithThePlayersRow()
    {
        forfeitFirstTour();
        rankingScene();

        show(() => app.pushView("RankingScene"));

        Assert.True(Assert.IsType<RankingSceneController>(app.currentView).enabled);
        RankItemRenderer[] rows = shown<RankItemRenderer>();
        // 64 rows ranked 1 to 64, with points never rising down the list.
        Assert.Equal(64, rows.Length);
        Assert.Equal(Enumerable.Range(1, 64), rows.Select(row => row.tileData.rankInt));
        Assert.Equal(rows.Select(row => row.tileData.pointInt).OrderByDescending(points => points), rows.Select(row => row.tileData.pointInt));
        // The player's row is found by the internal player id and shows 0 points after the
        // forfeit.
        RankItemRenderer player = Assert.Single(rows, row => (string)row.tileData.id == ProgressStore.internalPlayerId);
        Assert.Equal("ANN SMITH", player.displayName.text);
        Assert.Equal("0 " + StringsStore.Get("pts"), player.points.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheRankingGraphDrawsThePlayersSeasonAndLeadsToTheSchedule()
    {
        forfeitFirstTour();
        rankingScene();
        EngineLoop.prefabBuilders["Components/GraphPopup"] = prefab => fill(prefab.AddComponent<GraphPopup>());
        // Both line prefabs only need a LineRenderer for the graph to draw with.
        foreach (string line in new[] { "Entity/BlueLine", "Entity/GreyLine" })
            EngineLoop.prefabBuilders[line] = prefab => prefab.AddComponent<LineRenderer>();
        show(() => app.pushView("RankingScene"));
        RankingSceneController ranking = (RankingSceneController)app.currentView;

        show(() => ranking.detailsButton.simulateClick());
        GraphPopup graph = UnityEngine.Object.FindObjectOfType<GraphPopup>();
        // The details button hides the rank table and shows the graph, titled and keyed for season
        // 1.
        Assert.False(ranking.rankTable.activeSelf);
        Assert.Equal("1", graph.title.text);
        Assert.Equal("1", graph.greenLineLegendText.text);
        // One segment for the one tour played this season, none for a season before.
        Assert.Single(graph.greenLine.GetComponentsInChildren<LineRenderer>());
        Assert.False(graph.greyLegend.activeSelf);

        show(() => graph.scheduleButton.simulateClick());
        Assert.Equal("TourScheduleMenu", Application.loadedLevelName);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheScheduleListsTheSeasonsToursWithThePlayersResult()
    {
        forfeitFirstTour();
        EngineLoop.prefabBuilders["Tiles/TourScheduleTile"] = prefab => fill(prefab.AddComponent<TourScheduleItemRenderer>());
        scene<TourScheduleMenu>("TourScheduleMenu", null, "Scroller", "HelpButton");

        show(() => app.pushView("TourScheduleMenu"));

        TourScheduleMenu schedule = Assert.IsType<TourScheduleMenu>(app.currentView);
        // The season tile reads the schedule word and the season number.
        Assert.Equal(StringsStore.Get("schedule") + " 1", schedule.seasonTile.Text);
        TourScheduleItemRenderer[] tours = shown<TourScheduleItemRenderer>();
        List<Tour> season = app.storeManager.tourStore.retrieveTours();
        // One tile per tour of the season, in the store's order.
        Assert.Equal(season.Select(tour => tour.title), tours.Select(tile => tile.title.text));
        TournamentResult played = app.storeManager.progressStore.getPlayerCurrentTourStats()[0];
        // The first tour's status is the rank stored for the forfeited tour, shown with 0 points.
        Assert.Equal(played.rank.ToString(), tours[0].status.text);
        Assert.Equal("0", tours[0].points.text);

        show(() => schedule.rankButton.simulateClick());
        Assert.Equal("RankingScene", Application.loadedLevelName);
        Assert.Empty(errors);
    }

    private SettingsMenu openSettings()
    {
        // The settings scene needs no named objects: fill builds all its buttons.
        scene<SettingsMenu>("SettingsMenu", null);
        show(() => app.pushView("SettingsMenu"));
        return Assert.IsType<SettingsMenu>(app.currentView);
    }

    private static tk2dUIItem popupButton(string name)
    {
        // A button of the open OkContinue popup, found by child name.
        return UnityEngine.Object.FindObjectOfType<OkContinue>().transform.Find(name).GetComponent<tk2dUIItem>();
    }

    [Fact]
    public void TheCreditsAndDisclaimerButtonsOpenTheAboutScreenOnTheirText()
    {
        SettingsMenu settings = openSettings();

        show(() => settings.creditsButton.simulateClick());
        Assert.Equal("AboutMenu", Application.loadedLevelName);
        // AboutMenu serves both screens: isCreditsScene is true for credits and false for the
        // disclaimer.
        Assert.Equal(true, ((Hashtable)app.getCurrentViewData())["isCreditsScene"]);

        show(() => app.popView());
        // The settings are read again from currentView after popView returns to them.
        show(() => ((SettingsMenu)app.currentView).disclaimerButton.simulateClick());
        Assert.Equal("AboutMenu", Application.loadedLevelName);
        Assert.Equal(false, ((Hashtable)app.getCurrentViewData())["isCreditsScene"]);
        Assert.Empty(errors);
    }

    [Fact]
    public void TurningNotificationsOffIsConfirmedStoredAndMarkedForTheServer()
    {
        SettingsMenu settings = openSettings();

        show(() => settings.notificationsButton.simulateClick());
        Assert.Equal(StringsStore.Get("pushNotificationTitle"), UnityEngine.Object.FindObjectOfType<OkContinue>().transform.Find("Title").GetComponent<CCText>().Text);
        show(() => popupButton("OkButton").simulateClick());

        // Notifications are off (0) and flagged for the server (1), both read back as doubles.
        Assert.Equal(0.0, app.storeManager.settingsStore.retrieve("pushNotificationStatus"));
        Assert.Equal(1.0, app.storeManager.settingsStore.retrieve("pushNotificationSyncRequired"));
        Assert.False(app.storeManager.pushNotificationManager.IsNotificationsEnabled());
        // OK closes the popup.
        Assert.Null(UnityEngine.Object.FindObjectOfType<OkContinue>());
        Assert.Empty(errors);
    }

    // The message of the notifications popup the settings open, closed again with OK.
    private string notificationsMessage()
    {
        // Opens the popup, reads its message and closes it with OK, leaving the settings current.
        show(() => ((SettingsMenu)app.currentView).notificationsButton.simulateClick());
        string message = UnityEngine.Object.FindObjectOfType<OkContinue>().transform.Find("Message").GetComponent<CCText>().Text;
        show(() => popupButton("OkButton").simulateClick());
        return message;
    }

    [Fact]
    public void ALanguageChosenIsAppliedOnLeavingAndTheSettingsShowAgain()
    {
        openSettings();
        // Registered so the language button has a scene to load.
        scene<SelectLanguageController>("SelectLanguage", null);
        // The message before any language change.
        string english = notificationsMessage();

        show(() => ((SettingsMenu)app.currentView).languageButton.simulateClick());
        SelectLanguageController languages = Assert.IsType<SelectLanguageController>(app.currentView);
        show(() => languages.french.simulateClick());
        // Picking French does not apply it yet: the index stays 0 until back is pressed.
        Assert.Equal(0, app.appLanguageIndex);
        show(() => languages.backButton.simulateClick());

        Assert.IsType<SettingsMenu>(app.currentView);
        // Leaving applies index 1, saves it and makes the strings store report fr.
        Assert.Equal(1, app.appLanguageIndex);
        Assert.Equal(1.0, app.storeManager.settingsStore.retrieve("appLanguageIndex"));
        Assert.Equal("fr", app.storeManager.stringsStore.getDeviceLanguage());
        string french = notificationsMessage();
        // Both messages are translated text, not the raw key, and differ from each other.
        Assert.NotEqual("pushNotificationMessage", english);
        Assert.NotEqual("pushNotificationMessage", french);
        Assert.NotEqual(english, french);
        Assert.Empty(errors);
    }

    [Fact]
    public void ThePlayerStatsShowThePlayersNameAndFigure()
    {
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model3] = prefab => { };
        scene<PlayerStatsController>("PlayerStats", stats =>
        {
            // setUp makes the five text labels the stats screen finds by name.
            foreach (string text in new[] { "Week", "PlayerName", "Points", "SWR", "SRR" })
                new GameObject(text).AddComponent<tk2dTextMesh>();
        }, "FacebookShareButton", "TwitterShareButton", "PointsHelpButton", "SWRHelpButton", "SRRHelpButton", "CharacterTransform");

        show(() => app.pushView("PlayerStats"));

        Assert.True(Assert.IsType<PlayerStatsController>(app.currentView).enabled);
        Assert.Equal("Ann Smith", GameObject.Find("PlayerName").GetComponent<tk2dTextMesh>().text);
        CharacterModel figure = GameObject.Find("CharacterTransform").GetComponentInChildren<CharacterModel>();
        // The figure is built from the saved avatar, still in the standard kit.
        Assert.Equal("M_F_standard", ((STAvatar)figure.getConfig()).clothes);
        Assert.Empty(errors);
    }

    // A device's anonymous sign-in on the server stand-in, as LoginSelection makes it, or with an
    // e-mail the sign-up of an account of the game's own.
    private STPlayer deviceLogin(string deviceId, string email = null)
    {
        Server.clearUrls();
        STPlayer player = null;
        object error = null;
        // Both failure paths share one handler; a null error becomes "failed", so the wait below
        // still ends.
        Signal1 signedIn = on<STPlayer>(p => player = p), failed = on<object>(e => error = e ?? "failed");
        // With no e-mail the device id signs in; with one, an account is made with a fixed
        // password.
        if (email == null) Server.sendDeviceLogin(deviceId, signedIn, failed, failed);
        else Server.createStickTennisAccount(email, "secret", signedIn, failed, failed);
        Assert.True(GameServerProcess.waitFor(() => player != null || error != null));
        // Any error fails the test here, before the player is used.
        Assert.Null(error);
        return player;
    }

    // The server stand-in holding a friend with 250 tour points, and the player, signed in there,
    // following that friend, found by e-mail.
    private void signedInWithAFriend()
    {
        server = GameServerProcess.start(null);
        app.netAvailabiltyService = new NetAvailabiltyService();
        // The friend is a separate account, made by e-mail sign-up.
        STPlayer friend = deviceLogin(null, "friend@example.com");
        var results = new TournamentResults { playerId = friend.playerId, matchId = 1, seasonId = 1, tourId = "mensTour" };
        // Submitted as the friend, this one entry gives the friend the 250 tour points the ranking
        // tests read back.
        results.results.Add(new TournamentResult { playerId = ProgressStore.internalPlayerId, rank = 1, seedId = 64, round = 6, points = 250, cumlativePoints = 250 });
        bool? done = null;
        Server.submitTournamentResult(results, new JsonRequest(on<bool>(ok => done = ok), on<object>(e => done = false), on<object>(e => done = false)));
        Assert.True(GameServerProcess.waitFor(() => done != null) && done.Value);

        // Then the player signs in from a device; the saved player takes the server's id and keeps
        // the current avatar.
        STPlayer me = deviceLogin("player-device");
        AccountStore accounts = app.storeManager.accountStore;
        accounts.savePlayer(new STPlayer { playerId = me.playerId, displayName = "Ann Smith", firstName = "Ann", lastName = "Smith", avatar = accounts.retrievePlayerAvatar() });
        // SearchFriendsPopup's search, then the follow FriendsTablePopup sends for the tile picked.
        Hashtable found = null;
        Server.searchFriends("friend@example.com", on<Hashtable>(f => found = f), on<object>(e => { }), on<object>(e => { }));
        Assert.True(GameServerProcess.waitFor(() => found != null));
        // The search answers exactly one entry, an STFriend whose player id is then followed.
        STFriend picked = Assert.IsType<STFriend>(Assert.Single(found.Values.Cast<object>()));
        done = null;
        app.storeManager.garteNoService.onFriendsFollowed.add(new Action<bool>(ok => done = ok));
        app.storeManager.garteNoService.followFriends(new List<string> { picked.player.playerId });
        Assert.True(GameServerProcess.waitFor(() => done != null) && done.Value);
    }

    private void friendsScene()
    {
        EngineLoop.prefabBuilders["Characters/" + CharacterModel.model3_thumb] = prefab => { };
        EngineLoop.prefabBuilders["Tiles/RankTile"] = prefab => fill(prefab.AddComponent<RankItemRenderer>());
        // setUp makes the TableSubTitle label the screen finds by name; the named objects include
        // the social and share buttons.
        scene<FriendsSceneController>("FriendsScene", friends => new GameObject("TableSubTitle").AddComponent<CCText>(),
            "FriendsTable/Scroller", "SocialPanel/GarteNoButton", "SocialPanel/FacebookButton", "SocialPanel/GooglePlusButton",
            "SocialPanel/GameCenterButton", "FacebookShareButton", "TwitterShareButton", "HelpButton");
    }

    // The friends screen opened by a player signed in with a followed friend, once its ranking rows show.
    private FriendsSceneController friendsRankingShown()
    {
        signedInWithAFriend();
        friendsScene();
        show(() => app.pushView("FriendsScene"));
        // Rows appear only after the server answers, so this waits for them instead of a fixed run
        // of the loop.
        Assert.True(GameServerProcess.waitFor(() => shown<RankItemRenderer>().Length > 0));
        return Assert.IsType<FriendsSceneController>(app.currentView);
    }

    [Fact]
    public void TheFriendsRankingFetchesTheFollowedFriendsAndRanksThePlayerAmongThem()
    {
        friendsRankingShown();

        // Sorted by rank: the friend first with 250 points, then the player.
        RankItemRenderer[] rows = shown<RankItemRenderer>().OrderBy(row => row.tileData.rankInt).ToArray();
        Assert.Equal(new[] { 1, 2 }, rows.Select(row => row.tileData.rankInt));
        Assert.Equal("250 " + StringsStore.Get("pts"), rows[0].points.text);
        Assert.Equal("ANN SMITH", rows[1].displayName.text);
        // The followed friend is stored locally with its points.
        STFriend stored = Assert.Single(app.storeManager.accountStore.loadFollowedPlayers());
        Assert.Equal(250, stored.points);
        Assert.True(GameObject.Find("HelpButton").activeSelf);
        Assert.True(app.currentView.enabled);
        Assert.Empty(errors);
    }

    [Fact]
    public void ASocialSignInFromTheFriendsScreenIsRefusedAndTheScreenGoesOn()
    {
        // The Facebook prefab carries the bridge and permission components the sign-in path loads.
        EngineLoop.prefabBuilders["Facebook"] = prefab =>
        {
            prefab.AddComponent<FacebookBridge>();
            prefab.AddComponent<RequiredFBPermissions>();
        };
        friendsScene();
        // The friends screen is reached from the club house, so back has a view to go to.
        openClubMenu();
        show(() => clubTile("menuFriend").uiItem.simulateClick());
        FriendsSceneController friends = Assert.IsType<FriendsSceneController>(app.currentView);

        show(() => friends.facebookButton.simulateClick());

        // The refused sign-in shows its message and keeps the player and the screen as they were.
        Assert.Equal(StringsStore.Get("loginFailedError"), shownMessage());
        Assert.Equal("42", app.storeManager.accountStore.retrievePlayer().playerId);
        Assert.Same(friends, app.currentView);
        // Nor does the next start find the player signed in to Facebook.
        Assert.False(new FacebookService(app.storeManager.settingsStore).isLoggedIn());
        // The screen's buttons answer again: back leaves it for the club house.
        show(() => friends.backButton.simulateClick());
        Assert.IsType<ClubMenu>(app.currentView);
        Assert.Empty(errors);
    }

    [Fact]
    public void AFacebookShareRefusedAtSignInLeavesBothShareButtonsAnswering()
    {
        FriendsSceneController friends = friendsRankingShown();

        // Sharing needs a sign-in first; the refused sign-in shows its message.
        show(() => friends.facebookShareButton.simulateClick());
        Assert.Equal(StringsStore.Get("loginFailedError"), shownMessage());

        show(() => friends.twitterShareButton.simulateClick());
        Assert.Equal(StringsStore.Get("cannotLoginOnTwitter"), shownMessage());
        show(() => friends.facebookShareButton.simulateClick());
        Assert.Equal(StringsStore.Get("loginFailedError"), shownMessage());
        // After each refusal both share buttons are still shown and still answer.
        Assert.True(friends.facebookShareButton.gameObject.activeSelf && friends.twitterShareButton.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheFindFriendTabFetchesThePlayersFriendsFromTheServer()
    {
        signedInWithAFriend();
        scene<FindFriendsMenuController>("FindFriendsMenu", null, "FindFriendTab");
        show(() => app.pushView("FindFriendsMenu"));
        // The game learns it is back online from the next answer it gets.
        NetAvailabiltyService.isAvailable = false;

        // Clicked without show; the wait below ends only when an answer sets isAvailable again.
        GameObject.Find("FindFriendTab").GetComponent<tk2dUIItem>().simulateClick();

        Assert.True(GameServerProcess.waitFor(() => NetAvailabiltyService.isAvailable));
        Assert.Empty(errors);
    }

    [Fact]
    public void LoggingOutFromTheClubHouseSyncsThenForgetsThePlayerAndGoesToTourSelection()
    {
        server = GameServerProcess.start(null);
        app.netAvailabiltyService = new NetAvailabiltyService();
        STPlayer me = deviceLogin("player-device");
        AccountStore accounts = app.storeManager.accountStore;
        accounts.savePlayer(new STPlayer { playerId = me.playerId, displayName = "Ann Smith", firstName = "Ann", lastName = "Smith", avatar = accounts.retrievePlayerAvatar() });
        ClubMenu club = openClubMenu();

        // Logout first asks for confirmation in an OkContinue popup.
        show(() => club.logoutHandler.logoutButton.simulateClick());
        Assert.Equal(StringsStore.Get("logoutTitle"), UnityEngine.Object.FindObjectOfType<OkContinue>().transform.Find("Title").GetComponent<CCText>().Text);
        // OK is clicked without show; the wait then runs until the level reaches
        // TourSelectionMenu.
        popupButton("OkButton").simulateClick();

        Assert.True(GameServerProcess.waitFor(() => Application.loadedLevelName == "TourSelectionMenu"));
        // The saved player and the server's player id are both empty afterwards.
        Assert.True(string.IsNullOrEmpty(new AccountStore(app.storeManager).retrievePlayer().playerId));
        Assert.Equal(string.Empty, Server.playerId);
        Assert.Empty(errors);
    }

    [Fact]
    public void ResettingTheGameFromTheSettingsClearsTheCareerOnTheServerAndHereThenOffersTheTours()
    {
        server = GameServerProcess.start(null);
        app.netAvailabiltyService = new NetAvailabiltyService();
        STPlayer me = deviceLogin("player-device");
        AccountStore accounts = app.storeManager.accountStore;
        accounts.savePlayer(new STPlayer { playerId = me.playerId, displayName = "Ann Smith", firstName = "Ann", lastName = "Smith", avatar = accounts.retrievePlayerAvatar() });
        // Marked customised, so the reset's clearing of it shows.
        app.storeManager.settingsStore.store("customizationCompleted", 1);
        SettingsMenu settings = openSettings();

        show(() => settings.resetGameButton.simulateClick());
        Assert.Equal(StringsStore.Get("resetGame"), UnityEngine.Object.FindObjectOfType<OkContinue>().transform.Find("Title").GetComponent<CCText>().Text);
        popupButton("OkButton").simulateClick();

        // After reaching ChangeTourMenu, one more run of the loop checks that nothing moves the
        // game on from it.
        Assert.True(GameServerProcess.waitFor(() => Application.loadedLevelName == "ChangeTourMenu"));
        EngineLoop.runFor(1);
        Assert.Equal("ChangeTourMenu", Application.loadedLevelName);
        // The avatar is gone but the player's id stays; resetInProgress stays set and the tour
        // sync flag is cleared.
        Assert.Null(accounts.retrievePlayerAvatar());
        Assert.Equal(me.playerId, accounts.retrievePlayer().playerId);
        Assert.Equal(1.0, app.storeManager.settingsStore.retrieve("resetInProgress"));
        Assert.Equal(0.0, app.storeManager.settingsStore.retrieve("customizationCompleted"));
        Assert.Equal(0.0, app.storeManager.settingsStore.retrieve("resetTourSyncRequired"));
        Assert.Empty(errors);
    }
}
