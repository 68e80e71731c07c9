using System;
using System.Collections;
using UnityEngine;
using Xunit;

// The rules every screen rests on: App moves through the view stack with a fade, the new scene's
// controller "<view>Controller" prepares at once, App enables it once it is prepared, and the back
// button and back key reach handleBackButton only while the view runs. The project ships no scenes, so
// each test scene is built here with what the screen's scene would hold.
[Collection("Engine")]
public class ViewTests : IDisposable
{
    private readonly App app;

    // Texts show their ids, so a screen's labels tell which data it was given.
    private class IdStrings : StringsStore
    {
        public override string retrieve(string id)
        {
            return id;
        }
    }

    // A screen that loads in the background, as the game views do: prepared only when the load is done.
    private class LoadingView : ViewContainer
    {
        public int starts;
        public int backs;

        public override void prepare()
        {
            base.prepare();
            prepared = false;
        }

        public override void start()
        {
            base.start();
            starts++;
        }

        public override void handleBackButton()
        {
            backs++;
        }
    }

    public ViewTests()
    {
        EngineLoop.reset();
        new IdStrings();
        app = App.Instance();
        app.storeManager = new StoreManager { offlineSyncService = new OfflineSyncService(app) };
        EngineLoop.sceneBuilders["AboutMenu"] = () => controller<AboutMenu>("AboutMenu", about =>
        {
            about.titleText = new GameObject("title").AddComponent<tk2dTextMesh>();
            about.messageText = new GameObject("message").AddComponent<tk2dTextMesh>();
            about.scroller = new GameObject("scroller").AddComponent<tk2dUIScrollableArea>();
        });
        EngineLoop.sceneBuilders["TrophiesMenu"] = () => controller<TrophiesMenuController>("TrophiesMenu", null);
        EngineLoop.sceneBuilders["Loading"] = () => controller<LoadingView>("Loading", null);
    }

    public void Dispose()
    {
        EngineLoop.reset();
        EngineLoop.sceneBuilders.Clear();
    }

    // The controller is set up before it wakes, as a scene's inspector fields are.
    private static void controller<T>(string view, Action<T> setUp) where T : ViewContainer
    {
        GameObject go = new GameObject(view + "Controller");
        go.SetActive(false);
        T container = go.AddComponent<T>();
        container.backButton = new GameObject("backButton").AddComponent<tk2dUIItem>();
        setUp?.Invoke(container);
        go.SetActive(true);
    }

    private static Hashtable credits(bool isCreditsScene)
    {
        return new Hashtable { { "isCreditsScene", isCreditsScene } };
    }

    private void show(Action change)
    {
        change();
        EngineLoop.runFor(1);
    }

    private static void pressBackKey()
    {
        Input.keysDown.Add(KeyCode.Escape);
        EngineLoop.runFrame();
        EngineLoop.runFor(1);
    }

    private string shownTitle()
    {
        AboutMenu about = (AboutMenu)app.currentView;
        Assert.True(about.enabled);
        return about.titleText.text;
    }

    [Fact]
    public void PushViewLoadsTheNewScreenWithItsDataAndRunsIt()
    {
        show(() => app.pushView("TrophiesMenu"));
        show(() => app.pushView("AboutMenu", credits(true)));

        Assert.Equal("aboutUsTitle", shownTitle());
        Assert.Null(GameObject.Find("TrophiesMenuController"));
    }

    [Fact]
    public void TheBackButtonAndTheBackKeyPopToTheViewsBelowWithTheirData()
    {
        show(() => app.pushView("TrophiesMenu"));
        show(() => app.pushView("AboutMenu", credits(false)));
        show(() => app.pushView("TrophiesMenu"));

        show(() => app.currentView.backButton.simulateClick());
        Assert.Equal("disclaimerTitle", shownTitle());

        pressBackKey();
        Assert.IsType<TrophiesMenuController>(app.currentView);
        Assert.True(app.currentView.enabled);
    }

    [Fact]
    public void ReplaceViewTakesTheTopViewsPlaceInTheStack()
    {
        show(() => app.pushView("AboutMenu", credits(false)));
        show(() => app.pushView("TrophiesMenu"));

        show(() => app.replaceView("AboutMenu", credits(true)));
        Assert.Equal("aboutUsTitle", shownTitle());

        // Back skips the replaced view.
        pressBackKey();
        Assert.Equal("disclaimerTitle", shownTitle());
    }

    [Fact]
    public void PopToViewReturnsToTheNamedViewWithItsData()
    {
        show(() => app.pushView("AboutMenu", credits(true)));
        show(() => app.pushView("TrophiesMenu"));
        show(() => app.pushView("TrophiesMenu"));

        show(() => app.popToView("AboutMenu"));

        Assert.Equal("aboutUsTitle", shownTitle());
    }

    [Fact]
    public void AControllerThatTurnsUpAfterTheFirstFrameIsStillAwaitedAndStarted()
    {
        GameObject late = null;
        EngineLoop.sceneBuilders["Late"] = () =>
        {
            controller<TrophiesMenuController>("Late", null);
            late = GameObject.Find("LateController");
            late.SetActive(false);
        };
        show(() => app.pushView("Late"));

        late.SetActive(true);
        EngineLoop.runFor(1);

        Assert.True(late.GetComponent<ViewContainer>().enabled);
    }

    [Fact]
    public void AViewStaysDisabledUntilItIsPreparedAndAppEnablesIt()
    {
        show(() => app.pushView("TrophiesMenu"));
        ViewContainer trophies = app.currentView;
        app.pushView("Loading");
        // The old view is stopped as the fade begins: its back button no longer pops.
        trophies.backButton.simulateClick();
        EngineLoop.runFor(2);

        LoadingView loading = (LoadingView)app.currentView;
        pressBackKey();
        loading.backButton.simulateClick();
        Assert.False(loading.enabled);
        Assert.Equal(0, loading.starts);
        Assert.Equal(0, loading.backs);

        loading.prepared = true;
        EngineLoop.runFor(1);
        Assert.True(loading.enabled);
        Assert.Equal(1, loading.starts);

        pressBackKey();
        loading.backButton.simulateClick();
        Assert.Equal(2, loading.backs);
    }
}
