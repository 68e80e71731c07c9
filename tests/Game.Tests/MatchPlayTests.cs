/*
 * Plays full matches between two computer players through Tennis, from initialise to start, and
 * checks the score at the end, the result the post-match handler stores and the exit taken through
 * the finish message; one test forfeits from the pause card instead. Other tests build only the
 * entities and the score and play systems, then drive points by dispatching bus messages by hand,
 * with no frames run. The constructor points the app's data folder to a temporary folder,
 * registers the forfeit dialogue prefab, starts the app's stores and sets long frames. Dispose
 * puts the folders and frame time back and deletes the temporary data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Match play: points played by the systems Tennis adds, the rules and the score they keep, the end of a
// match through the post-match score handler and the finish system (a boss training match in sets, a
// daily challenge in points or games), and a forfeit.
[Collection("Engine")]
public class MatchPlayTests : IDisposable
{
    /// <summary>
    /// Started in the constructor; its store manager is where the post-match handlers write
    /// results.
    /// </summary>
    private readonly App app;
    /// <summary>
    /// A fresh folder for each test object, so stored progress and daily results don't carry over
    /// between tests.
    /// </summary>
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "match-play-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The folder values in force when the object is made, restored in Dispose.
    /// </summary>
    private readonly string[] folders = { Application.persistentDataPath, Application.streamingAssetsPath, EngineLoop.resourcesFolder };

    public MatchPlayTests()
    {
        EngineLoop.reset();
        // Saved data goes to the temporary folder; streaming assets and resources are read from
        // folders beside the test binaries.
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineLoop.prefabBuilders["Components/ForfeitDialogue"] = prefab =>
        {
            new GameObject("Message").AddComponent<CCText>().transform.parent = prefab.transform;
            new GameObject("YesButton").AddComponent<tk2dUIItem>().transform.parent = prefab.transform;
            new GameObject("NoButton").AddComponent<tk2dUIItem>().transform.parent = prefab.transform;
            prefab.AddComponent<ForfeitDialogue>();
        };
        // The stores as the start-up makes them, for a signed-in player.
        app = App.Instance();
        // init builds the stores, so the account it makes can be filled in only after it.
        app.init();
        PlayerAccount account = app.storeManager.accountStore.playerAccount;
        account.playerId = "42";
        account.female = false;
        // Points take seconds of game time: long frames keep the tests short (the ball's flight is
        // worked out exactly between frames).
        EngineLoop.frameTime = 0.1f;
    }

    public void Dispose()
    {
        EngineLoop.reset();
        EngineLoop.prefabBuilders.Clear();
        EngineLoop.frameTime = 1f / 30f;
        Application.persistentDataPath = folders[0];
        Application.streamingAssetsPath = folders[1];
        EngineLoop.resourcesFolder = folders[2];
        // Removes the temporary folder and everything the stores wrote into it.
        Directory.Delete(dataFolder, true);
    }

    // A computer player with the attributes of the shipped players.
    private static PlayerConfig computer(string id)
    {
        // Both sides use these same numbers, so neither player is stronger by attributes alone.
        return new PlayerConfig
        {
            id = id, shortName = id, fullName = id, runSpeed = 8, serveSpeed = 150, smashSpeed = 140, forehandSpeed = 110, backhandSpeed = 100,
            followThroughTime = 0.3, reactionTime = 0.5, accuracy = 0.75, shotPlacement = 0.5, timingAccuracy = 3,
        };
    }

    // A club boss match played again (isReplay), as PracticeMenu builds one, between two computer players.
    // Training matches are played in sets.
    private MatchConfig bossMatch()
    {
        // The same FinishTraining object is the config's finishComponent and the handler's target,
        // so the result the handler records can be read from config.finishComponent.
        var finish = new FinishTraining();
        var config = new MatchConfig
        {
            id = "club2", gameMode = "practice", gameModeLogoName = "practice", gameLevel = 7, isReplay = true,
            venue = new VenueConfig("park", "hard", "court-park-end1", "court-park-end2", false, true, false, null, string.Empty),
            player = computer("youMale"), opponent = computer("bossMale1"), playerRacquet = new Racquet(), opponentRacquet = new Racquet(),
            forfeitDialogue = ForfeitDialogue.create(), finishComponent = finish, finishSystem = typeof(FinishBossTrainingSystem),
            postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, finish),
        };
        // GameType(1) with its assign sets the match's scoring on the config; the theory's "sets"
        // case expects a one-set match.
        new GameType(1).assign(config);
        // The dialogue stays hidden until a forfeit is asked for.
        config.forfeitDialogue.gameObject.SetActive(false);
        return config;
    }

    // A daily challenge, the mode whose events set a game type of points or games: the server stand-in's
    // first event, stored as the daily service stores it and configured as MatchConfigurator does, between
    // two computer players.
    private MatchConfig dailyMatch(string scoreType, int gameLength)
    {
        string file = Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files", "dailyEvents.json");
        var json = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(File.ReadAllText(file))["events"].Childs.First();
        DailyMatchChallenge daily = DailyMatchChallenge.parseJSON(json);
        // The event type and game type are set before storing, so the stored event carries the
        // scoring the test asks for.
        daily.eventType = "daily";
        daily.gameType = new GameType { scoreType = scoreType, gameLength = gameLength };
        app.storeManager.dailyStore.storeDailyEvents(new List<DailyMatchChallenge> { daily });
        // Storing and reading back means the config is built from the event as the daily store
        // returns it.
        daily = app.storeManager.dailyStore.retrieveDailyEvent(daily.matchId);
        var finish = new FinishDaily();
        var config = new MatchConfig
        {
            id = daily.matchId, gameMode = "daily", gameModeLogoName = "daily", title = daily.title, isDaily = true, isToken = true,
            venue = daily.venueConfig, player = computer("youMale"), opponent = computer(daily.opponent.id),
            playerRacquet = new Racquet(), opponentRacquet = new Racquet(), forfeitDialogue = ForfeitDialogue.create(),
            celebrationLevel = CelebrationLevel.Minimal, finishComponent = finish, finishSystem = typeof(FinishDailySystem),
            postMatchScoreHandler = new PostDailyScoreHandler(app.storeManager, finish),
        };
        // The stored event's game type sets the match's scoring.
        daily.gameType.assign(config);
        config.forfeitDialogue.gameObject.SetActive(false);
        return config;
    }

    private static Tennis start(MatchConfig config, List<(bool, bool)> finished, List<(bool, bool)> exits)
    {
        // Listeners for matchFinished and exitMatch are added right after initialise, before the
        // court and engine load and play starts; each call is recorded as a (won, forfeit) pair.
        var tennis = new Tennis();
        tennis.initialise(config);
        tennis.getMessenger().matchFinished.add(new Action<bool, bool>((won, forfeit) => finished.Add((won, forfeit))));
        tennis.getMessenger().exitMatch.add(new Action<bool, bool>((won, forfeit) => exits.Add((won, forfeit))));
        tennis.loadCourt();
        tennis.loadEngine();
        tennis.start();
        return tennis;
    }

    [Theory]
    [InlineData("points", 5, 2)]
    [InlineData("games", 3, 2)]
    [InlineData("sets", 1, 7)]
    public void AMatchBetweenComputerPlayersIsPlayedToAWinnerThenStoredAndFinished(string scoreType, int gameLength, int seed)
    {
        // A fixed seed per case keeps the random parts of the match the same from run to run.
        UnityEngine.Random.seed = seed;
        var finished = new List<(bool, bool)>();
        var exits = new List<(bool, bool)>();
        MatchConfig config = scoreType == GameType.sets ? bossMatch() : dailyMatch(scoreType, gameLength);
        Tennis tennis = start(config, finished, exits);
        int points = 0;
        // Counts scoreChanged calls; the test expects exactly one per point played.
        tennis.getMessenger().scoreChanged.add(new Action(() => points++));

        // runUntil reports whether finished got an entry within its limit of 3600.
        Assert.True(EngineLoop.runUntil(() => finished.Count > 0, 3600));

        Engine engine = tennis.getEngine();
        Score player = engine.getEntityByName("player").GetComponent<Score>();
        Score opponent = engine.getEntityByName("opponent").GetComponent<Score>();
        Score winner = player.won ? player : opponent;
        Score loser = player.won ? opponent : player;
        Assert.False(loser.won);
        Assert.Equal(player.totalPoints + opponent.totalPoints, points);
        if (scoreType == "points")
        {
            // A points match of length 5: the winner reaches 5 points, with no sets.
            Assert.Equal(new[] { 5, 0 }, new[] { winner.totalPoints, winner.sets });
            Assert.True(loser.totalPoints < 5);
        }
        else if (scoreType == "games")
        {
            // A games match of length 3: the winner has won 2 games in all, with no sets.
            Assert.Equal(new[] { 2, 2, 0 }, new[] { winner.games, winner.totalGames, winner.sets });
            Assert.True(loser.totalGames < 2);
        }
        else
        {
            Assert.Equal(new[] { 1, 0 }, new[] { winner.sets, loser.sets });
            ScoreConfig winnerSet = engine.getEntityByName(player.won ? "player" : "opponent").GetComponent<ScoreConfig>();
            ScoreConfig loserSet = engine.getEntityByName(player.won ? "opponent" : "player").GetComponent<ScoreConfig>();
            // The one set ended 6 against at most 4, or 7 against 5 or 6.
            Assert.True(winnerSet.set1 == 6 && loserSet.set1 <= 4 || winnerSet.set1 == 7 && loserSet.set1 >= 5);
        }
        // The handler decided the result and stored it before matchFinished.
        Assert.Equal(new[] { (player.won, false) }, finished);
        // The handler's result matches the score's winner.
        Assert.Equal(player.won, config.finishComponent.won);
        // A training result is stored as practice progress under the match id; a daily result
        // under the daily event's id.
        if (scoreType == GameType.sets) Assert.Equal(player.won, app.storeManager.progressStore.retrievePractice("club2").complete);
        else Assert.Equal(player.won, app.storeManager.progressStore.retrieveDailyResult(config.id).hasWon);

        // The finish system shows its message once the character has loaded; leaving goes through
        // exitMatch to the messenger.
        EngineLoop.runFor(4);
        // No exit until the finish message's continue button is pressed.
        Assert.Empty(exits);
        // The message is found by the object name "FinishMessage".
        GameObject.Find("FinishMessage").GetComponent<FinishMessage>().continueToMatchExit.simulateClick();
        Assert.Equal(new[] { (player.won, false) }, exits);
    }

    [Fact]
    public void TheExhibitionsOpponentPlaysItsPointsAndWinsSome()
    {
        // Seed 3 keeps this match the same from run to run.
        UnityEngine.Random.seed = 3;
        var finished = new List<(bool, bool)>();
        // The server stand-in's exhibition opponent, as ExhibitionMatch reads it, against a computer player in a
        // daily points game.
        string file = Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files", "exhibitionEvents.json");
        var json = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(File.ReadAllText(file))["events"].Childs.First();
        MatchConfig config = dailyMatch("points", 7);
        // The daily match keeps its player and scoring; only the opponent is replaced by the
        // exhibition event's.
        config.opponent = ExhibitionMatch.parseJSON(json).opponent;
        Tennis tennis = start(config, finished, new List<(bool, bool)>());

        Assert.True(EngineLoop.runUntil(() => finished.Count > 0, 600));

        // The exhibition opponent scored at least 2 and at most 7 points.
        Assert.InRange(tennis.getEngine().getEntityByName("opponent").GetComponent<Score>().totalPoints, 2, 7);
    }

    [Fact]
    public void AForfeitFromThePauseCardEndsTheMatchAsLost()
    {
        UnityEngine.Random.seed = 5;
        var finished = new List<(bool, bool)>();
        var exits = new List<(bool, bool)>();
        MatchConfig config = bossMatch();
        Tennis tennis = start(config, finished, exits);
        // Play goes on for a while before the pause.
        EngineLoop.runFor(5);
        Engine engine = tennis.getEngine();

        // Clicking the pause button opens the pause card, and after a further run the match reads
        // as paused.
        engine.getEntityByName("pauseButton").GetComponent<STDisplay>().displayObject.GetComponent<tk2dUIItem>().simulateClick();
        EngineLoop.runFor(1);
        Assert.True(engine.getEntityByName("match").GetComponent<Pause>().paused);
        Scorecard scorecard = engine.getEntityByName("scorecard").GetComponent<Scorecard>();
        // The forfeit button shows the dialogue; its yes button confirms the forfeit.
        scorecard.forfeitBtn.simulateClick();
        Assert.True(scorecard.forfeitDialogue.gameObject.activeSelf);
        scorecard.forfeitYes.simulateClick();

        // The exit is expected within a limit of 10.
        Assert.True(EngineLoop.runUntil(() => exits.Count > 0, 10));
        // A forfeited training match leaves at once, lost.
        Assert.Equal(new[] { (false, true) }, finished);
        Assert.Equal(new[] { (false, true) }, exits);
        // The forfeit is recorded on the finish component too.
        Assert.True(config.finishComponent.forfeit);
    }

    // The entities and systems Tennis makes, without the court or the finish.
    private static (MessageBus, Participants) buildMatch(string scoreType, int gameLength, List<string> events)
    {
        // Each call gets its own bus and messenger, so events from one build never reach another.
        var messageBus = new MessageBus();
        var messenger = new Messenger();
        var config = new MatchConfig
        {
            venue = new VenueConfig("park", "hard", "court-park-end1", "court-park-end2", false, true, false, null, string.Empty),
            player = computer("one"), opponent = computer("two"), playerRacquet = new Racquet(), opponentRacquet = new Racquet(),
            forfeitDialogue = ForfeitDialogue.create(),
        };
        // Only the score type and length are set; the rest of the config is the minimum
        // EntityCreator needs.
        new GameType { scoreType = scoreType, gameLength = gameLength }.assign(config);
        GameConfig.init(config);
        var bgCreator = new CourtBackgroundCreator(config.venue);
        bgCreator.createDisplays();
        var creator = new EntityCreator(messageBus, messenger);
        // Ball, opponent, player and match, under one parent that the engine reads.
        GameObject entities = new GameObject("entities");
        GameObject ball = creator.createBall(config.venue.surface, config);
        GameObject opponent = creator.createPlayer(ball, 1, config.opponent, config.opponentRacquet, config);
        GameObject player = creator.createPlayer(ball, -1, config.player, config.playerRacquet, config);
        GameObject match = creator.createMatch(config, player, opponent, true, ball, bgCreator);
        foreach (GameObject entity in new[] { ball, opponent, player, match }) entity.transform.parent = entities.transform;
        var engine = new Engine { entityParent = entities.transform };
        GameObject systems = new GameObject("systems");
        // Only the score keeper and the play-update system are added, so points happen only when
        // the test dispatches messages.
        systems.AddComponent<ScoreKeeperSystem>().init(messageBus, messenger, engine);
        systems.AddComponent<UpdatePlaySystem>().init(messageBus, engine);
        // Faults, deuces, the match end, aces and winners are recorded as strings in the order
        // they happen.
        messageBus.serveLost.add(new Action(() => events.Add("fault")));
        messageBus.notifyDeuces.add(new Action<int>(deuces => events.Add("deuce " + deuces)));
        messageBus.matchComplete.add(new Action(() => events.Add("match")));
        messenger.aceHit.add(new Action<PlayerConfig, PlayerConfig>((server, receiver) => events.Add("ace " + server.id)));
        messenger.winnerHit.add(new Action<PlayerConfig, PlayerConfig>((winner, loser) => events.Add("winner " + winner.id)));
        // The match entity's Participants give the test the two players and who serves.
        return (messageBus, match.GetComponent<Participants>());
    }

    private static void win(MessageBus messageBus, Participants participants, ParticipantNode winner)
    {
        // The point goes to whoever hit last, so setting lastHitBy before pointComplete chooses
        // the winner.
        participants.lastHitBy = winner;
        messageBus.pointComplete.dispatch();
    }

    [Fact]
    public void ASetGoesToATieBreakAtSixAllAndTheServePassesByTheRules()
    {
        var events = new List<string>();
        (MessageBus messageBus, Participants participants) = buildMatch("sets", 3, events);
        ParticipantNode one = participants.player1;
        ParticipantNode two = participants.player2;
        Score oneScore = one.state.GetComponent<Score>();
        Score twoScore = two.state.GetComponent<Score>();

        // Deuce, advantage, deuce again, then two points in a row take the game.
        foreach (ParticipantNode node in new[] { one, one, one, two, two, two, one, two, one, one }) win(messageBus, participants, node);
        // Three points each is the first deuce, one's advantage lost is the second, and two points
        // in a row win the game.
        Assert.Equal(new[] { "deuce 1", "deuce 2" }, events);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { oneScore.games, oneScore.points, twoScore.points });
        // After the first game the serve passes to two, and one stands on side 1.
        Assert.Same(two, participants.server);
        Assert.Equal(1, one.state.serviceSide);

        // Games alternate to six all: the tie-break's first server is two's receiver after game 12.
        for (int game = 0; game < 11; game++)
        {
            // Two wins the even games and one the odd, so after 11 more games the set is 6-6.
            ParticipantNode winner = game % 2 == 0 ? two : one;
            for (int point = 0; point < 4; point++) win(messageBus, participants, winner);
        }
        Assert.Equal(new[] { 6, 6 }, new[] { oneScore.games, twoScore.games });
        Assert.Same(one, participants.server);
        // The tie-break counts points: the serve passes after the first point, then every two.
        win(messageBus, participants, one);
        Assert.Same(two, participants.server);
        Assert.Equal(-1, one.state.serviceSide);
        win(messageBus, participants, one);
        win(messageBus, participants, two);
        // After two more points the serve passes back to one.
        Assert.Same(one, participants.server);
        // Five more points make the tie-break 7-1 for one, and the set 7-6.
        for (int point = 0; point < 5; point++) win(messageBus, participants, one);
        ScoreConfig oneSets = one.state.GetComponent<ScoreConfig>();
        ScoreConfig twoSets = two.state.GetComponent<ScoreConfig>();
        Assert.Equal(new[] { 7, 6 }, new[] { oneSets.set1, twoSets.set1 });
        Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { oneScore.sets, twoScore.sets, oneScore.games, twoScore.games });
        // Twelve games plus the tie-break count as 13 games in all.
        Assert.Equal(13, oneScore.totalGames + twoScore.totalGames);
        // The player who received first in the tie-break serves the next set.
        Assert.Same(two, participants.server);
        Assert.DoesNotContain("match", events);

        // Best of three: a second set ends the match, once; later points change nothing.
        for (int point = 0; point < 24; point++) win(messageBus, participants, one);
        Assert.Equal(new[] { 2, 6 }, new[] { oneScore.sets, oneSets.set2 });
        Assert.True(oneScore.won && !twoScore.won);
        // A point after the match ends changes nothing: two's points stay 0, and "match" is
        // recorded only once.
        win(messageBus, participants, two);
        Assert.Single(events, "match");
        Assert.Equal(0, twoScore.points);
    }

    [Fact]
    public void TwoFaultsLoseThePointAndAnUntouchedServeIsAnAce()
    {
        var events = new List<string>();
        (MessageBus messageBus, Participants participants) = buildMatch("points", 5, events);
        ParticipantNode one = participants.player1;
        ParticipantNode two = participants.player2;
        ScoreConfig oneStats = one.state.GetComponent<ScoreConfig>();

        // One serves from the near side's right into the far box on the left (x < 0).
        messageBus.startPoint.dispatch();
        participants.lastHitBy = one;
        messageBus.hitBall.dispatch(false);
        messageBus.bounce.dispatch(new Point3d(1.5, 4, 0), 1, true);
        messageBus.startPoint.dispatch();
        messageBus.hitBall.dispatch(false);
        // The second serve, at x -1.5 and y 7, is also called a fault, so one loses the point.
        messageBus.bounce.dispatch(new Point3d(-1.5, 7, 0), 1, true);
        Assert.Equal(new[] { "fault", "fault" }, events);
        Assert.Equal(1, two.state.GetComponent<Score>().totalPoints);
        // One first serve, none in, one double fault.
        Assert.Equal(new[] { 1, 0, 1 }, new[] { oneStats.serve1Total, oneStats.serve1In, oneStats.doubleFaults });
        // After one point of a points match the serve passes to two, from the left.
        Assert.Same(two, participants.server);
        Assert.Equal(-1, two.state.serviceSide);

        events.Clear();
        // Two serves into the near side at (-2, -5), and the ball bounces again at (-3, -14) with
        // no one hitting it, which counts as an ace.
        messageBus.startPoint.dispatch();
        participants.lastHitBy = two;
        messageBus.hitBall.dispatch(false);
        messageBus.bounce.dispatch(new Point3d(-2, -5, 0), -1, true);
        messageBus.bounce.dispatch(new Point3d(-3, -14, 0), -1, true);
        Assert.Equal(new[] { "ace two" }, events);
        // The ace is also counted as a first serve won.
        Assert.Equal(new[] { 1, 1 }, new[] { two.state.GetComponent<ScoreConfig>().aces, two.state.GetComponent<ScoreConfig>().serve1Won });

        // A rally shot landing long loses the point for its hitter.
        events.Clear();
        messageBus.startPoint.dispatch();
        participants.lastHitBy = two;
        messageBus.hitBall.dispatch(false);
        // Two's serve lands in; one returns it to (0, 12.5) on two's side, which is called long.
        messageBus.bounce.dispatch(new Point3d(2, -5, 0), -1, true);
        participants.lastHitBy = one;
        messageBus.hitBall.dispatch(false);
        messageBus.bounce.dispatch(new Point3d(0, 12.5, 0), 1, true);
        // A ball hit long records no fault, ace or winner.
        Assert.Empty(events);
        // Two now has 3 points: the double fault, the ace and the long shot.
        Assert.Equal(new[] { 0, 3 }, new[] { one.state.GetComponent<Score>().totalPoints, two.state.GetComponent<Score>().totalPoints });
    }
}
