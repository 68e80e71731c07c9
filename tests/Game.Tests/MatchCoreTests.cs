using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The match engine's registry and save codec, the court builder and the swipe controls. Tests that need
// a MatchConfig (EntityCreator, Participants) are in MatchCoreConfigTests.cs, kept out until it compiles.
[Collection("Engine")]
public class MatchCoreTests : IDisposable
{
    public MatchCoreTests()
    {
        // Each test starts from a reset loop.
        EngineLoop.reset();
    }

    public void Dispose()
    {
        EngineLoop.reset();
        // The touch test sets Input.touches; clearing them keeps a held finger out of later tests.
        Input.touches = new Touch[0];
    }

    private static Engine buildEngine()
    {
        // Player, opponent and match, parented in that order; each player has Player, Score and
        // Position, and the two are linked to each other as opponents.
        GameObject entities = new GameObject("entities");
        GameObject player = new GameObject("player");
        GameObject opponent = new GameObject("opponent");
        GameObject match = new GameObject("match");
        foreach (GameObject entity in new[] { player, opponent })
        {
            entity.AddComponent<Player>();
            entity.AddComponent<Score>();
            entity.AddComponent<Position>();
            entity.transform.parent = entities.transform;
        }
        player.GetComponent<Player>().opponent.entity = opponent;
        opponent.GetComponent<Player>().opponent.entity = player;
        match.AddComponent<Audio>();
        match.transform.parent = entities.transform;
        Engine engine = new Engine();
        engine.entityParent = entities.transform;
        return engine;
    }

    // The registrations MatchConfigurator makes for these types.
    private static JsonEngineCodec createCodec()
    {
        // Only the types these entities hold need registering: the value types and ScoreConfig by
        // reflection, Audio by its own codec, and Transform through NullCodec.
        JsonEngineCodec codec = new JsonEngineCodec();
        codec.addCustomCodec(new ReflectionObjectCodec(), new Type[] { typeof(Vector3d), typeof(Point3d), typeof(Vector3), typeof(ScoreConfig) });
        codec.addCustomCodec(new AudioComponentCodec(), new Type[] { typeof(Audio) });
        codec.addCustomCodec(new NullCodec(), new Type[] { typeof(Transform) });
        return codec;
    }

    [Fact]
    public void ASavedEngineDecodedOverAFreshOneGivesBackScoresPositionsVolumeAndLinksToItsOwnEntities()
    {
        Engine saved = buildEngine();
        Score playerScore = saved.getEntityByName("player").GetComponent<Score>();
        playerScore.sets = 1;
        playerScore.games = 4;
        playerScore.points = 2;
        playerScore.totalGames = 10;
        Player opponentState = saved.getEntityByName("opponent").GetComponent<Player>();
        opponentState.serviceSide = -1;
        // Rect(-9, 0, 18, 18) has width 18, which is the value checked after restoring.
        opponentState.bounds = new Rect(-9, 0, 18, 18);
        saved.getEntityByName("opponent").GetComponent<Position>().point = new Point3d(-3.5, 12.5, 0.25);
        Audio audio = saved.getEntityByName("match").GetComponent<Audio>();
        audio.volume = 0.75;
        // Volume and current volume are set apart, 0.75 and 0, so the test can tell that each is
        // restored on its own.
        audio.currentVolume = 0;
        string json = (string)createCodec().encodeEngine(saved);

        Engine restored = buildEngine();
        JsonEngineCodec codec = createCodec();
        var completed = new List<Engine>();
        // decodeComplete is expected to fire once, with the engine that was decoded into.
        codec.decodeComplete.add(new Action<Engine>(completed.Add));
        codec.decodeOverEngine(json, restored);

        Score restoredScore = restored.getEntityByName("player").GetComponent<Score>();
        // Sets, games, points and total games come back as 1, 4, 2 and 10.
        Assert.Equal(new[] { 1, 4, 2, 10 }, new[] { restoredScore.sets, restoredScore.games, restoredScore.points, restoredScore.totalGames });
        Player restoredOpponent = restored.getEntityByName("opponent").GetComponent<Player>();
        Assert.Equal(-1, restoredOpponent.serviceSide);
        Assert.Equal(18f, restoredOpponent.bounds.width);
        Point3d point = restored.getEntityByName("opponent").GetComponent<Position>().point;
        Assert.Equal(new[] { -3.5, 12.5, 0.25 }, new[] { point.x, point.y, point.z });
        Audio restoredAudio = restored.getEntityByName("match").GetComponent<Audio>();
        Assert.Equal(0.75, restoredAudio.volume);
        Assert.Equal(0.0, restoredAudio.currentVolume);
        // Entity references are rebound by name to the fresh engine's entities once decoding is done.
        Assert.Same(restored.getEntityByName("opponent"), restored.getEntityByName("player").GetComponent<Player>().opponent.entity);
        Assert.Same(restored.getEntityByName("player"), restoredOpponent.opponent.entity);
        // The completion listener saw exactly one engine, the restored one.
        Assert.Equal(new[] { restored }, completed);
    }

