/*
 * Drives the game's menu screens through App's navigation inside a simulated engine loop, then
 * checks the loaded level, the current view data and the stores. The constructor points the data
 * paths at a fresh folder and copies the tour and exhibition files into it before App.init builds
 * the stores. It then stores a player and settings, and registers a builder for each scene and
 * prefab the screens load. Those builders use fill, prefab and controller to give each game
 * component its public object fields as child objects, set before the component wakes. Each fact
 * changes the game through show, which runs the change and then one run of the engine loop. The
 * xunit "Engine" collection keeps these facts from running in parallel with others sharing the
 * static engine state, and Dispose clears that state again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestObjects;

// The menu screens' jobs followed from the screen through App's navigation: the main menu's tiles,
// side bar and quit popup, the practice menu, the drill and daily introductions, the pre-match screen,
// the tournament draw and its end, a resumed match and the interstitial that never comes. Each scene
// is built with what its inspector fields name, over the stores App.init builds on a fresh data
// folder holding the shipped tours and exhibitions.
[Collection("Engine")]
public class MenuJobTests : IDisposable
{
    /// <summary>
    /// The App singleton built and initialised in the constructor. Every helper reaches the stores
    /// through its storeManager.
    /// </summary>
    private readonly App app;
    // The stores write their settings a statement at a time: a memory-backed folder, where there is
    // one, keeps that quick.
    private readonly string folder = Path.Combine(Directory.Exists("/dev/shm") ? "/dev/shm" : Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read when the fixture is built, so Dispose can restore the static flag that the interstitial
    /// fact sets to true.
    /// </summary>
    private readonly bool netWasAvailable = NetAvailabiltyService.isAvailable;

    /// <summary>
    /// Order matters here. The engine is reset and the data paths are set before App.init, so the
    /// stores it builds read and write inside this fixture's folder. Every builder is registered
    /// before any fact calls replaceView, because a scene with no builder has nothing to build its
    /// controller.
    /// </summary>
    public MenuJobTests()
    {
        // Reset before the paths and the App are set up. Dispose and the resume fact reset it the
        // same way.
        EngineLoop.reset();
        Directory.CreateDirectory(folder);
        // Every store file lands in the per-fixture folder that Dispose deletes, so no progress
        // carries over between facts.
        Application.persistentDataPath = folder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        string files = Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files");
        File.Copy(Path.Combine(files, "mensTour.json"), Path.Combine(folder, "mensTour.json"));
        // The exhibition events file is copied under a different name, exhibitionMatches.json,
        // which is the name it has in the data folder.
        File.Copy(Path.Combine(files, "exhibitionEvents.json"), Path.Combine(folder, "exhibitionMatches.json"));
        app = App.Instance();
        // Builds the stores over the folder and files set up above. The player and settings stored
        // below go into those stores.
        app.init();
        // Signed in, named and dressed.
        app.storeManager.accountStore.savePlayer(new STPlayer { playerId = "42", displayName = "You", avatar = new STAvatar
        {
            clothes = "M_F_standard", racquet = "standard", shoes = "stickBasic", hairStyle = CharacterConfig.maleShort, headGear = CharacterConfig.none, hatColour = Color.white,
        } });
        app.storeManager.settingsStore.store("nameUpdationCompleted", 1);
        app.storeManager.settingsStore.store("customizationCompleted", 1);
        // Tours and exhibitions are taken as fresh, so nothing is fetched.
        app.storeManager.settingsStore.store("tourEventsFetchTimeStamp", timestamp.now());
        // Screens other helpers follow: only where App goes is seen here.
        foreach (string view in new[] { "TennisScene", "PracticeGameView", "TutorialView", "InterstitialAdView" })
            EngineLoop.sceneBuilders[view] = () => new GameObject(view + "Controller").AddComponent<ViewContainer>();
        // Runs each time App loads the main menu. buildMainMenu makes the bare objects beside the
        // menu's controller, the side bar, and the hidden energy warning popup.
        EngineLoop.sceneBuilders["MainMenu"] = buildMainMenu;
        EngineLoop.sceneBuilders["PracticeIntroduction"] = () =>
        {
            GameObject intro = new GameObject("PracticeIntroduction");
            // Kept inactive while its fields are filled, so the component wakes with them already
            // set, as in controller.
            intro.SetActive(false);
            fill(intro.AddComponent<PracticeIntroduction>());
            intro.SetActive(true);
            // The introduction scene holds two objects: the filled PracticeIntroduction component
            // and the screen's controller.
            controller<PracticeIntroductionView>("PracticeIntroduction", null);
        };
        EngineLoop.sceneBuilders["DrawView"] = () => controller<DrawViewController>("DrawView", null);
        foreach (string panel in new[] { "Components/DrawPanel", "Components/DrawPanel2Sided" })
            prefab<DrawPanel>(panel, draw => draw.scrollerGameObject = scroller());
        foreach (string content in new[] { "Components/Draw2PanelContent", "Components/Draw2Panel2SidedContent", "Components/Draw4PanelContent", "Components/Draw4Panel2SidedContent" })
        {
            // Only the two-sided brackets have a right-hand tree.
            bool twoSided = content.EndsWith("2SidedContent");
            // The foreach variable is fresh on each pass, so each of the four builders keeps its
            // own twoSided flag.
            EngineLoop.prefabBuilders[content] = prefab =>
            {
                prefab.AddComponent<BoxCollider>();
                // For a one-sided bracket, every field whose name starts with rightTree is left
                // unset. Both sides are filled only for the two-sided contents.
                fill(prefab.AddComponent<DrawPanelContent>(), field => !twoSided && field.StartsWith("rightTree"));
            };
        }
        // The dialogue's children carry the names that the forfeit fact finds with
        // GameObject.Find: YesButton and NoButton.
        EngineLoop.prefabBuilders["Components/ForfeitDialogue"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            child(prefab, "YesButton").AddComponent<tk2dUIItem>();
            child(prefab, "NoButton").AddComponent<tk2dUIItem>();
            prefab.AddComponent<ForfeitDialogue>();
        };
        EngineLoop.sceneBuilders["PreMatch"] = () =>
        {
            fill(new GameObject("MenuSideBar").AddComponent<MenuSideBar>());
            // The attribute panels are set in setUp, before fill, so fill skips those fields and
            // keeps the panels with their bars.
            controller<PreMatchView>("PreMatch", view =>
            {
                view.playerAttributePanel = attributePanel(view, "playerAttributePanel");
                view.opponentAttributePanel = attributePanel(view, "opponentAttributePanel");
            });
        };
        EngineLoop.sceneBuilders["StandardCourtRenderer"] = () => fill(new GameObject("StandardCourtRenderer").AddComponent<StandardCourtRenderer>());
        EngineLoop.sceneBuilders["DailyIntroductionView"] = () => controller<DailyIntroductionView>("DailyIntroductionView", null);
        prefab<DailyIntroduction>("Components/DailyIntroduction");
        EngineLoop.sceneBuilders["TournamentEndView"] = () => controller<TournamentEndViewController>("TournamentEndView", null);
        // Like the main menu, the practice menu's scene carries a bare CharacterTransform and a
        // scroller beside its controller.
        EngineLoop.sceneBuilders["PracticeMenu"] = () =>
        {
            new GameObject("CharacterTransform");
            scroller();
            controller<PracticeMenu>("PracticeMenu", null);
        };
        // The tile's clickable part is the Playbg child with its tk2dUIItem. press clicks it by
        // finding that child by name.
        EngineLoop.prefabBuilders["Tiles/PracticeTile"] = prefab =>
        {
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<ColorComponent>();
            GameObject play = child(prefab, "Playbg");
            play.AddComponent<BoxCollider>();
            play.AddComponent<tk2dUIItem>();
            child(play, "Lock").AddComponent<tk2dSprite>();
            child(play, "Play").AddComponent<CCText>();
            foreach (string sprite in new[] { "Star1", "Star2", "Star3", "Tick", "Tile" }) child(prefab, sprite).AddComponent<tk2dSprite>();
            child(child(prefab, "BlackBox"), "Icon").AddComponent<tk2dSprite>();
            foreach (string text in new[] { "Title", "Score" }) child(prefab, text).AddComponent<tk2dTextMesh>();
            child(prefab, "EarnToken").AddComponent<CCText>();
            prefab.AddComponent<PracticeItemRenderer>();
        };
        foreach (string tile in new[] { "MainTileTraining", "MainTileTour", "MainTilePromo", "MainTileExhibtionMatch", "MainTileDailyChallenge" })
            prefab<MainMenuItemRenderer>("Tiles/" + tile);
        prefab<EmailMessagePopup>("Components/EmailMessagePopup");
        prefab<UpdatingTour>("Components/UpdatingTour");
        prefab<PracticeIntroduction>("components/PracticeIntroductionForMainMenu");
        // Because soundButton is set here, before fill, fill keeps it, and the icon sprite can be
        // added beneath it.
        prefab<SideMenuTrainingOptions>("Components/SideMenuTrainingOptions", options =>
        {
            // The sound button's icon sprite sits two levels down.
            options.soundButton = child(options.gameObject, "soundButton").AddComponent<tk2dUIItem>();
            child(child(options.soundButton.gameObject, "graphic"), "icon").AddComponent<tk2dSprite>();
        });
        prefab<EnergyPanel>("Components/EnergyPanel");
        // The message popup has no game component of its own, only children. The reward video fact
        // reads the text of its Message child through app.messagePopup.
        EngineLoop.prefabBuilders["Components/MessagePopup"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            child(prefab, "okButton").AddComponent<tk2dUIItem>();
        };
        // The collider is added in setUp, so the tile has it before fill sets the tile's other
        // fields.
        prefab<EnergyItemRenderer>("Tiles/EnergyTile", tile => tile.gameObject.AddComponent<BoxCollider>());
        EngineLoop.prefabBuilders["Components/ScrollArea"] = prefab => prefab.AddComponent<tk2dUIScrollableArea>().contentContainer = child(prefab, "content");
        // Each of the two buttons holds a label under graphic/cctext. The back-key fact clicks
        // OkButton by its name.
        EngineLoop.prefabBuilders["Components/OkContinue"] = prefab =>
        {
            foreach (string text in new[] { "Title", "Message" }) child(prefab, text).AddComponent<CCText>();
            foreach (string name in new[] { "OkButton", "CancelButton" })
            {
                GameObject button = child(prefab, name);
                button.AddComponent<tk2dUIItem>();
                child(child(button, "graphic"), "cctext").AddComponent<CCText>();
            }
        };
    }

    /// <summary>
    /// Undoes the static state this fixture changed, so the next fixture starts from the same
    /// ground.
    /// </summary>
    public void Dispose()
    {
        // The App goes with the scene, so the listeners its views put on the static network signal
        // (its offline sync among them) go too.
        NetAvailabiltyService.netAvailable.removeAll();
        // Puts back the availability flag read when the fixture was built.
        NetAvailabiltyService.isAvailable = netWasAvailable;
        EngineLoop.reset();
        EngineLoop.sceneBuilders.Clear();
        // Both builder tables are static. Clearing them leaves nothing from this fixture for the
        // next constructor to find.
        EngineLoop.prefabBuilders.Clear();
        // The frame time is set to 1/30 s for the next fixture.
        EngineLoop.frameTime = 1f / 30f;
        // An IOException while deleting is swallowed, so a file still held open cannot fail the
        // fact after its asserts have passed.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    // A component as its inspector sets it up: every object a game component refers to is a child of
    // it, set up the same way.
    private static T fill<T>(T component, Func<string, bool> leaveOut = null) where T : Component
    {
        // Components from other assemblies are returned as they are, which also stops the
        // recursion at engine and library types.
        if (component.GetType().Assembly != typeof(App).Assembly) return component;
        // Only public instance fields are filled. Private and serialized-private fields stay as
        // the component sets them.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field is skipped when it already holds a live Unity object, or when leaveOut names
            // it. The bare `set` test uses Unity's bool conversion, so a destroyed object counts
            // as unset and is replaced. `&&` binds tighter than `||`, so the test reads (live
            // object) or (excluded name).
            if (field.GetValue(component) is UnityEngine.Object set && set || leaveOut != null && leaveOut(field.Name)) continue;
            // Fields that hold neither a GameObject nor a component, such as strings, numbers and
            // lists, are never touched.
            if (field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType)) continue;
            // The part is made by child under the component's object, named after the field. A
            // field playButton gets a child playButton.
            GameObject part = child(component.gameObject, field.Name);
            if (field.FieldType == typeof(GameObject)) field.SetValue(component, part);
            else if (field.FieldType == typeof(Transform)) field.SetValue(component, part.transform);
            else field.SetValue(component, fill(part.AddComponent(field.FieldType)));
        }
        return component;
    }

    // A prefab holding the component with its inspector fields set.
    private static void prefab<T>(string path, Action<T> setUp = null) where T : Component
    {
        // Registers a builder under the resource path. setUp runs before fill, so fields set in it
        // are kept, and fill supplies the rest.
        EngineLoop.prefabBuilders[path] = prefab =>
        {
            T component = prefab.AddComponent<T>();
            setUp?.Invoke(component);
            fill(component);
        };
    }

    // The screen's controller, set up before it wakes.
    private static T controller<T>(string view, Action<T> setUp) where T : ViewContainer
    {
        GameObject go = new GameObject(view + "Controller");
        // Inactive until the setup and fill are done, so the controller's wake sees every field
        // already set.
        go.SetActive(false);
        T container = go.AddComponent<T>();
        setUp?.Invoke(container);
        fill(container);
        go.SetActive(true);
        return container;
    }

    // An attribute panel as its prefab holds it: each attribute's bars and label.
    private static AttributePanel attributePanel(Component view, string name)
    {
        // fill first creates the six attribute GameObjects, because they are GameObject fields.
        // Only then can each of them get its bars and label below.
        AttributePanel panel = fill(child(view.gameObject, name).AddComponent<AttributePanel>());
        foreach (GameObject attribute in new[] { panel.speed, panel.serveSpeed, panel.forhandSpeed, panel.backhandSpeed, panel.reactionTime, panel.accuracy })
        {
            child(attribute, "ActualValue").AddComponent<tk2dSlicedSprite>();
            child(attribute, "IncreasedValue").AddComponent<tk2dSlicedSprite>();
            child(attribute, "Label").AddComponent<tk2dTextMesh>();
        }
        return panel;
    }

    /// <summary>
    /// Applies a change, then runs the engine loop for one unit so the loads and transitions it
    /// starts can finish before the asserts.
    /// </summary>
    private static void show(Action change)
    {
        change();
        EngineLoop.runFor(1);
    }

    private static GameObject scroller()
    {
        GameObject go = new GameObject("Scroller");
        go.AddComponent<BoxCollider>();
        GameObject content = new GameObject("content");
        content.transform.parent = go.transform;
        // The child content object is the container the scroller's items go into.
        go.AddComponent<tk2dUIScrollableArea>().contentContainer = content;
        return go;
    }

    private void buildMainMenu()
    {
        new GameObject("CharacterTransform");
        scroller();
        fill(new GameObject("MenuSideBar").AddComponent<MenuSideBar>());
        controller<MainMenu>("MainMenu", menu =>
        {
            menu.energyWarningPopupGO = new GameObject("EnergyWarningPopup");
            // The popup starts hidden. The low-energy fact checks that the tour tile's press makes
            // it active.
            menu.energyWarningPopupGO.SetActive(false);
            fill(menu.energyWarningPopupGO.AddComponent<EnergyWarningPopup>());
        });
    }

    // The first boss beaten: the player is past the novice level, so the tour is open.
    private void trained()
    {
        // Without this stored result the menu shows no tiles at all and introduces the first drill
        // instead, as the pre-training facts show.
        app.storeManager.progressStore.storePractice(new BestResultPractice { matchId = "club2", attempts = 1, complete = true, stars = 3 });
    }

    /// <summary>
    /// The cast holds only for screens whose data is a Hashtable. The practice and drill screens
    /// get a MatchConfig, so their facts call getCurrentViewData directly.
    /// </summary>
    private Hashtable viewData => (Hashtable)app.getCurrentViewData();

    private MainMenuItemRenderer tile(string id)
    {
        // Returns null when no tile with that id is on the menu. Facts use this to show a tile is
        // absent, and `as string` keeps ids of other types from matching.
        foreach (MainMenuItemRenderer item in UnityEngine.Object.FindObjectsOfType<MainMenuItemRenderer>())
            if (item.tileData.id as string == id) return item;
        return null;
    }

    // The player's first-round forfeit of a tour of season 1, as DrawViewController forfeits it.
    private Tour forfeited(int id)
    {
        // Retrieves the tour with the given id from season 1, then its seeds. The player's seed is
        // the one marked isYou.
        Tour tour = app.storeManager.tourStore.retrieveTour(1, id.ToString());
        List<SeedConfig> seeds = app.storeManager.tourStore.retrieveTourSeeds(tour.matchId);
        var draw = new TourDrawStatus(seeds, seeds.Find(seed => seed.isYou), tour.numberOfSets, true, tour.totalRounds, app.storeManager.settingsStore);
        SlamMatchResult next = draw.getNextPlayerMatch();
        var match = new MatchConfig { id = tour.matchId, seasonId = 1, gameLevel = draw.currentRound, totalRounds = draw.totalRounds, player = next.player1.player, opponent = next.player2.player };
        // The points are worked out before the draw records the player's result. The draw then
        // plays every remaining match of the round, and the points for all rounds go into the
        // cumulative tour totals.
        TournamentResult result = TourPointsCalculator.calculate(1, id, match.gameLevel, true, false, app.storeManager, tour.totalRounds);
        draw.updatePlayerMatchResult(match, new List<int>(), new List<int>(), app.storeManager);
        draw.playAllNextMatches(match, app.storeManager);
        app.storeManager.progressStore.updateCumalativeTournamentPoints(1, id, TourPointsCalculator.getPointsForAllRounds(1, id, app.storeManager, tour.totalRounds), tour.players, result);
        return tour;
    }

    // A daily challenge as the server hands it on, open from now for a day.
    private void dailyChallengeOpen()
    {
        string events = File.ReadAllText(Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files", "dailyEvents.json"));
        // Only the first event in the stub's events list is parsed and stored.
        DailyMatchChallenge daily = DailyMatchChallenge.parseJSON((SimpleJSON.JSONClass)System.Linq.Enumerable.First(SimpleJSON.JSON.Parse(events)["events"].Childs));
        app.storeManager.dailyStore.storeDailyEvents(new List<DailyMatchChallenge> { daily });
    }

    // A tour tile press, as the program joins it, opens the tour's draw.
    private void assertDrawOf(string matchId)
    {
        Assert.Equal("DrawView", Application.loadedLevelName);
        // The tour handed to the draw view is compared by its matchId.
        Assert.Equal(matchId, ((Tour)viewData["tour"]).matchId);
    }

    private MainMenu showMainMenu()
    {
        show(() => app.replaceView("MainMenu"));
        // IsType asserts the menu is the current view and returns it typed as MainMenu.
        return Assert.IsType<MainMenu>(app.currentView);
    }

    [Fact]
    public void TheExhibitionTileOpensThePreMatchScreenForTheExhibition()
    {
        trained();
        showMainMenu();

        show(() => tile("menuExhibition").uiItem.simulateClick());

        Assert.Equal("PreMatch", Application.loadedLevelName);
        MatchConfig match = (MatchConfig)viewData["matchConfig"];
        Assert.Equal("exhibition", match.gameMode);
        Assert.Equal("exhibition1", match.id);
        Assert.Equal("Alva", match.opponent.shortName);
        Assert.Equal(typeof(FinishExhibitionSystem), match.finishSystem);
        Assert.IsType<PostExhibitionScoreHandler>(match.postMatchScoreHandler);
        // The menu stores the position of the pressed tile. Here the exhibition tile's position is
        // 0; in the promotion fact, that tile's position is 2.
        Assert.Equal(0, (int)app.storeManager.settingsStore.retrieve("mainMenuPosition"));
    }

    [Fact]
    public void TheDailyChallengeTileOpensTheChallengesIntroduction()
    {
        trained();
        dailyChallengeOpen();
        showMainMenu();
        // The game comes back to the front with no pause before it, as at start-up: the tile's
        // clock runs on.
        show(() => EngineLoop.resume());
        // With a daily challenge open, the menu shows no exhibition tile.
        Assert.Null(tile("menuExhibition"));

        show(() => tile("menuDailyChallenge").uiItem.simulateClick());

        Assert.Equal("DailyIntroductionView", Application.loadedLevelName);
        Assert.Equal("daily1", ((DailyMatchChallenge)viewData["dailyChallenge"]).matchId);
        MatchConfig match = (MatchConfig)viewData["matchConfig"];
        Assert.Equal("daily", match.gameMode);
        Assert.True(match.isDaily);
        Assert.Equal("Bryn", match.opponent.shortName);
        Assert.Equal(typeof(FinishDailySystem), match.finishSystem);
    }

    [Fact]
    public void WithLowEnergyTheTourTileWarnsAndADrinkRefillsEnergyAndOpensTheDraw()
    {
        trained();
        // Energy stored at 10 with one drink held. Using the drink brings the drink count to 0 and
        // the energy to 100 before the draw opens.
        app.storeManager.settingsStore.store("userEnergy", 10);
        app.storeManager.energyManagerService.AwardEnergyDrinks(1);
        MainMenu menu = showMainMenu();

        show(() => tile("menuTour").uiItem.simulateClick());

        // The warning keeps the player on the main menu instead of loading the draw.
        Assert.Equal("MainMenu", Application.loadedLevelName);
        EnergyWarningPopup warning = menu.energyWarningPopupGO.GetComponent<EnergyWarningPopup>();
        Assert.True(warning.gameObject.activeSelf);
        // With a drink held, the popup's buy button offers to use it now.
        Assert.Equal(StringsStore.Get("useNow"), warning.energyBuyButtonText.Text);

        show(() => warning.energyBuyButton.simulateClick());

        Assert.Equal(0, app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
        Assert.Equal(100, app.storeManager.energyManagerService.getCurrentUserEnergy());
        assertDrawOf("1");
    }

    [Fact]
    public void TheTrainingTileOffersTheNextAttributeDrillThroughItsIntroduction()
    {
        trained();
        app.storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel", 1);
        showMainMenu();
        // No promotion is stored, so the menu has no promotion tile.
        Assert.Null(tile("menuPromo"));

        show(() => tile("menuPractice").uiItem.simulateClick());

        Assert.Equal("PracticeIntroduction", Application.loadedLevelName);
        MatchConfig match = (MatchConfig)app.getCurrentViewData();
        Assert.Equal("practice", match.gameMode);
        Assert.True(match.pracometer);
        Assert.Equal("practiceM1", match.id);
        Assert.Equal(typeof(FinishTrainingSystem), match.finishSystem);
    }

    [Fact]
    public void BeforeTrainingTheMenuIntroducesTheFirstDrillAndContinueStartsIt()
    {
        showMainMenu();
        // Before any training result is stored the menu builds no tiles, and only the drill
        // introduction is found.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MainMenuItemRenderer>());
        PracticeIntroduction intro = UnityEngine.Object.FindObjectOfType<PracticeIntroduction>();

        show(() => intro.continueButton.simulateClick());

        // The first drill is a timing drill: it is played on the practice screen.
        Assert.Equal("PracticeGameView", Application.loadedLevelName);
        MatchConfig match = (MatchConfig)app.getCurrentViewData();
        Assert.Equal("practiceM1", match.id);
        Assert.Equal(app.storeManager.accountStore.playerAccount.toPlayerConfig().shortName, match.player.shortName);
        Assert.Equal(typeof(FinishTrainingSystem), match.finishSystem);
    }

    [Fact]
    public void TheFirstMenuShowsANewPlayerTheCoachsWelcomeMailInWords()
    {
        showMainMenu();

        EmailMessagePopup mail = UnityEngine.Object.FindObjectOfType<EmailMessagePopup>();
        Assert.Equal(StringsStore.Get("WelcomeMessageNewUser"), mail.messageText.Text);
        // The text is the looked-up string, not its key. The action button's text is not the raw
        // key play either.
        Assert.NotEqual("WelcomeMessageNewUser", mail.messageText.Text);
        Assert.NotEqual("play", mail.actionButtonText.Text);
    }

    [Fact]
    public void TheBackKeyAsksBeforeQuittingAndOkQuits()
    {
        trained();
        showMainMenu();

        // Escape is held for a single frame and then released. The run that follows lets the popup
        // appear while the app neither quits nor leaves the menu.
        Input.keysDown.Add(KeyCode.Escape);
        EngineLoop.runFrame();
        Input.keysDown.Clear();
        EngineLoop.runFor(1);
        Assert.False(Application.quitRequested);
        Assert.Equal("MainMenu", Application.loadedLevelName);

        show(() => GameObject.Find("OkButton").GetComponent<tk2dUIItem>().simulateClick());

        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void WhenTheRankMissesTheNextTourTheMenuPlaysItWithoutThePlayerAndOffersTheOneAfter()
    {
        trained();
        // The player's tours 4 and 5 forfeited: the rank that leaves is below tour 6's 32.
        UnityEngine.Random.seed = 4;
        forfeited(4);
        forfeited(5);

        app.replaceView("MainMenu");
        // The overlay waits over the menu as it fades in.
        Assert.True(EngineLoop.runUntil(() => app.currentView != null, 1));
        UpdatingTour updating = UnityEngine.Object.FindObjectOfType<UpdatingTour>();
        Assert.NotNull(updating);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MainMenuItemRenderer>());
        EngineLoop.runFor(1);

        // Unity's bool conversion is false for the destroyed overlay, so this checks that the
        // overlay has gone.
        Assert.False(updating);
        // Tour 6 becomes the player's current tour entry, yet the tile's press opens draw 7: tour
        // 6 is played without the player.
        Assert.Equal(6, app.storeManager.progressStore.getPlayerCurrentTourStats()[0].tournamentId);
        Assert.Contains("Lakeside Open", tile("menuTour").title1CCText.Text);
        show(() => tile("menuTour").uiItem.simulateClick());
        assertDrawOf("7");
    }

    [Fact]
    public void TheSideBarOpensOnTheShortcutsAndTheEnergyShortcutSlidesInTheEnergyPanelAndBack()
    {
        trained();
        showMainMenu();
        MenuSideBar sideBar = UnityEngine.Object.FindObjectOfType<MenuSideBar>();
        int opened = 0;
        // Counts how often the side bar reports opening. One press of the slider button must make
        // it exactly 1.
        sideBar.onSideBarOpened.add(() => opened++);

        show(() => sideBar.sliderButton.simulateClick());
        Assert.Equal(1, opened);
        SideMenuTrainingOptions options = sideBar.content.GetComponentInChildren<SideMenuTrainingOptions>();

        show(() => options.energyButton.simulateClick());
        // The shortcuts object is destroyed when the energy panel slides in. Unity's bool
        // conversion makes the destroyed object false.
        Assert.False(options);
        EnergyPanel panel = sideBar.content.GetComponentInChildren<EnergyPanel>();
        Assert.Equal("main menu", panel.viewData["Game Mode"]);

        // The bar's button now takes the panel back to the shortcuts.
        show(() => sideBar.sliderButton.simulateClick());
        // The slider button now removes the panel and brings back a fresh shortcuts component.
        Assert.False(panel);
        Assert.NotNull(sideBar.content.GetComponentInChildren<SideMenuTrainingOptions>());
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void NoRewardVideoIsEverAvailableSoTheEnergyPanelSaysSoAwardsNothingAndStaysUsable()
    {
        trained();
        showMainMenu();
        MenuSideBar sideBar = UnityEngine.Object.FindObjectOfType<MenuSideBar>();
        show(() => sideBar.sliderButton.simulateClick());
        show(() => sideBar.content.GetComponentInChildren<SideMenuTrainingOptions>().energyButton.simulateClick());
        EnergyPanel panel = sideBar.content.GetComponentInChildren<EnergyPanel>();
        double energy = app.storeManager.energyManagerService.getCurrentUserEnergy();

        // The energy tile of PromoVideo type is the one whose buy button asks for a reward video.
        EnergyItemRenderer video = Array.Find(panel.GetComponentsInChildren<EnergyItemRenderer>(), tile => tile.tileData.tileType == EnergyTileData.EnergyTileType.PromoVideo);
        show(() => video.buyButton.simulateClick());

        Assert.Equal(StringsStore.Get("rewardVideoNotAvailableMessage"), app.messagePopup.transform.Find("Message").GetComponent<CCText>().Text);
        Assert.Equal(energy, app.storeManager.energyManagerService.getCurrentUserEnergy());
        // The stored isRewardVideoShown flag stays 0, as no video played.
        Assert.Equal(0, app.storeManager.settingsStore.retrieve("isRewardVideoShown"));
        Assert.True(panel);
        show(() => sideBar.sliderButton.simulateClick());
        Assert.NotNull(sideBar.content.GetComponentInChildren<SideMenuTrainingOptions>());
    }

    [Fact]
    public void TheSideBarsFirstSoundPressTurnsTheMenuMusicOff()
    {
        trained();
        showMainMenu();
        MenuSideBar sideBar = UnityEngine.Object.FindObjectOfType<MenuSideBar>();
        show(() => sideBar.sliderButton.simulateClick());

        show(() => sideBar.content.GetComponentInChildren<SideMenuTrainingOptions>().soundButton.simulateClick());

        Assert.False(AudioManager.Instance().isPlaying());
        // The first sound press stops the music and stores soundToggle as 0.
        Assert.Equal(0, app.storeManager.settingsStore.retrieve("soundToggle"));
    }

    private PracticeMenu showPracticeMenu()
    {
        // The main menu is loaded first, so the practice menu is reached from it as in play.
        show(() => app.replaceView("MainMenu"));
        show(() => app.replaceView("PracticeMenu"));
        return Assert.IsType<PracticeMenu>(app.currentView);
    }

    private static PracticeItemRenderer drillTile(Func<MatchConfig, bool> which)
    {
        foreach (PracticeItemRenderer item in UnityEngine.Object.FindObjectsOfType<PracticeItemRenderer>())
            if (which(item.tileData.match)) return item;
        return null;
    }

    private static void press(PracticeItemRenderer tile)
    {
        // Playbg is the child the PracticeTile builder made clickable. The run that follows lets
        // the press's load take effect.
        tile.transform.FindChild("Playbg").GetComponent<tk2dUIItem>().simulateClick();
        EngineLoop.runFor(1);
    }

    [Fact]
    public void ADrillTileOpensTheDrillsIntroductionAndKeepsItsPlaceInTheList()
    {
        showPracticeMenu();

        press(drillTile(match => match != null && match.id == "practiceM1"));

        Assert.Equal("PracticeIntroduction", Application.loadedLevelName);
        MatchConfig drill = (MatchConfig)app.getCurrentViewData();
        Assert.Equal("practiceM1", drill.id);
        Assert.True(drill.pracometer);
        Assert.Equal(typeof(FinishTrainingSystem), drill.finishSystem);
        Assert.IsType<PostPracticeScoreHandler>(drill.postMatchScoreHandler);
        // The practice menu stores the pressed tile's position: 1 for the first drill.
        Assert.Equal(1, (int)app.storeManager.settingsStore.retrieve("PracticeMenuPosition"));
    }

    [Fact]
    public void TheTutorialTileOpensTheTutorial()
    {
        // Stored as 5 beforehand, so the drop to 0 after the tutorial press is the menu's own
        // doing.
        app.storeManager.settingsStore.store("PracticeMenuPosition", 5);
        showPracticeMenu();

        press(drillTile(match => match == null));

        Assert.Equal("TutorialView", Application.loadedLevelName);
        Assert.Equal(0, (int)app.storeManager.settingsStore.retrieve("PracticeMenuPosition"));
    }

    [Fact]
    public void ADrillsIntroductionContinuesToItsGameInItsPlace()
    {
        showPracticeMenu();
        press(drillTile(match => match != null && match.id == "practiceM1"));

        show(() => UnityEngine.Object.FindObjectOfType<PracticeIntroduction>().continueButton.simulateClick());

        Assert.Equal("PracticeGameView", Application.loadedLevelName);
        Assert.Equal("practiceM1", ((MatchConfig)app.getCurrentViewData()).id);
        // Two views back from the game is the practice menu, with the introduction between them.
        Assert.Equal("PracticeMenu", app.getPreviousView(2));
    }

    [Fact]
    public void ABossIntroductionContinuesToThePreMatchScreen()
    {
        // These six drills are stored complete with three stars. With them stored, the club2 boss
        // tile is found on the practice menu.
        foreach (string drill in new[] { "practiceM1", "practiceM2", "practiceM3", "practiceM13", "practiceM14", "practiceM15" })
            app.storeManager.progressStore.storePractice(new BestResultPractice { matchId = drill, attempts = 1, complete = true, stars = 3 });
        showPracticeMenu();
        press(drillTile(match => match != null && match.id == "club2"));

        show(() => UnityEngine.Object.FindObjectOfType<PracticeIntroduction>().continueButton.simulateClick());

        Assert.Equal("PreMatch", Application.loadedLevelName);
        Assert.Equal("club2", ((MatchConfig)viewData["matchConfig"]).id);
        // The boss match's pre-match screen gets the blue background colour.
        Assert.Equal(ColourConfig.blue, viewData["bgColour"]);
        Assert.Equal("PracticeMenu", app.getPreviousView(2));
    }

    private DrawPanel showDraw()
    {
        trained();
        showMainMenu();
        show(() => tile("menuTour").uiItem.simulateClick());
        Assert.IsType<DrawViewController>(app.currentView);
        return UnityEngine.Object.FindObjectOfType<DrawPanel>();
    }

    [Fact]
    public void TheDrawIsMadeAndKeptAndPlayOpensThePreMatchScreenForTheNextRound()
    {
        DrawPanel panel = showDraw();
        // The menu hands on the season's first tour with no draw yet.
        Tour tour = (Tour)viewData["tour"];
        Assert.Equal("1", tour.matchId);
        // The menu hands on no draw status. The draw view makes the draw and stores it, as the
        // retrieve below finds.
        Assert.Null(viewData["drawStatus"]);
        TourDrawStatus draw = app.storeManager.tourStore.retrieveDrawStatus(tour);
        Assert.NotNull(draw);
        SlamMatchResult next = draw.getNextPlayerMatch();

        show(() => panel.play.simulateClick());

        Assert.Equal("PreMatch", Application.loadedLevelName);
        MatchConfig match = (MatchConfig)viewData["matchConfig"];
        Assert.Equal("tour", match.gameMode);
        Assert.Equal("1", match.id);
        Assert.Equal(draw.currentRound, match.gameLevel);
        // The player's opponent is player2 of the draw's next player match.
        Assert.Equal(next.player2.player.id, match.opponent.id);
        Assert.Equal(typeof(FinishTourSystem), match.finishSystem);
        Assert.Equal(tour.backgroundColour, viewData["bgColour"]);
    }

    [Fact]
    public void AForfeitConfirmedAfterOneDeclinedEndsTheTourOnceAndReturnsToTheMainMenu()
    {
        DrawPanel panel = showDraw();
        Tour tour = (Tour)viewData["tour"];
        StoreManager stores = app.storeManager;
        // Replaces the store manager's tour service with one that only counts submitted results.
        var tourService = new CountingTourService(stores);
        stores.tourService = tourService;

        // The panel's forfeit button calls onForfeitButtonClick, as its prefab names it.
        show(() => panel.onForfeitButtonClick());
        // The first forfeit is declined with NoButton and the second confirmed with YesButton.
        // Only the confirmed one may submit a result.
        show(() => GameObject.Find("NoButton").GetComponent<tk2dUIItem>().simulateClick());
        show(() => panel.onForfeitButtonClick());
        show(() => GameObject.Find("YesButton").GetComponent<tk2dUIItem>().simulateClick());

        Assert.Equal(1, tourService.submitted);
        Assert.IsType<MainMenu>(app.currentView);
        // The confirmed forfeit removes the stored draw and stores a result worth 0 points. It
        // also stores showAttributeEnhancingTrainingLevel as 1.
        Assert.Null(app.storeManager.tourStore.retrieveDrawStatus(tour));
        TournamentResult result = app.storeManager.progressStore.retrieveTourResult(1, 1);
        Assert.Equal(0, result.points);
        Assert.Equal(1, (int)app.storeManager.settingsStore.retrieve("showAttributeEnhancingTrainingLevel"));
    }

    private class CountingTourService : TourService
    {
        public int submitted;

        public CountingTourService(StoreManager stores) : base(stores.accountStore, stores.settingsStore, stores.tourStore, stores.progressStore, stores.achievementService) { }

        /// <summary>
        /// Counts each submission and does nothing else.
        /// </summary>
        public override void submitResult(TournamentResults results) { submitted++; }
    }

    [Fact]
    public void ThePreMatchScreenShowsTheMatchAndPlayStartsItOnceTheCourtIsIn()
    {
        DrawPanel panel = showDraw();
        show(() => panel.play.simulateClick());
        PreMatchView preMatch = Assert.IsType<PreMatchView>(app.currentView);
        MatchConfig match = (MatchConfig)viewData["matchConfig"];
        Assert.Equal(app.storeManager.accountStore.playerAccount.toPlayerConfig().shortName, preMatch.playerName.text);
        Assert.Equal(match.opponent.shortName, preMatch.opponentName.text);
        // The season's first tour is shown as one set.
        Assert.Equal("1 " + StringsStore.Get("Set"), preMatch.sets.text);
        Assert.True(preMatch.lowerPanel.activeSelf);
        Assert.Equal(StringsStore.Get("play"), preMatch.playButtonText.Text);

        show(() => preMatch.playButton.simulateClick());

        Assert.Equal("TennisScene", Application.loadedLevelName);
        Assert.Same(match, app.getCurrentViewData());
        Assert.Equal("DrawView", app.getPreviousView(2));
        // Starting the match stores drawTransitionShown as 0 and shouldCheckForLowEnergyMessage as
        // 1.
        Assert.Equal(0, (int)app.storeManager.settingsStore.retrieve("drawTransitionShown"));
        Assert.Equal(1, (int)app.storeManager.settingsStore.retrieve("shouldCheckForLowEnergyMessage"));
    }

    [Fact]
    public void TheDailyIntroductionEntersThePreMatchScreenInItsPlace()
    {
        trained();
        dailyChallengeOpen();
        showMainMenu();
        show(() => tile("menuDailyChallenge").uiItem.simulateClick());
        DailyIntroduction intro = UnityEngine.Object.FindObjectOfType<DailyIntroduction>();
        Assert.Equal("Morning Rally", intro.title.text);
        MatchConfig match = (MatchConfig)viewData["matchConfig"];
        Color background = ((DailyMatchChallenge)viewData["dailyChallenge"]).backgroundColour;

        show(() => intro.continueButton.simulateClick());

        Assert.Equal("PreMatch", Application.loadedLevelName);
        // The pre-match screen gets the very match config the introduction held, not a copy.
        Assert.Same(match, viewData["matchConfig"]);
        Assert.Equal(background, viewData["bgColour"]);
        Assert.Equal("MainMenu", app.getPreviousView(2));
        // The opponent's reaction time sits on the bar's floor: its bar lies within its 300 units.
        PreMatchView preMatch = Assert.IsType<PreMatchView>(app.currentView);
        // The bar's width is read from its ActualValue sprite, which attributePanel added.
        Assert.InRange(preMatch.opponentAttributePanel.reactionTime.transform.Find("ActualValue").GetComponent<tk2dSlicedSprite>().dimensions.x, 0f, 300f);
    }

    [Fact]
    public void TheTournamentEndShowsTheResultAndContinueReturnsToTheMainMenu()
    {
        trained();
        Tour tour = forfeited(1);
        showMainMenu();
        // As GameViewBase hands on a lost tour match.
        show(() => app.pushView("TournamentEndView", new Boo.Lang.Hash { { "tour", tour }, { "won", false }, { "forfeit", true }, { "totalRounds", tour.totalRounds } }));
        TournamentEndViewController end = Assert.IsType<TournamentEndViewController>(app.currentView);
        Assert.Equal(tour.title, end.tourName.Text);
        // The progress text is the round title for the result stored by forfeited, over the tour's
        // total rounds.
        Assert.Equal(TourProgress.roundTitle(app.storeManager.progressStore.retrieveTourResult(1, 1).result, tour.totalRounds), end.progress.Text);
        Assert.Equal("0 " + StringsStore.Get("POINTS"), end.points.Text);
        // In both tournament end facts the flash object stays inactive after a tour that was not
        // won.
        Assert.False(end.flash.gameObject.activeSelf);

        show(() => end.continueButton.simulateClick());

        Assert.IsType<MainMenu>(app.currentView);
    }

    [Fact]
    public void ATournamentEndWithNoStoredResultSaysSoAndContinueReturnsToTheMainMenu()
    {
        trained();
        // Tour 1 has no result stored.
        Tour tour = app.storeManager.tourStore.retrieveTour(1, "1");
        showMainMenu();
        show(() => app.pushView("TournamentEndView", new Boo.Lang.Hash { { "tour", tour }, { "won", false }, { "forfeit", false }, { "totalRounds", tour.totalRounds } }));
        TournamentEndViewController end = Assert.IsType<TournamentEndViewController>(app.currentView);
        Assert.Equal(StringsStore.Get("resultNotAvailableError"), end.progress.Text);
        Assert.False(end.flash.gameObject.activeSelf);
        // The end screen puts a character model under its tourEndCharacter object even when no
        // result is stored.
        Assert.NotNull(end.tourEndCharacter.GetComponentInChildren<CharacterModel>());

        show(() => end.continueButton.simulateClick());

        Assert.IsType<MainMenu>(app.currentView);
    }

    [Fact]
    public void NoInterstitialIsEverReadySoAForfeitGoesOnAtOnceAndTheMatchEndsBackOnTheMenu()
    {
        trained();
        showMainMenu();
        Tour tour = app.storeManager.tourStore.retrieveTour(1, "1");
        var match = new MatchConfig { id = "1", gameMode = "tour", seasonId = 1, gameLevel = 0, totalRounds = tour.totalRounds };
        show(() => app.pushView("TennisScene", match));
        // This match is the second: one whose ad a forfeit waits for.
        app.storeManager.settingsStore.store("matchesPlayed", 1);
        int completed = 0;
        // Counts every completed interstitial request, so the fact can check that only one
        // completes.
        app.onInterstitialRequestCompleted.add(new Action(() => completed++));

        // Online, so an ad is asked for, as Tennis.forfeit asks for a free player.
        NetAvailabiltyService.isAvailable = true;
        app.blockingRequestInterstitialForMatch(match);
        // The blocking request completes at once, leaving the ad view in its failed state.
        Assert.Equal(1, completed);
        Assert.True(GameObject.Find("InterstitialAdViewController").GetComponent<InterstitialAdView>().failed());
        EngineLoop.runFor(1);
        app.endMatch(false, true, match);
        EngineLoop.runFor(1);

        // Ending the match completes no second request, and the main menu comes back enabled.
        Assert.Equal(1, completed);
        Assert.IsType<MainMenu>(app.currentView);
        Assert.True(app.currentView.enabled);
    }

    [Fact]
    public void AnInterruptedMatchIsResumedAtTheNextStart()
    {
        trained();
        // This fact replaces the plain TennisScene builder with a real GameView, and adds the
        // restart and splash scenes.
        EngineLoop.sceneBuilders["TennisScene"] = () => controller<GameView>("TennisScene", null);
        EngineLoop.sceneBuilders["RestartGameView"] = () => controller<RestartGameView>("RestartGameView", null);
        EngineLoop.sceneBuilders["Splash"] = () => new GameObject("Splash").AddComponent<Splash>();
        showMainMenu();
        show(() => tile("menuExhibition").uiItem.simulateClick());
        show(() => ((PreMatchView)app.currentView).playButton.simulateClick());
        Assert.IsType<GameView>(app.currentView);
        // Starting the match saves it in the current match store, and the restart reads it back
        // from there.
        CurrentMatchData saved = app.storeManager.currentMatchStore.retrieve();
        Assert.Equal("exhibition1", saved.matchId);

        // The program stops mid-match and starts again from its first scene.
        EngineLoop.reset();
        Application.LoadLevel("Splash");
        EngineLoop.runFrame();
        App restarted = App.Instance();
        Assert.NotSame(app, restarted);
        // Up to 5 of engine time is allowed for the restart screen to become current and enabled.
        Assert.True(EngineLoop.runUntil(() => restarted.currentView is RestartGameView view && view.enabled, 5));

        Assert.True(restarted.isMatchResumed);
        RestoredMatchData resumed = (RestoredMatchData)restarted.getCurrentViewData();
        Assert.Equal("exhibition1", resumed.match.id);
        Assert.Equal("Alva", resumed.match.opponent.shortName);
        Assert.Equal("MainMenu", resumed.oldView);
        // The resumed match keeps the saved start time.
        Assert.Equal(saved.matchStartTime, resumed.matchStartTime);
        Assert.NotNull(GameObject.Find("entities"));
        Assert.Null(GameObject.Find("Splash"));
    }

    [Fact]
    public void ThePromotionTileOpensItsLink()
    {
        trained();
        // A campaign as the server hands it on, running from yesterday to tomorrow.
        string day(int days) => DateTime.UtcNow.AddDays(days).ToString("yyyy-MM-dd");
        app.storeManager.promoStore.store(Promo.parseJSON((SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(
            "{\"campaign\":\"spring\",\"image\":{\"default\":\"http://127.0.0.1:9/spring.png\"},\"link\":{\"url\":\"http://127.0.0.1:9/spring\",\"redirect\":\"false\"}," +
            "\"dates\":{\"start\":\"" + day(-1) + "\",\"end\":\"" + day(1) + "\"},\"colour\":\"2B4F81\"}")));
        showMainMenu();

        show(() => tile("menuPromo").uiItem.simulateClick());

        Assert.Equal("http://127.0.0.1:9/spring", Application.lastOpenedUrl);
        // The promotion tile's press stores its position as 2 and opens its link, but the level
        // stays MainMenu.
        Assert.Equal(2, (int)app.storeManager.settingsStore.retrieve("mainMenuPosition"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
