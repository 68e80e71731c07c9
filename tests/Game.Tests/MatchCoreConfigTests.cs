/*
 * Builds a full match engine from a MatchConfig with EntityCreator, in the same order as
 * Tennis.createEntities, and checks the entities it names and the links between them. The same
 * build is then saved through the match's JSON codecs and decoded over a second, fresh build. Both
 * tests share one MessageBus, which EntityCreator wires into the entities, so a dispatch on it
 * reaches the match's components. ForfeitDialogue.create in createConfig needs the prefab builder
 * registered in the constructor, so that registration has to come before any config is made.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A match's engine built from a MatchConfig the way Tennis.createEntities builds it, and its save and
// restore through the match codecs.
[Collection("Engine")]
public class MatchCoreConfigTests : IDisposable
{
    /// <summary>
    /// Shared with every EntityCreator this class makes; the first test dispatches pause on it to
    /// reach the built entities.
    /// </summary>
    private readonly MessageBus messageBus = new MessageBus();

    public MatchCoreConfigTests()
    {
        EngineLoop.reset();
        // The forfeit dialogue prefab gets a Message text and Yes and No buttons as children
        // before the ForfeitDialogue component is added, so the component finds them when it is
        // added.
        EngineLoop.prefabBuilders["Components/ForfeitDialogue"] = prefab =>
        {
            new GameObject("Message").AddComponent<CCText>().transform.parent = prefab.transform;
            new GameObject("YesButton").AddComponent<tk2dUIItem>().transform.parent = prefab.transform;
            new GameObject("NoButton").AddComponent<tk2dUIItem>().transform.parent = prefab.transform;
            prefab.AddComponent<ForfeitDialogue>();
        };
    }

    public void Dispose()
    {
        // Clears the loop and removes the forfeit builder so other classes in the collection start
        // without it.
        EngineLoop.reset();
        EngineLoop.prefabBuilders.Clear();
    }

    private static MatchConfig createConfig()
    {
        // A three-set tour match with a user-controlled player and a left-handed computer
        // opponent; each call makes new objects, so a restored engine gets its own config.
        return new MatchConfig
        {
            id = "tour1",
            gameMode = "tour",
            gameModeLogoName = "tour",
            venue = new VenueConfig("park", "hard", "court-park-end1", "court-park-end2", false, true, false, null, string.Empty),
            player = new PlayerConfig { id = "youMale", shortName = "You", userControlled = true },
            opponent = new PlayerConfig { id = "rival", shortName = "Rival", leftHanded = true },
            playerRacquet = new Racquet(),
            opponentRacquet = new Racquet(),
            numberOfSets = 3,
            gameType = new GameType(3),
            forfeitDialogue = ForfeitDialogue.create(),
        };
    }

    // The entities Tennis.createEntities makes, in its order, under "entities".
    private Engine buildMatch(MatchConfig config)
    {
        // GameConfig.init runs first so everything created afterwards is built against this
        // config.
        GameConfig.init(config);
        var bgCreator = new CourtBackgroundCreator(config.venue);
        // The court displays are created before any entity, because the net, court, blur and match
        // are all built from bgCreator.
        bgCreator.createDisplays();
        var creator = new EntityCreator(messageBus, new Messenger());
        GameObject entities = new GameObject("entities");
        GameObject ball = creator.createBall(config.venue.surface, config);
        var made = new System.Collections.Generic.List<GameObject> { ball, creator.createBounceIndicator(), creator.createBallFlame(ball, config), creator.createNet(bgCreator) };
        // Court side 1 for the opponent and -1 for the player; the first test checks the opponent
        // reads side 1 and sits at a positive y while the player sits at a negative y.
        GameObject opponent = creator.createPlayer(ball, 1, config.opponent, config.opponentRacquet, config);
        GameObject player = creator.createPlayer(ball, -1, config.player, config.playerRacquet, config);
        // Each player needs the other as its opponent, so they are linked only after both exist.
        opponent.GetComponent<Player>().opponent.entity = player;
        player.GetComponent<Player>().opponent.entity = opponent;
        // The player is given keyboard control, and the same control is handed to the pause
        // button.
        UserControl control = player.AddComponent<UserKeyboardControl>();
        GameObject match = creator.createMatch(config, player, opponent, true, ball, bgCreator);
        GameObject heartbeat = creator.createPauseButtonHeartbeat();
        GameObject pauseButton = creator.createPauseButton(null, control);
        // The order of made is the order of entities under "entities", which getEntities returns
        // and the first test asserts name by name.
        made.AddRange(new[] { opponent, player, match, creator.createCourt(bgCreator, config), heartbeat, pauseButton });
        made.Add(creator.createScorecard(config, pauseButton.GetComponent<STDisplay>(), heartbeat.GetComponent<PauseButtonHeartbeat>(), match.GetComponent<Participants>()));
        made.Add(creator.createScoreboard(match, config));
        made.Add(creator.createCourtBlur(bgCreator));
        made.Add(creator.createPracometer(player));
        made.Add(creator.createUmpire(config));
        // The engine sees only the children of entityParent, so every entity has to be moved under
        // it.
        foreach (GameObject entity in made) entity.transform.parent = entities.transform;
        Engine engine = new Engine();
        engine.entityParent = entities.transform;
        return engine;
    }

    // The codecs MatchConfigurator registers.
    private static JsonEngineCodec createCodec()
    {
        // Registrations are per type: the value types and ScoreConfig go through the reflection
        // codec, several components through their own codecs, and the types listed with NullCodec
        // through that codec.
        var codec = new JsonEngineCodec();
        codec.addCustomCodec(new ReflectionObjectCodec(), new Type[] { typeof(Vector3d), typeof(Point3d), typeof(Vector3), typeof(ScoreConfig) });
        codec.addCustomCodec(new AudioComponentCodec(), new Type[] { typeof(Audio) });
        codec.addCustomCodec(new CourtBackgroundCodec(), new Type[] { typeof(CourtBackground) });
        codec.addCustomCodec(new CourtBlurCodec(), new Type[] { typeof(CourtBlur) });
        codec.addCustomCodec(new ParticipantsCodec(), new Type[] { typeof(Participants) });
        codec.addCustomCodec(new PlayerAnimationCodec(), new Type[] { typeof(PlayerAnimation) });
        codec.addCustomCodec(new ScoreboardCodec(), new Type[] { typeof(Scoreboard) });
        codec.addCustomCodec(new OverlayBitmapCodec(), new Type[] { typeof(OverlayBitmap) });
        // The scorecard codec is given the outer codec it is registered in.
        codec.addCustomCodec(new ScorecardCodec(codec), new Type[] { typeof(Scorecard) });
        codec.addCustomCodec(new NullCodec(), new Type[] { typeof(PlayerConfigComponent), typeof(MatchConfigComponent), typeof(Transform), typeof(MeshFilter), typeof(MeshRenderer), typeof(RacquetComponent), typeof(PositionSlider) });
        return codec;
    }

    [Fact]
    public void AMatchEngineHasItsNamedEntitiesWithTheComponentsTheirReadersFetch()
    {
        MatchConfig config = createConfig();
        Engine engine = buildMatch(config);

        // Fifteen entities, in the order buildMatch parents them.
        Assert.Equal(new[] { "ball", "bounce", "flame", "net", "opponent", "player", "match", "court", "pauseHeartBeat", "pauseButton", "scorecard", "scoreboard", "courtBlur", "pracometer", "umpire" },
            engine.getEntities().Select(entity => entity.name));
        GameObject match = engine.getEntityByName("match");
        Assert.True(match.GetComponent<Audio>() && match.GetComponent<Pause>());
        // The match keeps the very config object it was built from, not a copy.
        Assert.Same(config, match.GetComponent<MatchConfigComponent>().matchConfig);
        Participants participants = match.GetComponent<Participants>();
        GameObject player = engine.getEntityByName("player");
        Assert.Same(config.player, participants.player1.config);
        Assert.Same(player.GetComponent<Player>(), participants.player1.state);
        // At the start the player (player1) serves and the opponent (player2) receives.
        Assert.Same(participants.player1, participants.server);
        Assert.Same(participants.player2, participants.receiver);
        foreach (GameObject side in new[] { player, engine.getEntityByName("opponent") })
            Assert.True(side.GetComponent<Position>() && side.GetComponent<Score>() && side.GetComponent<ScoreConfig>() && side.GetComponent<Hitting>()
                && side.GetComponent<PlayerConfigComponent>() && side.GetComponent<RacquetComponent>() && side.GetComponent<PlayerAnimation>());
        Player opponent = engine.getEntityByName("opponent").GetComponent<Player>();
        Assert.Equal(1, opponent.courtSide);
        // Left-handedness is carried over from the opponent's PlayerConfig.
        Assert.True(opponent.leftHanded);
        Assert.Same(engine.getEntityByName("ball"), opponent.ball.entity);
        Assert.True(player.GetComponent<Position>().point.y < 0 && opponent.GetComponent<Position>().point.y > 0);
        Scorecard scorecard = engine.getEntityByName("scorecard").GetComponent<Scorecard>();
        // The scorecard shows the player's short name first and the scoreboard shows the
        // opponent's second, both taken from the config.
        Assert.Equal("You", scorecard.container.card.GetComponent<ScorecardDisplay>().name1.text);
        Assert.Equal("Rival", engine.getEntityByName("scoreboard").GetComponent<Scoreboard>().name2.text);

        // Pausing reaches both the match and the player through the shared bus.
        messageBus.pause.dispatch();
        Assert.True(match.GetComponent<Pause>().paused && player.GetComponent<Pause>().paused);
        // A click on the pause button's display reaches the scorecard and toggles its pause state.
        engine.getEntityByName("pauseButton").GetComponent<STDisplay>().displayObject.GetComponent<tk2dUIItem>().simulateClick();
        Assert.True(scorecard.pauseToggled);
    }

    [Fact]
    public void AMatchSavedMidwayAndDecodedOverAFreshEngineGivesBackTheScoreTheServerAndTheParticipants()
    {
        // The saved match is changed away from its starting state so each restored value can be
        // told apart from a fresh build's default.
        Engine saved = buildMatch(createConfig());
        Participants participants = saved.getEntityByName("match").GetComponent<Participants>();
        // The server, last hitter, receiver and player to hit are swapped to the opponent's side.
        participants.server = participants.lastHitBy = participants.player2;
        participants.receiver = participants.toHit = participants.player1;
        participants.player1.state.serviceSide = -1;
        Score opponentScore = saved.getEntityByName("opponent").GetComponent<Score>();
        opponentScore.sets = 1;
        opponentScore.games = 2;
        opponentScore.points = 3;
        // The opponent's first set is 6 and the player's 4; the restored scorecard is expected to
        // show these as "4" and "6".
        saved.getEntityByName("opponent").GetComponent<ScoreConfig>().set1 = 6;
        saved.getEntityByName("player").GetComponent<ScoreConfig>().set1 = 4;
        CourtBlur blur = saved.getEntityByName("courtBlur").GetComponent<CourtBlur>();
        (blur.overlay, blur.overlay2) = (blur.overlay2, blur.overlay);
        string json = (string)createCodec().encodeEngine(saved);

        // The fresh build starts from a reset loop, with a new config, as a new test would.
        EngineLoop.reset();
        MatchConfig config = createConfig();
        Engine restored = buildMatch(config);
        // Decoding writes the saved values into the components of the engine that is passed in; it
        // does not make the entities.
        createCodec().decodeOverEngine(json, restored);

        Participants restoredParticipants = restored.getEntityByName("match").GetComponent<Participants>();
        // Config links come from the fresh build, not from the JSON: player1 still holds the new
        // config's player.
        Assert.Same(config.player, restoredParticipants.player1.config);
        Assert.Same(restoredParticipants.player2, restoredParticipants.server);
        Assert.Same(restoredParticipants.player1, restoredParticipants.receiver);
        Assert.Same(restoredParticipants.player2, restoredParticipants.lastHitBy);
        Assert.Equal(-1, restoredParticipants.player2.state.serviceSide);
        Score restoredScore = restored.getEntityByName("opponent").GetComponent<Score>();
        Assert.Equal(new[] { 1, 2, 3 }, new[] { restoredScore.sets, restoredScore.games, restoredScore.points });
        Assert.Equal(6, restored.getEntityByName("opponent").GetComponent<ScoreConfig>().set1);
        // Entity links resolve to the restored engine's own objects.
        Assert.Same(restored.getEntityByName("opponent"), restored.getEntityByName("player").GetComponent<Player>().opponent.entity);
        // After the swap, the restored blur's overlay is the object named "courtBlur2".
        Assert.Equal("courtBlur2", restored.getEntityByName("courtBlur").GetComponent<CourtBlur>().overlay.gameObject.name);
        // The scorecard codec redraws the card from the restored participants once decoding is done.
        ScorecardDisplay card = restored.getEntityByName("scorecard").GetComponent<Scorecard>().container.card.GetComponent<ScorecardDisplay>();
        Assert.Equal(new[] { "4", "6" }, new[] { card.score1.text, card.score2.text });
    }
}
