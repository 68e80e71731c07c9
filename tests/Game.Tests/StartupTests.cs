using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The program's start-up as start/Program.cs runs it: the "Splash" scene's Splash starts the App, which
// initialises the stores over the data folder, decides the first view from the stored player, loads its
// level under the splash, fades the splash out once the view is prepared and starts the view.
[Collection("Engine")]
public class StartupTests : IDisposable
{
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "startup-tests-" + Guid.NewGuid().ToString("N"));

    // The first view's controller, as its scene would hold it.
    private class FirstView : ViewContainer
    {
        public int starts;

        public override void start()
        {
            base.start();
            starts++;
        }
    }

    public StartupTests()
    {
        EngineLoop.reset();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = Directory.CreateDirectory(dataFolder).FullName;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineLoop.sceneBuilders["Splash"] = () => new GameObject("Splash").AddComponent<Splash>();
        foreach (string view in new[] { "TourSelectionMenu", "MainMenu" })
            EngineLoop.sceneBuilders[view] = () => new GameObject(view + "Controller").AddComponent<FirstView>();
    }

    public void Dispose()
    {
        EngineLoop.reset();
        EngineLoop.sceneBuilders.Clear();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }

    /// <summary>
    /// Loads the first scene and runs frames until the first view's level has loaded.
    /// </summary>
    private static FirstView launch(string expectedView)
    {
        Application.LoadLevel("Splash");
        Assert.True(EngineLoop.runUntil(() => Application.loadedLevelName != "Splash", 5));
        Assert.Equal(expectedView, Application.loadedLevelName);
        return (FirstView)App.Instance().getViewContainer(expectedView);
    }

    /// <summary>
    /// The splash stays over the prepared view while it fades, then is destroyed and the view runs.
    /// </summary>
    private static void assertSplashFadesOutAndViewStarts(FirstView view)
    {
        EngineLoop.runFor(0.1f);
        Assert.NotNull(GameObject.Find("Splash"));
        Assert.True(view.prepared);
        Assert.False(view.enabled);

        EngineLoop.runFor(1);
        Assert.Null(GameObject.Find("Splash"));
        Assert.True(view.enabled);
        Assert.Equal(1, view.starts);
    }

    [Fact]
    public void ANewPlayerStartsOnTourSelectionOnceEveryStoreIsReady()
    {
        FirstView view = launch("TourSelectionMenu");

        StoreManager storeManager = App.Instance().storeManager;
        Assert.All(typeof(StoreManager).GetFields(), field => Assert.NotNull(field.GetValue(storeManager)));
        assertSplashFadesOutAndViewStarts(view);
    }

    [Fact]
    public void APlayerWhoFinishedTheSetUpStartsOnTheMainMenuAfterARestart()
    {
        launch("TourSelectionMenu");
        EngineLoop.runFor(1);
        StoreManager storeManager = App.Instance().storeManager;
        storeManager.accountStore.savePlayer(new STPlayer
        {
            playerId = "42",
            avatar = new STAvatar { female = false, hairStyle = "short", headGear = CharacterConfig.none }
        });
        storeManager.settingsStore.store("nameUpdationCompleted", 1);
        storeManager.settingsStore.store("customizationCompleted", 1);

        EngineLoop.reset();
        FirstView view = launch("MainMenu");

        Assert.Equal("42", App.Instance().storeManager.accountStore.isLoggedIn().playerId);
        assertSplashFadesOutAndViewStarts(view);
    }
}
