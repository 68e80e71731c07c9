/*
 * Runs practice drills, boss training and the tutorial end to end on the test engine loop. The
 * constructor resets the loop, points the data paths at a fresh temporary folder, registers prefab
 * builders so that each prefab the game loads carries the components its scripts reach for, then
 * gives the app a new StoreManager and a fixed player account. Each test builds a match with
 * level, starts it with start, and steps frames with EngineLoop.runUntil or runFor. It then checks
 * the (won, forfeit) pairs the messenger recorded against the practice component, the stored
 * progress and the result screens. Dispose undoes the loop state and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Practice drills played by the frame loop from the drill list to the stored result, a drill replayed
// and left from its result, boss training through Tennis, and the tutorial screen. The computer plays
// the user's side.
[Collection("Engine")]
public class PracticeTests : IDisposable
{
    private readonly App app;
    /// <summary>
    /// The GUID makes the folder unique to each test instance, so stored progress from one test is
    /// not seen by another; Dispose deletes it recursively.
    /// </summary>
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "practice-tests-" + Guid.NewGuid().ToString("N"));

    public PracticeTests()
    {
        // Clears loop state left by an earlier test in the Engine collection before paths and
        // builders are set.
        EngineLoop.reset();
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Gives the forfeit dialogue prefab three named children, one text and two clickable
        // items, attached before the ForfeitDialogue component is added.
        EngineLoop.prefabBuilders["Components/ForfeitDialogue"] = prefab =>
        {
            new GameObject("Message").AddComponent<CCText>().transform.parent = prefab.transform;
            new GameObject("YesButton").AddComponent<tk2dUIItem>().transform.parent = prefab.transform;
            new GameObject("NoButton").AddComponent<tk2dUIItem>().transform.parent = prefab.transform;
            prefab.AddComponent<ForfeitDialogue>();
        };
        // The sound and forfeit buttons only need a clickable item.
        foreach (string button in new[] { "Components/SoundOnButton", "Components/SoundOffButton", "Components/ForfeitButton" })
        {
            EngineLoop.prefabBuilders[button] = prefab => prefab.AddComponent<tk2dUIItem>();
        }
        // Success and Fail both build a PracticeResult; fill points every public object field of
        // these screens at a child, so the tests can click replayButton and continueButton.
        EngineLoop.prefabBuilders["components/PracticeIntroduction"] = prefab => fill(prefab.AddComponent<PracticeIntroduction>());
        EngineLoop.prefabBuilders["Components/PracticeSuccess"] = prefab => fill(prefab.AddComponent<PracticeResult>());
        EngineLoop.prefabBuilders["Components/PracticeFail"] = prefab => fill(prefab.AddComponent<PracticeResult>());
        EngineLoop.prefabBuilders["components/AttributeEnhanced"] = prefab => fill(prefab.AddComponent<AttributeEnhanced>());
        // Entity prefabs all get what entity adds. The ball machine also carries the player
        // config, reaction and player components.
        EngineLoop.prefabBuilders["Entity/PracticeDisplay"] = prefab =>
        {
            prefab.AddComponent<UnityComponentWrapper>();
            entity(prefab);
        };
        EngineLoop.prefabBuilders["Entity/BallMachine"] = prefab =>
        {
            prefab.AddComponent<BallMachine>();
            prefab.AddComponent<PlayerConfigComponent>();
            prefab.AddComponent<Reaction>();
            prefab.AddComponent<Player>();
            entity(prefab);
        };
        EngineLoop.prefabBuilders["Entity/PlacementTarget"] = prefab =>
        {
            prefab.AddComponent<PlacementTargetDisplay>();
            entity(prefab);
        };
        // A new StoreManager replaces any from an earlier test and is initialised against the app
        // after persistentDataPath already names the fresh folder.
        app = App.Instance();
        app.storeManager = new StoreManager();
        app.storeManager.init(app);
        PlayerAccount account = app.storeManager.accountStore.playerAccount;
        account.playerId = "42";
        account.female = false;
        account.avatar = new STAvatar();
    }

    /// <summary>
    /// Restores the shared loop. The frame time goes back to a thirtieth of a second because start
    /// lengthens it to a tenth.
    /// </summary>
    public void Dispose()
    {
        EngineLoop.reset();
        EngineLoop.prefabBuilders.Clear();
        EngineLoop.sceneBuilders.Clear();
        EngineLoop.frameTime = 1f / 30f;
        Directory.Delete(dataFolder, true);
    }

    private static void entity(GameObject prefab)
    {
        // The display is filled, so the objects it refers to exist as children.
        fill(prefab.AddComponent<STDisplay>());
        prefab.AddComponent<Position>().point = new Point3d(0, 0, 0);
        prefab.AddComponent<Pause>();
    }

    // A prefab as its inspector sets it up: every object a game component refers to is a child of it,
    // set up the same way.
    private static void fill(Component component)
    {
        // Only components from the assembly defining Practice are filled, which also ends the
        // recursion at engine types such as Transform or text components.
        if (component.GetType().Assembly != typeof(Practice).Assembly) return;
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field already holding a live object is kept; a Unity Object converts to false when
            // it is null or destroyed.
            if (field.GetValue(component) is UnityEngine.Object set && set) continue;
            // Fields that are neither GameObject nor a Component type, such as strings or numbers,
            // are left alone.
            if (field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType)) continue;
            GameObject child = new GameObject(field.Name);
            child.transform.parent = component.transform;
            // A GameObject field takes the child itself and a Transform field takes the child's
            // transform. Any other component type is added to the child, assigned and filled in
            // turn, so nested references are set up too.
            if (field.FieldType == typeof(GameObject)) field.SetValue(component, child);
            else if (field.FieldType == typeof(Transform)) field.SetValue(component, child.transform);
            else
            {
                Component part = child.AddComponent(field.FieldType);
                field.SetValue(component, part);
                fill(part);
            }
        }
    }

    // A level of the player's drill list, chosen as PracticeMenu does and configured as the game views
    // do. A weak player swings up to ten seconds off, so hardly a ball is hit.
    private MatchConfig level(string id, bool strong)
    {
        // The drill's configuration comes from the players store by id.
        MatchConfig match = app.storeManager.playersStore.retrieveMatch(id);
        // One FinishTraining is shared by the match and the score handler, so the handler's
        // outcome is what match.finishComponent.won later shows.
        var finish = new FinishTraining();
        match.finishComponent = finish;
        // Boss ids get the boss finish system and score handler; every other id gets the training
        // pair.
        if (GameModes.isBoss(id))
        {
            match.finishSystem = typeof(FinishBossTrainingSystem);
            match.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, finish);
        }
        else
        {
            match.finishSystem = typeof(FinishTrainingSystem);
            match.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, finish);
        }
        match.pracometer = true;
        // The control and accuracy overrides follow configureMatch, so they act on the player it
        // configured.
        app.storeManager.matchConfigurator.configureMatch(match);
        match.player.userControlled = false;
        if (!strong) match.player.timingAccuracy = 600;
        return match;
    }

    // The game GameViewBase.createTennisGame picks, started as PracticeGameView starts it once the tip
    // has gone.
    private static TennisGame start(MatchConfig match, List<(bool, bool)> finished, List<(bool, bool)> exits)
    {
        // Points take seconds of game time: long frames keep the tests short.
        EngineLoop.frameTime = 0.1f;
        // Boss ids play full Tennis. Service drills, and timing drills that are also level 2, play
        // Practice, and every other drill gets the ball machine. && binds tighter than ||, so the
        // test reads service || (timing && level2).
        TennisGame game = GameModes.isBoss(match.id) ? new Tennis()
            : GameModes.isService(match.id) || GameModes.isTiming(match.id) && GameModes.isLevel2(match.id) ? new Practice() : new BallMachineGame();
        game.initialise(match);
        // Each messenger event appends its (won, forfeit) pair to the caller's list, so tests both
        // count the events and compare the pairs.
        game.getMessenger().matchFinished.add(new Action<bool, bool>((won, forfeit) => finished.Add((won, forfeit))));
        game.getMessenger().exitMatch.add(new Action<bool, bool>((won, forfeit) => exits.Add((won, forfeit))));
        // Court, engine, tip objects and start run in order; then resume is dispatched so play
        // begins without a hand-dismissed tip.
        game.loadCourt();
        game.loadEngine();
        game.setVisibleObjectsFortip(true);
        game.start();
        game.getMessageBus().resume.dispatch();
        return game;
    }

    [Theory]
    [InlineData(GameModes.timingNoviceMale, true)]
    [InlineData(GameModes.timingNoviceMale, false)]
    [InlineData(GameModes.placementNoviceMale, true)]
    [InlineData(GameModes.placementNoviceMale, false)]
    [InlineData(GameModes.serviceNoviceMale, true)]
    [InlineData(GameModes.serviceNoviceMale, false)]
    [InlineData(GameModes.timingNovice2Male, true)]
    [InlineData(GameModes.timingNovice2Male, false)]
    public void ADrillIsJudgedBallByBallToItsResultWhichIsStored(string id, bool strong)
    {
        // A fixed seed makes feeds and swings repeat from run to run.
        UnityEngine.Random.seed = 3;
        MatchConfig match = level(id, strong);
        var finished = new List<(bool, bool)>();
        TennisGame game = start(match, finished, new List<(bool, bool)>());
        Participants participants = game.getEngine().getEntityByName("match").GetComponent<Participants>();
        // Where each ball the far side plays first lands.
        var fed = new List<Point3d>();
        bool farShot = false;
        // farShot records whether player2, the far side, made the last hit. The next bounce is
        // that ball's first landing: it is recorded and the flag cleared, so later bounces of the
        // same ball are skipped.
        game.getMessageBus().hitBall.add(new Action<bool>(userHit => farShot = participants.lastHitBy == participants.player2));
        game.getMessageBus().bounce.add(new Action<Point3d, int, bool>((point, side, onGround) =>
        {
            if (farShot) fed.Add(point);
            farShot = false;
        }));

        Assert.True(EngineLoop.runUntil(() => finished.Count > 0, 3000));

        PracticeComponent practice = match.practiceComponent;
        // Exactly one finish, won only by the strong player and never a forfeit.
        Assert.Equal(new[] { (strong, false) }, finished);
        Assert.Equal(strong, practice.currentScore >= practice.requiredScore);
        // The strong player reaches the required score with attempts to spare, while the weak one
        // uses every attempt.
        Assert.Equal(strong, practice.remainingAttempts > 0);
        BestResultPractice stored = app.storeManager.progressStore.retrievePractice(id);
        Assert.Equal(strong, stored.complete);
        // Attempts are stored as those used; for example, a maxAttempts of 10 with 3 remaining
        // stores 7.
        Assert.Equal(practice.maxAttempts - practice.remainingAttempts, stored.attempts);
        Assert.Equal(strong, match.finishComponent.won);
        // The score display follows the count: the balls left and a lit target per good ball, or the
        // timing run and lives left.
        PracticeHudScore hud = UnityEngine.Object.FindObjectOfType<PracticeHudScore>();
        PracticeHudTimingScore timing = UnityEngine.Object.FindObjectOfType<PracticeHudTimingScore>();
        // Only drills with the balls-and-targets display have a PracticeHudScore; otherwise the
        // timing display must be present.
        if (hud)
        {
            Assert.Equal(StringsStore.Get("balls") + " " + practice.remainingAttempts, hud.balls.text);
            // Lit targets are white, capped at the number of targets, so a score above the target
            // count lights them all.
            Assert.Equal(Math.Min(practice.currentScore, hud.targets.Count), hud.targets.FindAll(target => target.color == Color.white).Count);
        }
        else
        {
            Assert.Equal(new[] { practice.currentScore + "/" + practice.requiredScore, practice.remainingAttempts.ToString() }, new[] { timing.current.text, timing.lives.text });
            // A replay shows the best the run has just stored, as opening the drill again would.
            Assert.Equal("0", timing.best.text);
            // Two frames let the result screen appear before its replay button is clicked.
            EngineLoop.runFor(2);
            UnityEngine.Object.FindObjectOfType<PracticeResult>().replayButton.simulateClick();
            Assert.Equal(stored.scoreToStr(stored.playerScore), timing.best.text);
            // The weak run's stored score still shows as 0.
            Assert.Equal(strong, timing.best.text != "0");
        }
        // Only the ball machine's feeds are checked against its delivery list.
        if (game is BallMachineGame)
        {
            // The machine feeds its deliveries in order, starting the list again after the last.
            List<Delivery> deliveries = match.ballMachine.deliveries;
            Assert.NotEmpty(fed);
            for (int ball = 0; ball < fed.Count; ball++)
            {
                Assert.True(fed[ball].y < 0);
                // Ball i uses delivery i modulo the count: with 4 deliveries, ball index 4 repeats
                // the first. A delivery named with a Left ending must land at negative x.
                Assert.Equal(deliveries[ball % deliveries.Count].ToString().EndsWith("Left"), fed[ball].x < 0);
            }
        }
    }

    [Fact]
    public void AFailedNoviceDrillIsReplayedFromItsResultWithEveryAttemptAndLeftThroughExit()
    {
        UnityEngine.Random.seed = 3;
        // A weak player, so the placement drill is lost.
        MatchConfig match = level(GameModes.placementNoviceMale, false);
        var finished = new List<(bool, bool)>();
        var exits = new List<(bool, bool)>();
        TennisGame game = start(match, finished, exits);
        Assert.True(EngineLoop.runUntil(() => finished.Count > 0, 3000));
        // Frames for the result screen to appear.
        EngineLoop.runFor(2);

        PracticeResult result = UnityEngine.Object.FindObjectOfType<PracticeResult>();
        result.replayButton.simulateClick();
        EngineLoop.runFor(1);
        PracticeComponent practice = match.practiceComponent;
        // Replay resets the score to 0 and restores every attempt.
        Assert.Equal(new[] { 0, practice.maxAttempts }, new[] { practice.currentScore, practice.remainingAttempts });
        Assert.False(match.finishComponent.won);
        // Replaying does not leave the match.
        Assert.Empty(exits);
        // The drill plays again from its first ball and target.
        Assert.True(EngineLoop.runUntil(() => finished.Count > 1, 3000));
        EngineLoop.runFor(2);

        UnityEngine.Object.FindObjectOfType<PracticeResult>().continueButton.simulateClick();
        // Continue on the second result leaves the match: one exit, lost and not forfeited.
        Assert.Equal(new[] { (false, false) }, exits);
    }

    [Fact]
    public void ADrillForfeitedFromThePauseCardIsLeftAtOnceAsLost()
    {
        UnityEngine.Random.seed = 3;
        MatchConfig match = level(GameModes.serviceNoviceMale, true);
        var finished = new List<(bool, bool)>();
        var exits = new List<(bool, bool)>();
        TennisGame game = start(match, finished, exits);
        EngineLoop.runFor(3);
        Engine engine = game.getEngine();

        // The pause click goes to the clickable item on the pause entity's display object.
        engine.getEntityByName("pauseButton").GetComponent<STDisplay>().displayObject.GetComponent<tk2dUIItem>().simulateClick();
        EngineLoop.runFor(1);
        Scorecard scorecard = engine.getEntityByName("scorecard").GetComponent<Scorecard>();
        // Forfeit opens the confirmation, and yes confirms it.
        scorecard.forfeitBtn.simulateClick();
        scorecard.forfeitYes.simulateClick();

        // The exit comes within ten steps, with no result screen to click through.
        Assert.True(EngineLoop.runUntil(() => exits.Count > 0, 10));
        Assert.Equal(new[] { (false, true) }, finished);
        Assert.Equal(new[] { (false, true) }, exits);
        // A forfeited drill stores no progress, even with a strong player.
        Assert.Null(app.storeManager.progressStore.retrievePractice(GameModes.serviceNoviceMale));
    }

    [Fact]
    public void ALostBossTrainingMatchStoresNoStarsAndIsReplayedFromTheFinish()
    {
        UnityEngine.Random.seed = 4;
        MatchConfig match = level(GameModes.bossNoviceMale, false);
        var finished = new List<(bool, bool)>();
        TennisGame game = start(match, finished, new List<(bool, bool)>());
        int starts = 0;
        // Counting begins after start has already started the match, so only later starts are
        // counted.
        game.getMessenger().matchStarted.add(new Action(() => starts++));

        Assert.True(EngineLoop.runUntil(() => finished.Count > 0, 3000));

        Assert.Equal(new[] { (false, false) }, finished);
        BestResultPractice stored = app.storeManager.progressStore.retrievePractice(GameModes.bossNoviceMale);
        Assert.Equal(0, stored.stars);
        Assert.False(stored.complete);
        // Frames for the finish message to appear.
        EngineLoop.runFor(4);
        GameObject.Find("FinishMessage").GetComponent<FinishMessage>().continueToScorecard.simulateClick();
        EngineLoop.runFor(1);
        // One new start, with the player's points and sets back to zero and no second finish,
        // shows the match replayed from the finish.
        Assert.Equal(1, starts);
        Score player = game.getEngine().getEntityByName("player").GetComponent<Score>();
        Assert.Equal(new[] { 0, 0 }, new[] { player.totalPoints, player.sets });
        Assert.Single(finished);
    }

    [Fact]
    public void AWonBossTrainingPromotesTheTier()
    {
        UnityEngine.Random.seed = 4;
        MatchConfig match = level(GameModes.bossNoviceMale, true);
        var finished = new List<(bool, bool)>();
        start(match, finished, new List<(bool, bool)>());

        Assert.True(EngineLoop.runUntil(() => finished.Count > 0, 3000));

        Assert.Equal(new[] { (true, false) }, finished);
        // Winning sets propackPromotion to 1.
        Assert.Equal(1.0, app.storeManager.settingsStore.retrieve("propackPromotion"));
        Assert.Equal(StringsStore.Get("practiceSuccess7"), GameObject.Find("FinishMessage").GetComponent<FinishMessage>().subMessage);
    }

    [Fact]
    public void TheTutorialPlaysItsPointsOnTheTutorialScreenThenEndsThroughEndTutorial()
    {
        // Scene builders supply the objects of the Menu and TutorialView scenes; the overlay holds
        // a swipe animation and an instruction panel.
        EngineLoop.sceneBuilders["Menu"] = () => new GameObject("MenuController").AddComponent<ViewContainer>();
        EngineLoop.sceneBuilders["TutorialView"] = () =>
        {
            GameObject overlay = new GameObject("TutorialOverlay");
            new GameObject("Swipe").AddComponent<Animation>().transform.parent = overlay.transform;
            new GameObject("Panel").AddComponent<TutorialInstruction>().transform.parent = overlay.transform;
            new GameObject("TutorialViewController").AddComponent<TutorialView>();
        };
        // The menu is pushed first, and the test ends once the menu controller is the current,
        // enabled view again.
        app.pushView("Menu");
        EngineLoop.runFor(1);
        app.pushView("TutorialView");
        EngineLoop.runFor(1);
        Assert.True(app.currentView is TutorialView);
        TutorialState state = UnityEngine.Object.FindObjectOfType<TutorialState>();
        Assert.True(state.overlay.activeSelf);
        // Before any point is played, the overlay is shown and tutorialCompleted is still 0.
        Assert.Equal(0.0, app.storeManager.settingsStore.retrieve("tutorialCompleted"));

        Assert.True(EngineLoop.runUntil(() => app.currentView && app.currentView.name == "MenuController" && app.currentView.enabled, 3000));

        // Every point the tutorial planned was played before it returned to the menu.
        Assert.Equal(state.pointsToPlay, state.pointsPlayed);
        Assert.Equal(1.0, app.storeManager.settingsStore.retrieve("tutorialCompleted"));
    }
}
