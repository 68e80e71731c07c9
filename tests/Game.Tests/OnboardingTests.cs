/*
 * Drives App's first-run and account screens end to end. The constructor registers builders that
 * EngineLoop uses to assemble each scene and popup prefab from named objects, so loading a level
 * makes the controller under test along with the parts that press and enter find by name. Tests
 * press buttons and run frames until App's current view changes, then check the account and
 * settings stores and the server's own records read back over HTTP. startServer launches a server
 * process per test and keeps its output lines, which received searches. Dispose kills the server,
 * restores address and device id, clears every builder and listener, and deletes the data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestObjects;

// The first-run and account screens, each driven through its own controller as App shows it: the tour
// choice with its anonymous account, the tour switch, the name and appearance screens, linking the
// account, the e-mail account screen, the login screen, the password reset and the forced logout. Requests go to the server
// stand-in on this machine; each test starts on a fresh data folder.
[Collection("Engine")]
public class OnboardingTests : IDisposable
{
    // The data folder lives in memory where it can: the first start writes every default setting.
    private readonly string folder = Path.Combine(Directory.Exists("/dev/shm") ? "/dev/shm" : Path.GetTempPath(), "onboarding-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured before the constructor body replaces the variable; Dispose restores it.
    /// </summary>
    private readonly string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
    /// <summary>
    /// Kept so Dispose can restore the device id, which the constructor replaces with a unique one.
    /// </summary>
    private readonly string deviceId = SystemInfo.deviceUniqueIdentifier;
    /// <summary>
    /// Filled from the server process's output event on another thread, so every access locks the
    /// list.
    /// </summary>
    private readonly List<string> requests = new List<string>();
    private Process server;
    /// <summary>
    /// Set by startApp, or straight from App.Instance in tests that start from the splash level.
    /// </summary>
    private App app;

    // A screen a job ends on or starts from, standing for the real one.
    private class Destination : ViewContainer
    {
    }

    public OnboardingTests()
    {
        EngineLoop.reset();
        Application.persistentDataPath = folder;
        // Streaming assets and resources are read from the test build's output folder.
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Nothing may leave this machine: until a test starts the server stand-in, requests go to a closed port.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServerProcess.freePort());
        // A fresh id per test means the device login and serverPlayer both reach this test's own
        // player on the server.
        SystemInfo.deviceUniqueIdentifier = "onboarding-" + Guid.NewGuid().ToString("N");
        // Server URLs and network state start empty and offline.
        Server.clearUrls();
        NetAvailabiltyService.isAvailable = false;
        NetAvailabiltyService.netAvailable.removeAll();
        // Each builder runs when its level loads; the objects it makes carry the names that press,
        // enter and the asserts look up.
        EngineLoop.sceneBuilders["Splash"] = () => new GameObject("Splash").AddComponent<Splash>();
        // One builder serves both tour levels; the level name becomes the controller's name, which
        // shows(string) matches.
        EngineLoop.sceneBuilders["TourSelectionMenu"] = () => tourSelectionScene("TourSelectionMenu");
        EngineLoop.sceneBuilders["ChangeTourMenu"] = () => tourSelectionScene("ChangeTourMenu");
        EngineLoop.sceneBuilders["ChangeNameScreen"] = changeNameScene;
        EngineLoop.sceneBuilders["ChangeAppearanceScene"] = changeAppearanceScene;
        EngineLoop.sceneBuilders["AnonymousLogin"] = () => loginScene<AnonymousLoginController>("AnonymousLogin");
        EngineLoop.sceneBuilders["Login"] = () => loginScene<LoginSelection>("Login");
        EngineLoop.sceneBuilders["ResetPasswordScene"] = () =>
        {
            part<tk2dUITextInput>("EmailInput");
            part<tk2dUIItem>("ResetPasswordButton");
            controller<ResetPasswordSceneController>("ResetPasswordScene", null);
        };
        EngineLoop.sceneBuilders["Gartenologin"] = () =>
        {
            part<tk2dUITextInput>("EmailInput");
            part<tk2dUITextInput>("PasswordInput");
            foreach (string button in new[] { "LoginButton", "CreateAccountButton", "ForgotPasswordButton" })
                part<tk2dUIItem>(button);
            controller<GartenologinController>("Gartenologin", null);
        };
        // Each foreach iteration has its own view variable in C#, so each lambda builds the view
        // it was registered for.
        foreach (string view in new[] { "MainMenu", "ClubMenu" })
            EngineLoop.sceneBuilders[view] = () => controller<Destination>(view, null);
        // Prefab builders add the children each popup needs under the prefab object passed in.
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
                // Each button's text sits two levels down, under graphic and then cctext.
                child(child(button, "graphic"), "cctext").AddComponent<CCText>();
            }
        };
        EngineLoop.prefabBuilders["Components/ResetPasswordConfirmation"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            child(prefab, "OkButton").AddComponent<tk2dUIItem>();
            prefab.AddComponent<ResetPasswordConfirmation>();
        };
        EngineLoop.prefabBuilders["Components/ForceLogoutPopup"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            child(prefab, "OkButton").AddComponent<tk2dUIItem>();
            prefab.AddComponent<ForceLogoutPopup>();
        };
        EngineLoop.prefabBuilders["Components/EmailMessagePopup"] = prefab =>
        {
            // The popup's fields are wired directly, as inspector fields would be.
            EmailMessagePopup popup = prefab.AddComponent<EmailMessagePopup>();
            popup.fromText = child(prefab, "From").AddComponent<tk2dTextMesh>();
            popup.toText = child(prefab, "To").AddComponent<tk2dTextMesh>();
            popup.messageText = child(prefab, "Message").AddComponent<CCText>();
            popup.actionButton = child(prefab, "ActionButton").AddComponent<tk2dUIItem>();
            popup.actionButtonText = child(prefab, "ActionButtonText").AddComponent<CCText>();
            popup.closeButton = child(prefab, "CloseButton").AddComponent<tk2dUIItem>();
        };
    }

    public void Dispose()
    {
        // Kills the server only if this test started one and it is still running.
        if (server != null && !server.HasExited) server.Kill();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        SystemInfo.deviceUniqueIdentifier = deviceId;
        Server.clearUrls();
        EngineLoop.reset();
        NetAvailabiltyService.netAvailable.removeAll();
        // Builders and model-created listeners are static and would otherwise carry into the next
        // test.
        EngineLoop.sceneBuilders.Clear();
        EngineLoop.prefabBuilders.Clear();
        CharacterModel.modelCreated.removeAll();
        CharacterModel.modelCreatedMultiple.removeAll();
        // An IOException, such as a file still open, leaves the folder behind rather than failing
        // teardown.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    // ---- the scenes, with what each screen's scene holds ----

    private static T part<T>(string name) where T : Component
    {
        // A new root object with that name, holding one component of type T.
        return new GameObject(name).AddComponent<T>();
    }

    // The controller is set up before it wakes, as a scene's inspector fields are.
    private static void controller<T>(string view, Action<T> setUp) where T : ViewContainer
    {
        // Unity defers the component's Awake on an inactive object until SetActive(true) below,
        // after backButton and setUp have filled its fields; setUp may be null, and the name ends
        // in "Controller" for shows(string).
        GameObject go = new GameObject(view + "Controller");
        go.SetActive(false);
        T container = go.AddComponent<T>();
        container.backButton = part<tk2dUIItem>("BackButton");
        setUp?.Invoke(container);
        go.SetActive(true);
    }

    private static void tourSelectionScene(string level)
    {
        // The three tour buttons are loose root objects; only the two avatar transforms are wired
        // into the menu.
        part<tk2dUIItem>("MenTour");
        part<tk2dUIItem>("WomenTour");
        part<tk2dUIItem>("ExistingUserButton");
        controller<TourSelectionMenu>(level, menu =>
        {
            menu.maleTransform = new GameObject("Male").transform;
            menu.femaleTransform = new GameObject("Female").transform;
        });
    }

    private static void changeNameScene()
    {
        part<CCText>("cctext");
        controller<ChangeNameController>("ChangeNameScreen", screen =>
        {
            screen.titleTrans = new GameObject("Title").transform;
            screen.firstNameTrans = new GameObject("FirstName").transform;
            screen.lastNameTrans = new GameObject("LastName").transform;
            screen.characterTransform = new GameObject("Character").transform;
            screen.nextButton = part<tk2dUIItem>("NextButton");
            screen.firstNameText = part<tk2dUITextInput>("FirstNameInput");
            screen.lastNameText = part<tk2dUITextInput>("LastNameInput");
        });
    }

    // A choice control: its arrows and a ring of dots, one for each choice.
    private static void appearanceControl(string name, int choices)
    {
        GameObject go = new GameObject(name);
        // Inactive while its arrows and dot ring are wired, as controller does for the screens.
        go.SetActive(false);
        CustomizeAppearanceControl control = go.AddComponent<CustomizeAppearanceControl>();
        control.nextbutton = child(go, name + "Next").AddComponent<tk2dUIItem>();
        control.prevButton = child(go, name + "Prev").AddComponent<tk2dUIItem>();
        var dots = new CustomizeAppearanceDot[choices];
        for (int i = 0; i < choices; i++)
        {
            GameObject dot = child(go, "Dot" + i);
            child(dot, "Selected");
            child(dot, "Dot").AddComponent<tk2dSprite>();
            dots[i] = dot.AddComponent<CustomizeAppearanceDot>();
        }
        // Links the dots in a ring: with 4 choices, dot 0 gets next 1 and prev 3, and dot 3 gets
        // next 0; adding choices before the modulo keeps prev from going negative.
        for (int i = 0; i < choices; i++)
        {
            dots[i].next = dots[(i + 1) % choices];
            dots[i].prev = dots[(i + choices - 1) % choices];
        }
        control.firstDot = dots[0];
        go.SetActive(true);
    }

    private static void changeAppearanceScene()
    {
        // Pressing a control's Next or Prev arrow steps through that many choices.
        appearanceControl("HeadConfig", 6);
        appearanceControl("HatStyle", 4);
        appearanceControl("HairColor", 6);
        appearanceControl("SkinColor", 6);
        appearanceControl("Hand", 2);
        part<tk2dUIItem>("ClothesButton");
        part<tk2dUIItem>("SaveButton");
        // An empty root object; tests wait for the character model to appear as its one child.
        new GameObject("CharacterTransform");
        controller<ChangeAppearanceSceneController>("ChangeAppearanceScene", screen =>
        {
            screen.playerName = part<TextMesh>("PlayerName");
            screen.updateNameButton = part<tk2dUIItem>("UpdateNameButton");
            screen.nextButton = part<tk2dUIItem>("NextButton");
        });
    }

    private static void loginScene<T>(string view) where T : ViewContainer
    {
        // Both login screens get the same five buttons; only the controller type differs.
        foreach (string button in new[] { "GarteNoButton", "FacebookButton", "GooglePlusButton", "GameCenterButton", "AnonymousButton" })
            part<tk2dUIItem>(button);
        controller<T>(view, null);
    }

    // ---- running the app ----

    // The server stand-in, with the requests it receives noted from its log.
    private void startServer()
    {
        // The output handler runs on another thread, so it locks the list.
        server = GameServerProcess.start(null);
        server.OutputDataReceived += (sender, line) => { lock (requests) requests.Add(line.Data); };
        // URLs stored before this server started are dropped.
        Server.clearUrls();
    }

    private bool received(string method, string pathEnd)
    {
        // A line counts when it starts with the method and a space and its text before any '?'
        // ends with the path: "POST /x/name?a=1" matches ("POST", "/name"). Waits up to five
        // seconds like the other checks.
        return waitFor(() => { lock (requests) return requests.Any(line => line != null && line.StartsWith(method + " ") && line.Split('?')[0].EndsWith(pathEnd)); });
    }

    // The app as the splash starts it.
    private void startApp()
    {
        app = App.Instance();
        app.init();
    }

    // Runs frames until the condition holds, giving the requests' threads real time between frames.
    private static bool waitFor(Func<bool> condition)
    {
        // Each pass runs one frame and sleeps 2 ms, for at most five seconds; the last check is
        // repeated so a condition that turned true on the final pass still counts.
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 5000)
        {
            EngineLoop.runFrame();
            Thread.Sleep(2);
        }
        return condition();
    }

    // Runs a second of frames, so that a scene change under way has ended.
    private static void settle()
    {
        var clock = Stopwatch.StartNew();
        // The result is ignored: the clock condition only ends the frame loop after about a
        // second.
        waitFor(() => clock.ElapsedMilliseconds >= 1000);
    }

    private bool shows<T>() where T : ViewContainer
    {
        // A view of the right type that is disabled does not count.
        return waitFor(() => app.currentView is T && app.currentView.enabled);
    }

    private bool shows(string view)
    {
        // Unity's bool conversion makes a missing or destroyed view false; the name is view plus
        // "Controller", as controller<T> gives it.
        return waitFor(() => app.currentView && app.currentView.name == view + "Controller" && app.currentView.enabled);
    }

    private static void press(string button)
    {
        // GameObject.Find sees only active objects, so a missing or hidden button makes this
        // throw.
        GameObject.Find(button).GetComponent<tk2dUIItem>().simulateClick();
    }

    // Types the e-mail and password on the e-mail account screen and presses the button.
    private static void enter(string email, string password, string button)
    {
        GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>().Text = email;
        GameObject.Find("PasswordInput").GetComponent<tk2dUITextInput>().Text = password;
        press(button);
    }

    // The existing player, on the e-mail account screen opened from the account link over the main menu.
    private void openEmailSignInFromTheAccountLink()
    {
        // Needs startServer first, since existingPlayer signs in with the device.
        existingPlayer(true, true);
        app.pushView("MainMenu");
        Assert.True(shows("MainMenu"));
        app.pushView("AnonymousLogin");
        Assert.True(shows<AnonymousLoginController>());
        press("GarteNoButton");
        Assert.True(shows<GartenologinController>());
    }

    /// <summary>
    /// A player who chose the men's tour on this device before: signed in anonymously, with the men's
    /// avatar, and with the name and appearance screens done or not.
    /// </summary>
    private void existingPlayer(bool named, bool customised)
    {
        STPlayer player = null;
        // Uses this test's device id; failures are ignored and show up as a timeout.
        Server.sendDeviceLogin(SystemInfo.deviceUniqueIdentifier, on<STPlayer>(p => player = p), on<object>(e => { }), on<object>(e => { }));
        Assert.True(waitFor(() => player != null));
        if (named)
        {
            // Names are set locally only, before the player is saved; nothing sends them to the
            // server here.
            player.firstName = "Ann";
            player.lastName = "Smith";
        }
        AccountStore accounts = app.storeManager.accountStore;
        accounts.savePlayer(player);
        // false in both calls gives the men's tour and avatar the summary describes.
        accounts.switchAvatar(false);
        accounts.markPlayerTourSelection(false);
        // The flags record which first-run screens are done: 1 done, 0 not yet.
        app.storeManager.settingsStore.store("nameUpdationCompleted", named ? 1 : 0);
        app.storeManager.settingsStore.store("customizationCompleted", customised ? 1 : 0);
    }

    private static SimpleJSON.JSONNode post(string path, string body)
    {
        // Blocks on each result, so no frame runs while it waits; the path is appended under the
        // player API at the current server address.
        using var client = new HttpClient();
        string reply = client.PostAsync(Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "/api/tennistour/player/" + path,
            new StringContent(body, Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result;
        return SimpleJSON.JSON.Parse(reply);
    }

    // The server's record of this device's player, as a device login answers it.
    private static SimpleJSON.JSONNode serverPlayer()
    {
        return post("auth", "{\"method\":\"device\",\"deviceId\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}");
    }

    // ---- the jobs ----

    [Fact]
    public void OnFirstRunTheWomensTourMakesAnAnonymousAccountAndAsksForTheName()
    {
        startServer();
        // Starting from the splash level lets the app's own start reach tour selection on a first
        // run.
        Application.LoadLevel("Splash");
        app = App.Instance();
        Assert.True(shows<TourSelectionMenu>());

        press("WomenTour");

        Assert.True(shows<ChangeNameController>());
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.True(player.isAnonymous);
        // The local account's id must match what the server holds for this device.
        Assert.Equal((string)serverPlayer()["playerId"], player.playerId);
        Assert.True(player.avatar.female);
        // false means the tour choice reached the server, which received confirms.
        Assert.False(player.switchTourSyncRequired);
        Assert.True(received("POST", "/tour/selection"));
        // The appearance screen is still to come.
        Assert.Equal(0, app.storeManager.settingsStore.retrieve("customizationCompleted"));
    }

    [Fact]
    public void ChangingTourSwitchesThePlayersAvatarAndReturnsToTheMainMenu()
    {
        startServer();
        startApp();
        existingPlayer(true, true);
        app.pushView("ClubMenu");
        Assert.True(shows("ClubMenu"));
        app.pushView("ChangeTourMenu");
        Assert.True(shows<TourSelectionMenu>());

        press("WomenTour");

        // From the club's tour change the flow ends on the main menu, not the first-run screens.
        Assert.True(shows("MainMenu"));
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.True(player.female);
        Assert.True(player.avatar.female);
        Assert.False(player.switchTourSyncRequired);
        Assert.True(received("POST", "/tour/selection"));
        // resetInProgress is back to 0 once the switch has finished.
        Assert.Equal(0, app.storeManager.settingsStore.retrieve("resetInProgress"));
    }

    [Fact]
    public void OnFirstRunTheNameIsStoredSentAndTheAppearanceScreenFollows()
    {
        startServer();
        startApp();
        existingPlayer(false, false);
        app.pushView("ChangeNameScreen");
        Assert.True(shows<ChangeNameController>());
        ChangeNameController screen = (ChangeNameController)app.currentView;
        // On the first run the name screen hides its back button.
        Assert.False(screen.backButton.gameObject.activeSelf);

        // Typed in lower case; the asserts show it stored and sent capitalised.
        screen.firstNameText.Text = "ann";
        screen.lastNameText.Text = "smith";
        EngineLoop.runFor(1);
        press("NextButton");

        Assert.True(shows<ChangeAppearanceSceneController>());
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.Equal(("Ann", "Smith"), (player.firstName, player.lastName));
        Assert.Equal(1, app.storeManager.settingsStore.retrieve("nameUpdationCompleted"));
        Assert.True(received("POST", "/name"));
        // The name leaves the sync queue once the server has it; only then is the server's display
        // name read.
        Assert.True(waitFor(() => app.storeManager.accountStore.getPlayerIfNameSyncingRequired() == null));
        Assert.Equal("Ann Smith", (string)serverPlayer()["displayName"]);
    }

    [Fact]
    public void TheNameIsEditedFromTheAppearanceScreenAndItReturnsThere()
    {
        startServer();
        startApp();
        existingPlayer(true, true);
        app.pushView("ChangeAppearanceScene");
        Assert.True(shows<ChangeAppearanceSceneController>());

        press("UpdateNameButton");
        Assert.True(shows<ChangeNameController>());
        ChangeNameController screen = (ChangeNameController)app.currentView;
        // The fields start with the stored name.
        Assert.Equal(("Ann", "Smith"), (screen.firstNameText.Text, screen.lastNameText.Text));
        screen.lastNameText.Text = "Jones";
        press("NextButton");

        Assert.True(shows<ChangeAppearanceSceneController>());
        // The appearance screen shows the new last name in capitals.
        Assert.Equal("JONES", ((ChangeAppearanceSceneController)app.currentView).playerName.text);
        Assert.True(received("POST", "/name"));
        Assert.Equal("Ann Jones", (string)serverPlayer()["displayName"]);
    }

    [Fact]
    public void OnFirstRunTheChosenLookIsSavedAndTheMainMenuFollows()
    {
        startServer();
        startApp();
        existingPlayer(true, false);
        app.pushView("ChangeAppearanceScene");
        Assert.True(shows<ChangeAppearanceSceneController>());
        // The character model must have loaded, as the single child of CharacterTransform, before
        // any press.
        Assert.True(waitFor(() => GameObject.Find("CharacterTransform").transform.childCount == 1));

        // One step on the head control and one on the hand control give the hairStyle and
        // leftHanded values asserted below.
        press("HeadConfigNext");
        press("HandNext");
        press("NextButton");

        Assert.True(shows("MainMenu"));
        Assert.Equal(1, app.storeManager.settingsStore.retrieve("customizationCompleted"));
        // A new AccountStore reads what was saved to the data folder, not the app's own instance.
        STAvatar stored = new AccountStore(app.storeManager).retrievePlayerAvatar();
        Assert.Equal(CharacterConfig.maleCurly, stored.hairStyle);
        Assert.True(stored.leftHanded);
        Assert.True(received("POST", "/avatar"));
    }

    [Fact]
    public void EditingTheLookFromTheClubSavesItOnSave()
    {
        startServer();
        startApp();
        existingPlayer(true, true);
        app.pushView("ClubMenu");
        Assert.True(shows("ClubMenu"));
        app.pushView("ChangeAppearanceScene");
        Assert.True(shows<ChangeAppearanceSceneController>());
        Assert.True(waitFor(() => GameObject.Find("CharacterTransform").transform.childCount == 1));
        tk2dUIItem save = GameObject.Find("SaveButton").GetComponent<tk2dUIItem>();
        // Save starts disabled while nothing has changed.
        Assert.False(save.enabled);

        // One step back on hat style and one forward on hair colour give the cap and the second
        // hair colour.
        press("HatStylePrev");
        press("HairColorNext");
        press("SaveButton");

        // Disabled again after saving.
        Assert.False(save.enabled);
        STAvatar stored = new AccountStore(app.storeManager).retrievePlayerAvatar();
        Assert.Equal(CharacterConfig.cap, stored.headGear);
        // The stored colour is turned to hex and upper-cased to compare with the config's
        // constant.
        Assert.Equal(CharacterConfig.hairColor2, STCommon.RGBToHex(stored.hairColour).ToUpper());
        Assert.True(received("POST", "/avatar"));
        // Once the sync queue empties, the server's record has the new head gear; the screen
        // itself stays open after saving.
        Assert.True(waitFor(() => app.storeManager.accountStore.getAvatarIfSyncingRequired() == null));
        Assert.Equal(CharacterConfig.cap, (string)serverPlayer()["avatar"]["headGear"]);
        Assert.IsType<ChangeAppearanceSceneController>(app.currentView);
    }

    [Fact]
    public void AnExistingUserCannotLinkWithoutSignInAndReturnsToTourSelection()
    {
        // No server is started here.
        Application.LoadLevel("Splash");
        app = App.Instance();
        Assert.True(shows<TourSelectionMenu>());

        press("ExistingUserButton");
        Assert.True(shows<AnonymousLoginController>());
        // This sign-in cannot complete in the test, so the screen shows loginFailedError.
        press("GooglePlusButton");
        EngineLoop.runFor(0.5f);

        Assert.Equal(StringsStore.Get("loginFailedError"), GameObject.Find("Message").GetComponent<CCText>().Text);
        // The activity indicator is at alpha 0 after the failure.
        Assert.Equal(0, app.activityIndicator.GetComponent<AlphaChannel>().alpha);
        Assert.IsType<AnonymousLoginController>(app.currentView);
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        // No account was made: still anonymous, with no player id.
        Assert.True(player.isAnonymous && string.IsNullOrEmpty(player.playerId));
        press("BackButton");
        Assert.True(shows<TourSelectionMenu>());
    }

    [Fact]
    public void TheCoachsLoginMailOpensTheAccountLink()
    {
        startApp();
        app.pushView("MainMenu");
        Assert.True(shows("MainMenu"));
        // The last argument is the action; with "LOGIN" the action button opens the account link
        // screen and the popup goes away.
        EmailMessagePopup.create("Coach", "Ann Smith", "Link your account", "LOGIN");
        EngineLoop.runFor(0.5f);

        press("ActionButton");

        Assert.True(shows<AnonymousLoginController>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<EmailMessagePopup>());
    }

    [Fact]
    public void PlayingAnonymouslyFromTheLoginScreenSignsInWithTheDeviceAndOpensTourSelection()
    {
        startServer();
        startApp();
        // Waits until the app has found the server, so the login screen takes the online path.
        Assert.True(waitFor(() => NetAvailabiltyService.isAvailable));
        app.pushView("Login");
        Assert.True(shows<LoginSelection>());

        press("AnonymousButton");

        Assert.True(shows<TourSelectionMenu>());
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.True(player.isAnonymous);
        Assert.Equal((string)serverPlayer()["playerId"], player.playerId);
        // Server.playerId is set from the same login.
        Assert.Equal(player.playerId, Server.playerId);
    }

    [Fact]
    public void OfflineTheLoginScreenPlaysAnonymouslyAndTheChosenTourWaitsForTheNetwork()
    {
        // No server: requests go to the closed port.
        startApp();
        app.pushView("Login");
        Assert.True(shows<LoginSelection>());

        press("AnonymousButton");
        EngineLoop.runFor(0.5f);
        // The warning comes first; OK on it continues anonymously.
        Assert.Equal(StringsStore.Get("networkUnavailableWarning"), GameObject.Find("Message").GetComponent<CCText>().Text);
        press("okButton");
        Assert.True(shows<TourSelectionMenu>());
        press("MenTour");

        Assert.True(shows<ChangeNameController>());
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        // Saved without a server id, marked as an offline login, with its tour choice waiting in
        // the sync queue.
        Assert.True(player.isAnonymous && string.IsNullOrEmpty(player.playerId));
        Assert.True(app.storeManager.accountStore.isAnonymousOfflineLogin());
        Assert.False(player.avatar.female);
        Assert.NotNull(app.storeManager.accountStore.getPlayerIfTourSyncingRequired());
    }

    [Fact]
    public void DrinksGivenOfflineReachTheServerAndItsTokensAreTakenWhenTheNetworkReturns()
    {
        // Offline, the player plays anonymously on the men's tour and is given drinks, which wait to be sent.
        startApp();
        app.pushView("Login");
        Assert.True(shows<LoginSelection>());
        press("AnonymousButton");
        EngineLoop.runFor(0.5f);
        press("okButton");
        Assert.True(shows<TourSelectionMenu>());
        press("MenTour");
        Assert.True(shows<ChangeNameController>());
        // Two drinks are awarded while offline.
        app.storeManager.energyManagerService.AwardEnergyDrinks(2);
        // The server holds this device's player, with tokens of its own and no drinks.
        startServer();
        // serverPlayer makes or finds the device's player, whose id then receives 5 tokens.
        post(serverPlayer()["playerId"] + "/tokens", "{\"tokens\":\"5\"}");

        // The game comes back to the front, finds the network and syncs.
        app.returnFromBackground();

        // Sync is done when the server shows 2 drinks; the local count stays 2, and the server's 5
        // tokens are taken into the purchase store.
        Assert.True(waitFor(() => (string)serverPlayer()["drinks"] == "2"));
        Assert.Equal(2, app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
        Assert.Equal(5, app.storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"));
    }

    [Fact]
    public void AnAnonymousPlayerLinksANewEmailAccountAndReturnsBelowTheAccountLink()
    {
        startServer();
        startApp();
        openEmailSignInFromTheAccountLink();
        // The server holds the look, as the appearance screen sent it.
        bool saved = false;
        Server.saveAvatarAndKitBag(app.storeManager.accountStore.retrievePlayer().avatar, on<object>(reply => saved = true), on<object>(e => { }), on<object>(e => { }));
        Assert.True(waitFor(() => saved));

        // Creating the account links it to the current player.
        enter("ann@example.com", "secret", "CreateAccountButton");

        Assert.True(shows("MainMenu"));
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.True(player.isGarteNoAccount);
        // A new AccountStore confirms the link was saved to the data folder.
        Assert.True(new AccountStore(app.storeManager).retrievePlayer().isGarteNoAccount);
        // Signing in with the new credentials on the server gives this same player id.
        Assert.Equal(player.playerId, (string)post("auth", "{\"method\":\"garteno\",\"login\":\"ann@example.com\",\"password\":\"secret\"}")["playerId"]);
        // The linked account is no longer anonymous, so signing out signs out.
        Assert.False(player.isAnonymous);
        app.signOut();
        Assert.True(shows<TourSelectionMenu>());
        // isLoggedIn gives null after signing out.
        Assert.Null(app.storeManager.accountStore.isLoggedIn());
    }

    [Fact]
    public void AnEmptyPasswordIsRefusedAndAWrongOneOrAnotherPlayersEmailShowsOnTheEmailScreen()
    {
        startServer();
        // Registered before the app starts, so this e-mail already belongs to another player.
        SimpleJSON.JSONNode other = post("registration", "{\"method\":\"garteno\",\"login\":\"ann@example.com\",\"password\":\"secret\"}");
        startApp();
        openEmailSignInFromTheAccountLink();

        enter("ann@example.com", "", "LoginButton");
        // The empty password is refused with the missing-field message naming the password.
        Assert.Equal(string.Format(StringsStore.Get("userNameMissing"), StringsStore.Get("passwordLabel")), GameObject.Find("Message").GetComponent<CCText>().Text);
        // Each wrong password shows the server's text on the e-mail screen, which stays for another try.
        for (int attempt = 0; attempt < 2; attempt++)
        {
            // Cleared each time so the assert reads the text this attempt set.
            app.messagePopup.message = "";
            enter("ann@example.com", "wrong", "LoginButton");
            // settle gives the reply and any scene change a second to finish.
            settle();
            Assert.True(app.currentView is GartenologinController);
            Assert.Equal("Login failed. Please check your details and try again.", GameObject.Find("Message").GetComponent<CCText>().Text);
            // The message popup's collider is enabled, so it takes taps for the next try.
            Assert.True(app.messagePopup.GetComponentInChildren<BoxCollider>().enabled);
        }
        Assert.True(received("POST", "/auth"));
        // The e-mail is another player's: the conflict popup names both, and Cancel keeps this player.
        enter("ann@example.com", "secret", "LoginButton");
        settle();
        OkContinue conflict = UnityEngine.Object.FindObjectOfType<OkContinue>();
        Assert.Equal(StringsStore.Get("signinConflictMessage"), conflict.transform.Find("Title").GetComponent<CCText>().Text);
        // The message names this player as #player1 and the other account as #player2.
        Assert.Equal(StringsStore.Get("loginConflict").Replace("#player1", app.storeManager.accountStore.retrievePlayer().displayName).Replace("#player2", (string)other["displayName"]),
            conflict.transform.Find("Message").GetComponent<CCText>().Text);
        // Cancel leaves this player anonymous and unlinked, on the e-mail screen.
        conflict.transform.Find("CancelButton").GetComponent<tk2dUIItem>().simulateClick();
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.True(player.isAnonymous);
        Assert.False(player.isGarteNoAccount);
        Assert.True(app.currentView is GartenologinController);
    }

    [Fact]
    public void OnANewDeviceTheEmailAccountLogsInFromTheLoginScreen()
    {
        startServer();
        // The e-mail account exists only on the server, not on this device.
        string playerId = (string)post("registration", "{\"method\":\"garteno\",\"login\":\"ann@example.com\",\"password\":\"secret\"}")["playerId"];
        startApp();
        // Waits for the network so the login screen goes online.
        Assert.True(waitFor(() => NetAvailabiltyService.isAvailable));
        app.pushView("Login");
        Assert.True(shows<LoginSelection>());
        press("GarteNoButton");
        Assert.True(shows<GartenologinController>());

        enter("ann@example.com", "secret", "LoginButton");

        // After an e-mail login on a new device the flow goes to tour selection.
        Assert.True(shows<TourSelectionMenu>());
        PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
        Assert.Equal(playerId, player.playerId);
        Assert.True(player.isGarteNoAccount && !player.isAnonymous);
    }

    [Fact]
    public void AResetMailIsAskedForAndOkReturnsToTheSignIn()
    {
        startServer();
        post("registration", "{\"method\":\"garteno\",\"login\":\"ann@example.com\",\"password\":\"secret\"}");
        startApp();
        app.pushView("Gartenologin");
        Assert.True(shows<GartenologinController>());
        press("ForgotPasswordButton");
        Assert.True(shows<ResetPasswordSceneController>());

        GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>().Text = "ann@example.com";
        press("ResetPasswordButton");

        Assert.True(received("POST", "/player/passwordreset"));
        ResetPasswordConfirmation confirmation = null;
        // Waits for the confirmation popup to appear.
        Assert.True(waitFor(() => (confirmation = UnityEngine.Object.FindObjectOfType<ResetPasswordConfirmation>()) != null));
        Assert.NotEqual("tryAgainError", confirmation.message.Text);
        confirmation.okButton.simulateClick();
        // OK on the confirmation returns to the sign-in screen.
        Assert.True(shows<GartenologinController>());
    }

    [Fact]
    public void AChangedServerAddressAtStartForcesALogoutToTourSelection()
    {
        startServer();
        startApp();
        existingPlayer(true, true);
        // A stored build address unlike the current one.
        app.storeManager.settingsStore.storeString("buildURL", "http://old.example");
        // The app starts again over the same files, from the splash scene.
        EngineLoop.reset();
        Application.LoadLevel("Splash");

        ForceLogoutPopup popup = null;
        // On the new start the differing address brings up the forced logout popup.
        Assert.True(waitFor(() => (popup = UnityEngine.Object.FindObjectOfType<ForceLogoutPopup>()) != null));
        // App is fetched again after the reset.
        app = App.Instance();
        popup.okButton.simulateClick();

        Assert.True(shows<TourSelectionMenu>());
        Assert.Null(app.storeManager.accountStore.isLoggedIn());
        // The player id is cleared as well.
        Assert.True(string.IsNullOrEmpty(app.storeManager.accountStore.retrievePlayer().playerId));
    }
}
