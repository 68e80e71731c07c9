using UnityEngine;
using Xunit;

// UI rules that rest on the 2D toolkit: screen scale, scrolling, buttons, labels. The engine stand-in's
// state is static, so this class shares the "Engine" collection.
[Collection("Engine")]
public class UiTests : System.IDisposable
{
    public UiTests()
    {
        EngineLoop.reset();
        EngineLoop.frameTime = 1f / 30;
        Screen.width = 960;
        Screen.height = 640;
    }

    public void Dispose()
    {
        EngineLoop.reset();
        EngineLoop.prefabBuilders.Clear();
        Screen.width = 960;
        Screen.height = 640;
        tk2dSystem.CurrentPlatform = "";
    }

    private static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    private static tk2dCamera camera(float targetWidth, float targetHeight)
    {
        GameObject go = new GameObject("Main Camera");
        go.SetActive(false);
        tk2dCamera cam = go.AddComponent<tk2dCamera>();
        cam.TargetResolution = new Vector2(targetWidth, targetHeight);
        go.AddComponent<CameraScaleSettings>();
        go.SetActive(true);
        return cam;
    }

    [Fact]
    public void TheScreenScalePicksTheSpriteSetAndZoomsTheCamera()
    {
        tk2dCamera cam = camera(480, 320);

        Assert.Equal("4x", tk2dSystem.CurrentPlatform);
        Assert.Equal(2f, cam.ZoomFactor);
        // 960 pixels at 20 per unit and zoom 2 are 24 units wide, centred on the camera.
        Assert.Equal(-12f, ScreenSize.screenExtents.x, 3);
        Assert.Equal(-8f, ScreenSize.screenExtents.y, 3);

        Object.DestroyImmediate(cam.gameObject);
        camera(640, 427);
        Assert.Equal("2x", tk2dSystem.CurrentPlatform);
    }

    [Fact]
    public void ScrollingOneScreenMovesTheRepeatingBackgroundOneTile()
    {
        camera(480, 320);
        tk2dUIScrollableArea scroller = new GameObject("Scroller").AddComponent<tk2dUIScrollableArea>();
        scroller.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
        scroller.ContentLength = 100;
        scroller.VisibleAreaLength = 24;
        GameObject background = new GameObject("background");
        background.SetActive(false);
        MeshRenderer surface = background.AddComponent<MeshRenderer>();
        background.AddComponent<RepeatingScrollingBackground>().scroller = scroller;
        background.SetActive(true);

        // A screen is 480 target pixels at 20 per unit: 24 units.
        scroller.Value = 24f / (100 - 24);

        Assert.Equal(1f, surface.sharedMaterial.mainTextureOffset.x, 3);
        Assert.Equal(0f, surface.sharedMaterial.mainTextureOffset.y, 3);
    }

    [Fact]
    public void TheLastPartlyFullHeartIsMaskedByItsMissingEnergy()
    {
        HeartEnergyBar bar = new GameObject("hearts").AddComponent<HeartEnergyBar>();
        tk2dSprite[] hearts = new tk2dSprite[5];
        tk2dUIMask[] masks = new tk2dUIMask[5];
        for (int i = 0; i < 5; i++)
        {
            hearts[i] = child(bar.gameObject, "heart" + (i + 1)).AddComponent<tk2dSprite>();
            masks[i] = child(hearts[i].gameObject, "mask").AddComponent<tk2dUIMask>();
        }
        bar.heart1 = hearts[0];
        bar.heart2 = hearts[1];
        bar.heart3 = hearts[2];
        bar.heart4 = hearts[3];
        bar.heart5 = hearts[4];

        bar.setEnergyValue(47);

        string[] shown = System.Array.ConvertAll(hearts, heart => heart.CurrentSprite.name);
        Assert.Equal(new[] { "icon_heart_full", "icon_heart_full", "icon_heart_full", "icon_heart_empty", "icon_heart_empty" }, shown);
        // 7 of the third heart's 20 points are there, so 13/20 of its width of 5 is masked.
        Assert.Equal(3.25f, masks[2].transform.localScale.x, 3);
        Assert.Equal(0f, masks[1].transform.localScale.x, 3);
        Assert.Equal(0f, masks[3].transform.localScale.x, 3);
    }

    [Fact]
    public void TheForfeitDialogueAnswersOnlyWhileShownAndOncePerPress()
    {
        EngineLoop.prefabBuilders["Components/ForfeitDialogue"] = prefab =>
        {
            child(prefab, "Message").AddComponent<CCText>();
            child(prefab, "YesButton").AddComponent<tk2dUIItem>();
            child(prefab, "NoButton").AddComponent<tk2dUIItem>();
            prefab.AddComponent<ForfeitDialogue>();
        };
        ForfeitDialogue dialogue = ForfeitDialogue.create();
        int yes = 0, no = 0;
        dialogue.yes.add(() => yes++);
        dialogue.no.add(() => no++);

        dialogue.yesButton.simulateClick();
        dialogue.hide();
        dialogue.noButton.simulateClick();
        dialogue.show();
        dialogue.noButton.simulateClick();

        Assert.Equal(1, yes);
        Assert.Equal(1, no);
    }

    private class Strings : StringsStore
    {
        public override string retrieve(string id)
        {
            return id == "playTitle" ? "Play" : "?";
        }
    }

    [Fact]
    public void LabelsTakeTheirTextAsAKeyExceptClothTiles()
    {
        new Strings();
        try
        {
            GameObject title = new GameObject("title");
            title.AddComponent<tk2dTextMesh>().text = "playTitle";
            title.AddComponent<LocalizedText>();
            GameObject cloth = new GameObject("cloth") { tag = "clothTile" };
            cloth.AddComponent<CCText>().Text = "Polo";
            cloth.AddComponent<LocalizedText>();

            EngineLoop.runFrame();

            Assert.Equal("Play", title.GetComponent<tk2dTextMesh>().text);
            Assert.Equal("Polo", cloth.GetComponent<CCText>().Text);
        }
        finally
        {
            new StringsStore();
        }
    }

    [Fact]
    public void ACountingLabelEndsOnTheTarget()
    {
        tk2dTextMesh label = new GameObject("points").AddComponent<tk2dTextMesh>();
        label.StartCoroutine(LabelAnimation.CountTo(0, 50, 0.5f, label, "Points"));

        EngineLoop.runFrame();
        Assert.NotEqual("Points 50", label.text);
        EngineLoop.runFor(0.6f);

        Assert.Equal("Points 50", label.text);
    }
}
