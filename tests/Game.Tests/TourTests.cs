using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// Tours, draws, computer matches, result submission and the offline rank data, through the stores and
// services as StoreManager builds them, over the shipped tours file in a fresh data folder.
[Collection("Engine")]
public class TourTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "tour-tests-" + Guid.NewGuid());
    readonly string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
    Process server;
    StoreManager storeManager;

    public TourTests()
    {
        EngineLoop.reset();
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        File.Copy(Path.Combine(GameServerProcess.repo, "stubs", "GameServer", "files", "mensTour.json"), Path.Combine(folder, "mensTour.json"));
        // Nothing may leave this machine: until a test starts the server stand-in, requests go to a closed port.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServerProcess.freePort());
        NetAvailabiltyService.isAvailable = true;
        storeManager = start("42");
    }

    public void Dispose()
    {
        if (server != null && !server.HasExited) server.Kill();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        EngineLoop.reset();
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    /// <summary>
    /// The app's start-up for the tour: the stores and services in StoreManager.init's order, over the data
    /// folder, with a logged-in male player. Called again, it is a restart over the same files.
    /// </summary>
    static StoreManager start(string playerId)
    {
        var storeManager = new StoreManager();
        App.Instance().storeManager = storeManager;
        App.Instance().netAvailabiltyService = new NetAvailabiltyService();
        storeManager.settingsStore = new SettingsStore();
        storeManager.accountStore = new AccountStore(storeManager);
        PlayerAccount account = storeManager.accountStore.playerAccount;
        account.playerId = playerId;
        account.female = false;
        account.avatar = new STAvatar();
        account.userConfig = new PlayerConfig { shortName = "YOU", fullName = "You" };
        storeManager.playerLocalizedRankStore = new PlayerLocalizedRankStore(storeManager);
        storeManager.playerTourRankStore = new PlayerTourRankStore(storeManager);
        storeManager.eventsStore = new EventsStore(storeManager.accountStore);
        storeManager.tourStore = new TourStore(storeManager.accountStore, storeManager.eventsStore, storeManager);
        storeManager.progressStore = new ProgressStore(storeManager.accountStore);
        storeManager.achievementService = new AchievementService();
        storeManager.tourService = new TourService(storeManager.accountStore, storeManager.settingsStore, storeManager.tourStore, storeManager.progressStore, storeManager.achievementService);
        return storeManager;
    }

    /// <summary>
    /// DrawViewController.initDrawStatus: the saved draw, or a new one from the tour's seeds, saved at once.
    /// </summary>
    TourDrawStatus openDraw(Tour tour)
    {
        List<SeedConfig> seeds = storeManager.tourStore.retrieveTourSeeds(tour.matchId);
        TourDrawStatus draw = storeManager.tourStore.retrieveDrawStatus(tour, seeds);
        if (draw == null)
        {
            draw = new TourDrawStatus(seeds, seeds.Find(seed => seed.isYou), tour.numberOfSets, int.Parse(tour.matchId) <= 6, tour.totalRounds, storeManager.settingsStore);
            storeManager.tourStore.storeDrawStatus(tour.matchId, draw);
        }
        return draw;
    }

    static MatchConfig playerMatch(Tour tour, TourDrawStatus draw)
    {
        SlamMatchResult next = draw.getNextPlayerMatch();
        return new MatchConfig { id = tour.matchId, seasonId = tour.seasonId, gameLevel = draw.currentRound, totalRounds = draw.totalRounds,
            player = next.player1.player, opponent = next.player2.player };
    }

    /// <summary>
    /// DrawViewController.forfeitTour: the player's match is lost, the rest of the draw is played out and
    /// the tournament's standings are worked out.
    /// </summary>
    TournamentResults forfeit(Tour tour)
    {
        TourDrawStatus draw = openDraw(tour);
        MatchConfig match = playerMatch(tour, draw);
        int tournamentId = int.Parse(tour.matchId);
        TournamentResult result = TourPointsCalculator.calculate(tour.seasonId, tournamentId, match.gameLevel, true, false, storeManager, tour.totalRounds);
        draw.updatePlayerMatchResult(match, new List<int>(), new List<int>(), storeManager);
        draw.playAllNextMatches(match, storeManager);
        storeManager.tourStore.deleteDrawStatus(tour.matchId);
        return storeManager.progressStore.updateCumalativeTournamentPoints(tour.seasonId, tournamentId,
            TourPointsCalculator.getPointsForAllRounds(tour.seasonId, tournamentId, storeManager, tour.totalRounds), tour.players, result);
    }

    [Fact]
    public void ADrawIsBuiltFromTheToursSeedsAndThePlayer()
    {
        Tour slam = storeManager.tourStore.retrieveTour(1, "3");
        List<SeedConfig> seeds = storeManager.tourStore.retrieveTourSeeds(slam.matchId);

        // With no standings yet the computer players keep the file's order and the player is seeded last.
        Assert.Equal(Enumerable.Range(1, 64), seeds.Select(seed => seed.seed).OrderBy(seed => seed));
        SeedConfig you = Assert.Single(seeds, seed => seed.isYou);
        Assert.Equal(64, you.seed);
        Assert.Equal("42", you.playerId);
        Assert.Equal("M_ALAN", seeds.Single(seed => seed.seed == 1).playerId);

        TourDrawStatus draw = openDraw(slam);
        Assert.Equal(6, draw.totalRounds);
        Assert.Equal(seeds.Select(seed => seed.playerId).OrderBy(id => id), draw.rounds[0].Select(node => node.player.playerId).OrderBy(id => id));
        SlamMatchResult first = draw.getNextPlayerMatch();
        Assert.True(first.player1.isYou);
        Assert.Contains(first.player2.player, slam.players.Cast<PlayerConfig>());
    }

    [Fact]
    public void AFiveRoundDrawIsBuiltOnceEveryTopSeedHasBeenDrawnBefore()
    {
        Tour tour = storeManager.tourStore.retrieveTour(1, "1");
        List<SeedConfig> seeds = storeManager.tourStore.retrieveTourSeeds(tour.matchId);
        // Each 5-round event draws one of the top seeds (1 to 33 with the player seeded 64) not drawn in an earlier one; all have been.
        storeManager.settingsStore.storeString("opponentsUsedIn5RoundedTours", string.Join(",", seeds.Where(seed => seed.seed <= 33).Select(seed => seed.playerId)));

        TourDrawStatus draw = openDraw(tour);

        Assert.Equal(32, draw.rounds[0].Select(node => node.player.playerId).Distinct().Count());
        SeedConfig top = Assert.Single(draw.rounds[0].Select(node => node.player), player => player.seed <= 33);
        // The list of drawn top seeds starts over.
        Assert.Equal(top.playerId, storeManager.settingsStore.retrieveString("opponentsUsedIn5RoundedTours"));
    }

    [Fact]
    public void APlayedRoundIsStoredAndSurvivesARestart()
    {
        Tour tour = storeManager.tourStore.retrieveTour(1, "1");
        TourDrawStatus draw = openDraw(tour);
        MatchConfig match = playerMatch(tour, draw);
        string beaten = match.opponent.id;

        // PostTourScoreHandler for a won match before the final.
        draw.playAllNextMatches(match, storeManager);
        draw.updatePlayerMatchResult(match, new List<int> { 6 }, new List<int> { 3 }, storeManager);
        storeManager.tourStore.storeDrawStatus(tour.matchId, draw);

        storeManager = start("42");
        tour = storeManager.tourStore.retrieveTour(1, "1");
        TourDrawStatus restored = storeManager.tourStore.retrieveDrawStatus(tour);

        Assert.Equal(TourProgress.Round.R2(5), restored.currentRound);
        Assert.Equal(32, restored.rounds[0].Count);
        Assert.All(restored.rounds[0], node => Assert.True(node.played));
        DrawNode won = restored.rounds[0].Single(node => node.player.isYou);
        Assert.True(won.won);
        Assert.Equal(new List<int> { 6 }, won.score.score);
        Assert.True(restored.rounds[0].Single(node => node.player.playerId == beaten).player.lost);
        SlamMatchResult next = restored.getNextPlayerMatch();
        Assert.True(next.player1.isYou);
        Assert.Contains(restored.rounds[0], node => node.won && node.player == next.player2);

        storeManager.tourStore.deleteDrawStatus(tour.matchId);
        storeManager = start("42");
        Assert.Null(storeManager.tourStore.retrieveDrawStatus(storeManager.tourStore.retrieveTour(1, "1")));
    }

    [Fact]
    public void ComputerMatchesAlwaysHaveAWinnerAndMostlyTheBetterSeed()
    {
        int favouriteWins = 0;
        foreach (int sets in new[] { 1, 3, 5 })
            for (int i = 0; i < 200; i++)
            {
                var result = new SlamMatchResult { player1 = new SeedConfig { seed = 60 }, player2 = new SeedConfig { seed = 2 } };
                TourAI.resolveMatch(result, sets);
                int setsWon = result.score1.score.Zip(result.score2.score, (a, b) => a > b ? 1 : 0).Sum();
                int winner = result.score1.compare(result.score2);
                Assert.NotEqual(0, winner);
                Assert.InRange(result.score1.score.Count, sets / 2 + 1, sets);
                // Whoever has more games also took more sets.
                Assert.Equal(winner > 0, setsWon * 2 > result.score1.score.Count);
                if (winner < 0) favouriteWins++;
            }
        Assert.InRange(favouriteWins, 500, 600);
    }

    [Fact]
    public void AForfeitedTournamentIsPlayedOutAndItsStandingsSeedTheNext()
    {
        Tour tour = storeManager.tourStore.retrieveTour(1, "1");
        TournamentResults results = forfeit(tour);

        // 32 played; the field is topped up to all 64 with the player first.
        Assert.Equal(64, results.results.Count);
        var rows = storeManager.progressStore.getAllPlayersTourPoints(1, 1).results.Cast<TournamentResult>().ToList();
        // One winner, and half of each round's players out in it.
        Assert.Equal(new[] { 1, 1, 2, 4, 8 }, new[] { 5, 4, 3, 2, 1 }.Select(round => rows.Count(row => row.round == round)));
        TournamentResult player = (TournamentResult)results.results[0];
        Assert.Equal(ProgressStore.internalPlayerId, player.playerId);
        Assert.Equal(0, player.points);

        // The ranking screen's standings and the next draw's seeds come from the stored results.
        Dictionary<int, object> ranks = storeManager.tourService.fetchTourRanks();
        Assert.Equal(Enumerable.Range(1, 64), ranks.Keys.OrderBy(rank => rank));
        int playerRank = ranks.Single(rank => ((List<TournamentResult>)rank.Value)[0].playerId == ProgressStore.internalPlayerId).Key;
        Assert.Equal(player.rank, playerRank);
        string leader = ((List<TournamentResult>)ranks[1])[0].playerId;
        List<SeedConfig> seeds = storeManager.tourStore.retrieveTourSeeds("2");
        Assert.Equal(playerRank, seeds.Single(seed => seed.isYou).seed);
        Assert.Equal(1, seeds.Single(seed => seed.playerId == leader).seed);
        Assert.Equal(Enumerable.Range(1, 64), seeds.Select(seed => seed.seed).OrderBy(seed => seed));
    }

    [Fact]
    public void PlayersLeftOutOfAFiveRoundDrawKeepLastSeasonsPointsInTheStandings()
    {
        Tour tour = storeManager.tourStore.retrieveTour(1, "1");
        List<string> entrants = openDraw(tour).rounds[0].Select(node => node.player.playerId).ToList();
        forfeit(tour);

        // The 32 players not drawn carry last season's total, less what this tournament gave them then.
        var rows = storeManager.progressStore.getAllPlayersTourPoints(1, 1).results.Cast<TournamentResult>().ToList();
        List<PlayerConfig> absent = tour.players.Cast<PlayerConfig>().Where(player => !entrants.Contains(player.uniqueName)).ToList();
        Assert.Equal(32, absent.Count);
        Assert.All(absent, player => Assert.Equal(player.cumulativePoints - player.previousSeasonTournamentPoints[0],
            rows.Single(row => row.playerId == player.uniqueName).cumlativePoints));
    }

    [Fact]
    public void ToursAboveThePlayersRankArePlayedWithoutThem()
    {
        // Tour 6 needs rank 32; the player, unranked (64), skips to tour 7 while tour 6 is played out.
        Tour next = storeManager.tourStore.retrieveNextUserTour(1, 6, 64);

        Assert.Equal("7", next.matchId);
        Assert.Equal(1, next.seasonId);
        TournamentResult skipped = storeManager.progressStore.retrieveTourResult(1, 6);
        Assert.Equal(0, skipped.points);
        Assert.Equal(64, storeManager.progressStore.getAllPlayersTourPoints(1, 6).results.Count);
        Assert.Null(storeManager.tourStore.retrieveDrawStatus(storeManager.tourStore.retrieveTour(1, "6")));
        // An eligible tour is returned as it is.
        Assert.Equal("7", storeManager.tourStore.retrieveNextUserTour(1, 7, 64).matchId);
    }

    [Fact]
    public void TheToursAreDownloadedWhenMissingAndKeptForADay()
    {
        startServer();
        File.Delete(Path.Combine(folder, "mensTour.json"));
        storeManager = start("42");
        List<Tour> downloaded = null, listed = null;
        storeManager.tourStore.toursDownloadCompleted.add(new Action<List<Tour>>(tours => downloaded = tours));
        storeManager.tourService.onListFetch.add(new Action<List<Tour>>(tours => listed = tours));

        // MainMenu.updateToursData: no file, so a download.
        Assert.False(storeManager.tourStore.jsonFileExists());
        storeManager.tourStore.downloadToursIfDue();
        Assert.True(GameServerProcess.waitFor(() => downloaded != null));

        Assert.Equal(28, downloaded.Count);
        Assert.Equal(28, listed.Count);
        Assert.Equal(63, downloaded[0].players.Count);
        Assert.True(storeManager.tourStore.jsonFileExists());
        Assert.False(storeManager.tourStore.isTournamentDownloadExpires());
        // The "mainMenu" push notification clears the stamp to have the tours fetched again.
        storeManager.settingsStore.store("tourEventsFetchTimeStamp", 0d);
        Assert.True(storeManager.tourStore.isTournamentDownloadExpires());
    }

    [Fact]
    public void ATourResultIsSubmittedToTheServerAndMarkedSynced()
    {
        string playerId = startServer();
        storeManager = start(playerId);
        Server.updatePlayerId(playerId);
        TournamentResults results = forfeit(storeManager.tourStore.retrieveTour(1, "1"));
        TournamentResult submitted = null;
        bool answered = false;
        storeManager.tourService.onResultSubmit.add(new Action<TournamentResult>(result => { submitted = result; answered = true; }));

        storeManager.tourService.submitResult(results);
        Assert.True(storeManager.progressStore.retrieveTourResult(1, 1).syncRequired);
        Assert.True(GameServerProcess.waitFor(() => answered));

        Assert.Equal(ProgressStore.internalPlayerId, submitted.playerId);
        Assert.False(storeManager.progressStore.retrieveTourResult(1, 1).syncRequired);
        Assert.Null(storeManager.progressStore.retrieveTourResultsForSyncing());
        string stored = get("/api/tennistour/player/" + playerId + "/tour/tournaments");
        Assert.Contains("\"matchId\":\"1\"", stored);
        Assert.Contains("\"tourId\":\"mensTour\"", stored);
    }

    [Fact]
    public void AResultTheServerCannotTakeStaysToBeResent()
    {
        Server.updatePlayerId("42");
        TournamentResults results = forfeit(storeManager.tourStore.retrieveTour(1, "1"));
        bool timedOut = false, submitted = false;
        storeManager.tourService.onResultSubmitTimeout.add(new Action<object>(result => timedOut = true));
        storeManager.tourService.onResultSubmit.add(new Action<object>(result => submitted = true));

        storeManager.tourService.submitResult(results);
        Assert.True(GameServerProcess.waitFor(() => timedOut));

        Assert.False(submitted);
        Assert.True(storeManager.progressStore.retrieveTourResult(1, 1).syncRequired);
        var resend = (TournamentResults)storeManager.progressStore.retrieveTourResultsForSyncing()[0];
        Assert.Equal(1, resend.matchId);
        Assert.Equal(64, resend.results.Count);
    }

    [Fact]
    public void TheRankingScreensDataComeBackOffline()
    {
        // Nothing fetched yet: the boards are there and empty.
        STPlayerLocalizedRank empty = storeManager.playerLocalizedRankStore.retrievePlayerRanking();
        Assert.Empty(empty.world.players);
        Assert.Null(storeManager.playerTourRankStore.loadPlayerRankFromDB(storeManager.accountStore.playerAccount));

        // What RankingService stores from the server's tables and rank replies.
        var tables = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse("{\"world\":{\"week\":\"12\",\"regionName\":\"World\",\"players\":["
            + "{\"displayName\":\"Ann\",\"playerId\":\"5\",\"rank\":\"1\",\"points\":\"900\"},{\"displayName\":\"Bob\",\"playerId\":\"42\",\"rank\":\"2\",\"points\":\"700\"}]},"
            + "\"region\":{\"week\":\"12\",\"regionName\":\"en\",\"players\":[]},\"friends\":{\"week\":\"12\",\"regionName\":\"Friends\",\"players\":[]}}");
        storeManager.playerLocalizedRankStore.updatePlayerRanking(STPlayerLocalizedRank.parseJSON(tables));
        var rank = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse("{\"current\":{\"week\":\"12\",\"points\":\"700\",\"worldRank\":\"2\",\"regionRank\":\"1\","
            + "\"regionName\":\"en\",\"friendsRank\":\"1\",\"impendingDeductions\":\"50\"}}");
        storeManager.playerTourRankStore.updatePlayerRanking(STPlayerTourRank.parseJSON(rank));

        storeManager = start("42");
        STPlayerLocalizedRank boards = storeManager.playerLocalizedRankStore.retrievePlayerRanking();
        Assert.Equal(12, boards.world.week);
        Assert.Equal(new[] { "Ann", "Bob" }, boards.world.players.Cast<PlayerRank>().Select(player => player.displayName));
        Assert.Equal(700, ((PlayerRank)boards.world.players[1]).points);
        Assert.Empty(boards.friends.players);
        STPlayerTourRank tourRank = storeManager.playerTourRankStore.loadPlayerRankFromDB(storeManager.accountStore.playerAccount);
        Assert.Equal(2, tourRank.current.worldRank);
        Assert.Equal(50, tourRank.current.impendingDeductions);
        // The rank belongs to its player.
        Assert.Null(start("43").playerTourRankStore.loadPlayerRankFromDB(App.Instance().storeManager.accountStore.playerAccount));
    }

    /// <summary>
    /// Starts the server stand-in and signs a device player up there; returns the player's id.
    /// </summary>
    string startServer()
    {
        server = GameServerProcess.start(null);
        using var client = new HttpClient();
        string reply = client.PostAsync(Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "/api/tennistour/player/auth",
            new StringContent("{\"method\":\"device\",\"deviceId\":\"tour-test\"}", Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result;
        return (string)SimpleJSON.JSON.Parse(reply)["playerId"];
    }

    static string get(string path)
    {
        using var client = new HttpClient();
        return client.GetStringAsync(Environment.GetEnvironmentVariable("GAME_SERVER_URL") + path).Result;
    }
}

/// <summary>
/// The server stand-in as the tests run it: the program the solution builds, on a free local port, with the
/// game's requests sent to it (GAME_SERVER_URL).
/// </summary>
static class GameServerProcess
{
    public static readonly string repo = findRepo();

    /// <summary>
    /// files: the folder it serves downloads from (null for its own). Returns once it answers.
    /// </summary>
    public static Process start(string files)
    {
        string dll = Directory.GetFiles(Path.Combine(repo, "stubs", "GameServer", "bin"), "GameServer.dll", SearchOption.AllDirectories)
            .OrderByDescending(File.GetLastWriteTimeUtc).First();
        int port = freePort();
        var startInfo = new ProcessStartInfo("dotnet") { ArgumentList = { dll, "--port", port.ToString() }, RedirectStandardOutput = true, UseShellExecute = false };
        if (files != null)
        {
            startInfo.ArgumentList.Add("--files");
            startInfo.ArgumentList.Add(files);
        }
        Process server = Process.Start(startInfo);
        // Its first line comes once it listens: a request sent while HttpListener.Start still runs can
        // crash the listener. Its log is read from here on (OutputDataReceived).
        var listening = new System.Threading.ManualResetEventSlim();
        server.OutputDataReceived += (sender, line) => listening.Set();
        server.BeginOutputReadLine();
        listening.Wait(TimeSpan.FromSeconds(10));
        string url = "http://127.0.0.1:" + port;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        using var client = new HttpClient();
        Assert.True(waitFor(() => { try { client.GetAsync(url + "/").Wait(); return true; } catch (AggregateException) { return false; } }));
        return server;
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the requests' threads real time between frames.
    /// </summary>
    public static bool waitFor(Func<bool> condition)
    {
        for (int i = 0; i < 400 && !condition(); i++)
        {
            EngineLoop.runFrame();
            System.Threading.Thread.Sleep(25);
        }
        return condition();
    }

    /// <summary>
    /// A local port nothing listens on.
    /// </summary>
    public static int freePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static string findRepo()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
        throw new DirectoryNotFoundException("Game.sln");
    }
}
