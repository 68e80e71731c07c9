/*
 * These tests build scenes from plain GameObjects and components, drive them frame by frame
 * through EngineLoop, and then assert on sprite names, text, scale and tile positions. Prefab
 * builders are registered under resource paths such as "Tiles/RankTile" before the code under test
 * loads them. The constructor fixes the frame time and screen size that the expected numbers rely
 * on. Dispose puts back every static value a test can change, so that no test depends on another.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestObjects;

// UI rules that rest on the 2D toolkit: screen scale, scrolling, buttons, labels. The engine stand-in's
// state is static, so this class shares the "Engine" collection.
[Collection("Engine")]
public class UiTests : System.IDisposable
{
    public UiTests()
    {
        EngineLoop.reset();
        // At 30 frames a second, runFor(0.6f) advances about 18 frames.
        EngineLoop.frameTime = 1f / 30;
        // A 960 by 640 screen is exactly twice a 480 by 320 target, which is where the zoom of 2
        // in the scale test comes from.
        Screen.width = 960;
        Screen.height = 640;
    }

    public void Dispose()
    {
        EngineLoop.reset();
        // Prefab builders are static, so a test's builders would otherwise remain visible to later
        // tests.
        EngineLoop.prefabBuilders.Clear();
        Screen.width = 960;
        Screen.height = 640;
        // CameraScaleSettings sets the sprite platform, so it is cleared here.
        tk2dSystem.CurrentPlatform = "";
    }

    /// <summary>
    /// The object stays inactive while its components are added, so they wake only after
    /// TargetResolution and CameraScaleSettings are both in place.
    /// </summary>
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
        // The 640 pixels of height at 20 per unit and zoom 2 come to 16 units, and half of that is
        // 8.
        Assert.Equal(-8f, ScreenSize.screenExtents.y, 3);

        // The first camera is destroyed so that only the second camera's settings choose the
        // platform.
        Object.DestroyImmediate(cam.gameObject);
        // The screen is 1.5 times a 640 wide target, and the test expects that scale to select the
        // 2x set.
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
        // With 100 units of content and 24 in view, the scroll range is 76, so Value is a fraction
        // of 76 units.
        scroller.VisibleAreaLength = 24;
        GameObject background = new GameObject("background");
        // The background is kept inactive until its scroller is assigned, so it wakes already
        // linked to the scroller.
        background.SetActive(false);
        MeshRenderer surface = background.AddComponent<MeshRenderer>();
        background.AddComponent<RepeatingScrollingBackground>().scroller = scroller;
        background.SetActive(true);

        // A screen is 480 target pixels at 20 per unit: 24 units.
        scroller.Value = 24f / (100 - 24);

        // A move of 24 units is one screen, which shifts the texture by exactly one tile.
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

        // At 20 points per heart, 47 fills the first two hearts and leaves 7 points in the third.
        bar.setEnergyValue(47);

        string[] shown = System.Array.ConvertAll(hearts, heart => heart.CurrentSprite.name);
        Assert.Equal(new[] { "icon_heart_full", "icon_heart_full", "icon_heart_full", "icon_heart_empty", "icon_heart_empty" }, shown);
        // 7 of the third heart's 20 points are there, so 13/20 of its width of 5 is masked.
        Assert.Equal(3.25f, masks[2].transform.localScale.x, 3);
        // A full heart is not masked at all, and an empty heart shows its empty sprite with a zero
        // mask.
        Assert.Equal(0f, masks[1].transform.localScale.x, 3);
        Assert.Equal(0f, masks[3].transform.localScale.x, 3);
    }

    [Fact]
    public void TheForfeitDialogueAnswersOnlyWhileShownAndOncePerPress()
    {
        // ForfeitDialogue.create loads the prefab through this builder, which gives it a message,
        // the two buttons and the dialogue component.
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

        // The dialogue is shown, so this press counts as a yes.
        dialogue.yesButton.simulateClick();
        dialogue.hide();
        // The dialogue is hidden here, so this press must be ignored.
        dialogue.noButton.simulateClick();
        dialogue.show();
        // Only this press counts as a no, which leaves each answer at exactly one.
        dialogue.noButton.simulateClick();

        Assert.Equal(1, yes);
        Assert.Equal(1, no);
    }

    private class Strings : StringsStore
    {
        public override string retrieve(string id)
        {
            // Every id except playTitle maps to "?", so any text that was looked up by mistake
            // would be visible.
            return id == "playTitle" ? "Play" : "?";
        }
    }

    [Fact]
    public void LabelsTakeTheirTextAsAKeyExceptClothTiles()
    {
        // The test relies on constructing a store to make it the one that labels read from, and
        // the finally block installs a plain store again.
        new Strings();
        try
        {
            GameObject title = new GameObject("title");
            title.AddComponent<tk2dTextMesh>().text = "playTitle";
            title.AddComponent<LocalizedText>();
            // The clothTile tag exempts this label, so "Polo" must survive even though the store
            // would turn it into "?".
            GameObject cloth = new GameObject("cloth") { tag = "clothTile" };
            cloth.AddComponent<CCText>().Text = "Polo";
            cloth.AddComponent<LocalizedText>();

            // A single frame is enough for both LocalizedText components to run.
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
        // The label counts from 0 to 50 over half a second.
        label.StartCoroutine(LabelAnimation.CountTo(0, 50, 0.5f, label, "Points"));

        EngineLoop.runFrame();
        // One frame of 1/30 s is too short to reach the target.
        Assert.NotEqual("Points 50", label.text);
        // 0.6 s is longer than the 0.5 s count, so the label must have finished.
        EngineLoop.runFor(0.6f);

        Assert.Equal("Points 50", label.text);
    }

    // A swipe as the toolkit reports it: the content follows the finger over a few frames.
    private static void swipe(tk2dUIScrollableArea scroller, float toValue)
    {
        float from = scroller.Value;
        // The flag stays set across the five steps, and each step moves a fifth of the way. From 0
        // to 2/3, for example, the first frame sets 2/15.
        scroller.isSwipeScrollingInProgress = true;
        for (int frame = 1; frame <= 5; frame++)
        {
            scroller.Value = Mathf.Lerp(from, toValue, frame / 5f);
            EngineLoop.runFrame();
        }
        scroller.isSwipeScrollingInProgress = false;
    }

    [Fact]
    public void TheCentredListReportsEachTileSwipedToOnce()
    {
        foreach (string tile in new[] { "Clothing", "Racquet", "Shoe", "Friend" })
            EngineLoop.prefabBuilders["Tiles/ClubTile" + tile] = prefab => prefab.AddComponent<tk2dUIItem>();
        tk2dUIScrollableArea scroller = new GameObject("Scroller").AddComponent<tk2dUIScrollableArea>();
        scroller.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
        CenteredList menu = new CenteredList(scroller.gameObject);
        menu.setData(new TileData[] { new ClubTileData("clothing"), new ClubTileData("menuRacquet"), new ClubTileData("menuShoe"), new ClubTileData("menuFriend") });
        var changes = new System.Collections.Generic.List<string>();
        // The cast gives the lambda the two-renderer delegate type that add receives.
        menu.itemRendererChanged.add((System.Action<ItemRenderer, ItemRenderer>)((previous, current) => changes.Add(previous.getData().id + ">" + current.getData().id)));
        EngineLoop.runFrame();

        // Four tiles of 15 with one tile in view scroll over 45: two thirds is the third tile.
        swipe(scroller, 2f / 3);
        // 0.7 of 45 is 31.5, or 2.1 tiles, which is still the third tile, so no second change is
        // reported for this swipe.
        swipe(scroller, 0.7f);

        Assert.Equal(new[] { "clothing>menuRacquet", "menuRacquet>menuShoe" }, changes);
        Assert.Equal("menuShoe", menu.currentItem.getData().id);
        // currentPosition counts from zero, so the third tile is 2.
        Assert.Equal(2, menu.currentPosition);

        // A tile replaced in place, as the main menu swaps its first one, leaves the others where they were.
        menu.replaceItemAt(0, new ClubTileData("menuFriend"));
        // A value of 1/3 is 15 units, one tile, so the list moves back to the racquet, which
        // replaceItemAt left at index 1.
        swipe(scroller, 1f / 3);
        Assert.Equal("menuShoe>menuRacquet", changes.Last());
    }

    [Fact]
    public void TheMainMenusTilesGivenAgainStartAtTheTopOfTheList()
    {
        // The tour tile's prefab has a CCText title and a background with a main colour sprite,
        // while the training prefab has a text mesh title and no background.
        EngineLoop.prefabBuilders["Tiles/MainTileTour"] = prefab =>
        {
            MainMenuItemRenderer tile = prefab.AddComponent<MainMenuItemRenderer>();
            tile.uiItem = prefab.AddComponent<tk2dUIItem>();
            tile.title1CCText = child(prefab, "title1").AddComponent<CCText>();
            tile.title2 = child(prefab, "title2").AddComponent<CCText>();
            tile.background = child(prefab, "background").AddComponent<TileBackground>();
            tile.background.mainColourSprite = child(tile.background.gameObject, "main").AddComponent<tk2dSprite>();
        };
        EngineLoop.prefabBuilders["Tiles/MainTileTraining"] = prefab =>
        {
            MainMenuItemRenderer tile = prefab.AddComponent<MainMenuItemRenderer>();
            tile.uiItem = prefab.AddComponent<tk2dUIItem>();
            tile.title1TextMesh = child(prefab, "title1").AddComponent<tk2dTextMesh>();
            tile.title2 = child(prefab, "title2").AddComponent<CCText>();
        };
        // The main menu's list: tiles each of its own length, down the Y axis.
        tk2dUIScrollableArea scroller = new GameObject("Scroller").AddComponent<tk2dUIScrollableArea>();
        scroller.scrollAxes = tk2dUIScrollableArea.Axes.YAxis;
        CenteredList menu = new CenteredList(scroller.gameObject, 1);
        TileData[] tiles = { new MainMenuTileData("menuTour", "Open", "Round 1", null, Color.white, Color.white, ""), new MainMenuTileData("menuPractice", new MatchConfig { id = "club2" }) };

        menu.setData(tiles);
        // The same data is given a second time, and the tiles must be laid out again from the top,
        // not after the first set.
        menu.setData(tiles);

        // The tour tile is 5.05 long and the practice tile 4: one step is half of each and 1.
        Assert.Equal(new[] { 0f, -5.525f }, menu.itemRenderers.Select(tile => tile.transform.localPosition.y));
    }

    // The friends table as FriendsSceneController builds it: rank rows 2.8 high down the Y axis, a page
    // of 7 rows in view, so 9 tiles over the list.
    private static OptimizedScroller friendsTable(int rows)
    {
        EngineLoop.prefabBuilders["Tiles/RankTile"] = prefab =>
        {
            RankItemRenderer tile = prefab.AddComponent<RankItemRenderer>();
            tile.uiItem = prefab.AddComponent<tk2dUIItem>();
            tile.displayName = child(prefab, "displayName").AddComponent<tk2dTextMesh>();
            tile.points = child(prefab, "points").AddComponent<tk2dTextMesh>();
            tile.rank = child(prefab, "rank").AddComponent<tk2dTextMesh>();
            tile.line = child(prefab, "line");
            tile.arrow = child(prefab, "arrow").AddComponent<tk2dSprite>();
        };
        GameObject scroller = new GameObject("Scroller");
        // The collider's 7 times 2.8 height sets the visible area to seven rows.
        scroller.AddComponent<tk2dUIScrollableArea>().contentContainer.AddComponent<BoxCollider>().size = new Vector3(30, 7 * 2.8f, 1);
        OptimizedScroller menu = new OptimizedScroller(scroller, true, 7, true);
        // Ranks run from 1 to rows, and each rank's points are 1000 minus the rank.
        menu.setData(Enumerable.Range(1, rows).Select(rank => new RankTileData(new PlayerRank { displayName = "P" + rank, playerid = rank, rank = rank, points = 1000 - rank })).ToArray());
        EngineLoop.runFrame();
        return menu;
    }

    // Every tile shows the row of the slot it sits in, and the page of rows from the current one is shown.
    private static void assertPageShown(OptimizedScroller menu, int current)
    {
        // Each slot is a tile's distance down divided by 2.8 and rounded. ToDictionary throws if
        // two tiles share a slot.
        var slots = menu.itemRenderers.Cast<RankItemRenderer>().ToDictionary(tile => Mathf.RoundToInt(-tile.transform.localPosition.y / 2.8f));
        Assert.Equal(9, slots.Count);
        // Slots count from zero and ranks from one, so slot 4 must show "5".
        Assert.All(slots, slot => Assert.Equal((slot.Key + 1).ToString(), slot.Value.rank.text));
        Assert.All(Enumerable.Range(current, 7), row => Assert.Contains(row, slots.Keys));
    }

    [Fact]
    public void TheRecycledTilesShowTheRowsScrolledToDownToTheLastAndBack()
    {
        OptimizedScroller menu = friendsTable(30);
        tk2dUIScrollableArea scroller = GameObject.Find("Scroller").GetComponent<tk2dUIScrollableArea>();

        // With 30 rows and 7 in view, the list scrolls over 23 rows, so k/23 brings row k to the
        // top. Here that is row 9.
        swipe(scroller, 9f / 23);
        assertPageShown(menu, 9);
        // A value of 1 is the last page, which is rows 23 to 29.
        swipe(scroller, 1);
        assertPageShown(menu, 23);
        swipe(scroller, 4f / 23);
        assertPageShown(menu, 4);
    }

    [Fact]
    public void TheFriendsTableOpenedOnThePlayersRowShowsItsPage()
    {
        OptimizedScroller menu = friendsTable(30);

        // 17 is the zero-based row, so the page from row 17 should be shown without a swipe.
        menu.scrollToIndexInstantly(17);
        EngineLoop.runFrame();
        assertPageShown(menu, 17);

        // The swipe starts from 17/23 and moves one row further, to 18.
        swipe(GameObject.Find("Scroller").GetComponent<tk2dUIScrollableArea>(), 18f / 23);
        assertPageShown(menu, 18);
    }
}