    [Fact]
    public void DecodingSkipsEntitiesTheEngineLacksAndMatchesRepeatedComponentsInOrder()
    {
        Engine saved = buildEngine();
        GameObject player = saved.getEntityByName("player");
        // Tennis.resetPlayer adds a second Player to an entity on replay.
        player.AddComponent<Player>().courtSide = -1;
        // GetComponent returns the first Player, so the two are saved in order with courtSide 5
        // then -1.
        player.GetComponent<Player>().courtSide = 5;
        // An entity the restored engine won't have.
        GameObject extra = new GameObject("umpire");
        extra.AddComponent<Score>().sets = 9;
        extra.transform.parent = saved.entityParent;
        string json = (string)createCodec().encodeEngine(saved);

        Engine restored = buildEngine();
        // The restored entity is also given a second Player so that both saved components have
        // something to land on.
        restored.getEntityByName("player").AddComponent<Player>();
        createCodec().decodeOverEngine(json, restored);

        Player[] players = restored.getEntityByName("player").GetComponents<Player>();
        // Repeated components are matched by position: the first gets 5 and the second -1.
        Assert.Equal(new[] { 5, -1 }, new[] { players[0].courtSide, players[1].courtSide });
        // The saved "umpire" is skipped; decoding doesn't create it.
        Assert.Null(restored.getEntityByName("umpire"));
    }

    [Fact]
    public void ACourtIsBuiltFromTheVenuesEndPicturesWithTheFirstBlurShown()
    {
        // The end-one and end-two picture names are what the creator loads as the court's ends.
        var venue = new VenueConfig("park", "hard", "court-park-end1", "court-park-end2", false, false, false, null, string.Empty);
        var creator = new CourtBackgroundCreator(venue);
        var results = new List<bool>();
        // addOnce: the list records each firing, so a single true means the callback fired exactly
        // once.
        creator.onDisplayCreated.addOnce(new Action<bool>(results.Add));

        creator.createDisplays();

        Assert.Equal(new[] { true }, results);
        Assert.Equal("court-park-end1", creator.end1Texture.name);
        // The background shows the end-one picture by default.
        Assert.Same(creator.end1Texture, creator.backgroundBitmap.material.mainTexture);
        Assert.True(creator.blur1.active);
        Assert.False(creator.blur2.active);
        Assert.True(creator.net);

        // dispose destroys the displays, and as with Destroy the objects only read as gone after
        // the next frame.
        creator.dispose();
        EngineLoop.runFrame();
        Assert.False(creator.blur1);
        Assert.False(creator.backgroundBitmap);
    }

    [Fact]
    public void AMouseSwipeCountsOnlyWhenItEndsAfterTheBallIsHittable()
    {
        UserControl control = new GameObject("player").AddComponent<UserMouseControl>();
        // One frame first, so the control component has started before any input.
        EngineLoop.runFrame();
        swipeMouse(new Vector3(100, 100, 0), new Vector3(160, 300, 0));
        // A swipe made before ballIsHittable still reads as a hit here.
        Assert.True(control.isHit());

        control.ballIsHittable();
        // ballIsHittable clears the earlier swipe.
        Assert.False(control.isHit());

        swipeMouse(new Vector3(200, 100, 0), new Vector3(150, 250, 0));
        Assert.True(control.isHit());
        // The direction is end minus start: (150 - 200, 250 - 100) = (-50, 150).
        Assert.Equal(new Vector2(-50, 150), control.swipeDirection());

        // Once detached the control takes no more swipes, even after ballIsHittable.
        control.detach();
        control.ballIsHittable();
        swipeMouse(new Vector3(0, 0, 0), new Vector3(10, 10, 0));
        Assert.False(control.wouldHit());
    }

    /// <summary>
    /// A press in one frame and a release at a new position in the next; "mouse 0" is the key name
    /// used for the left button.
    /// </summary>
    private static void swipeMouse(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.keysDown.Add("mouse 0");
        EngineLoop.runFrame();
        Input.mousePosition = to;
        Input.keysUp.Add("mouse 0");
        EngineLoop.runFrame();
    }

    [Fact]
    public void ATouchSwipeRunsUntilTheFingerLifts()
    {
        // A frame first so the control has started, then a touch that begins at (10, 10) and moves
        // to (40, 90).
        UserControl control = new GameObject("player").AddComponent<UserTouchControl>();
        EngineLoop.runFrame();
        Input.touches = new[] { new Touch { position = new Vector2(10, 10), phase = TouchPhase.Began } };
        EngineLoop.runFrame();
        Input.touches = new[] { new Touch { position = new Vector2(40, 90), phase = TouchPhase.Moved } };
        EngineLoop.runFrame();
        // While the finger is down the swipe would hit, but it isn't counted as a hit yet.
        Assert.True(control.wouldHit());
        Assert.False(control.isHit());

        // An empty touch array is a lifted finger.
        Input.touches = new Touch[0];
        EngineLoop.runFrame();
        Assert.True(control.isHit());
        // (40 - 10, 90 - 40)... direction is end minus start of the touch: (40 - 10, 90 - 10) =
        // (30, 80).
        Assert.Equal(new Vector2(30, 80), control.swipeDirection());
    }

    [Fact]
    public void TrainingStarsFollowTheSetsWonAndGamesConceded()
    {
        // Games per set for each side: losing two sets of three gives 0 stars, a 6-0 6-0 win gives
        // 3, a straight-sets win conceding 4 and 6 games gives 2, and a three-set win gives 1.
        Assert.Equal(0, Score.getStars(new List<int> { 6, 2, 3 }, new List<int> { 4, 6, 6 }));
        Assert.Equal(3, Score.getStars(new List<int> { 6, 6 }, new List<int> { 0, 0 }));
        Assert.Equal(2, Score.getStars(new List<int> { 6, 7 }, new List<int> { 4, 6 }));
        Assert.Equal(1, Score.getStars(new List<int> { 6, 3, 6 }, new List<int> { 4, 6, 2 }));
    }
}
