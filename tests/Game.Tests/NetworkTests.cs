/*
 * Drives NetAvailabiltyService's reachability check and Server's request methods over real HTTP on
 * this machine. The servers are a process from GameServerProcess, a local HttpListener, or a port
 * with nothing listening. The first part of the class holds setup, teardown and the reachability
 * tests; the second holds the fields tests fill as they start servers or data folders,
 * stopServer's cleanup and the request tests. Shared state is static:
 * NetAvailabiltyService.isAvailable, its netAvailable listeners, Server's stored URLs and
 * GAME_SERVER_URL, which the constructor points at a closed port and Dispose restores.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using Xunit;
using static TestObjects;

// The game's reachability check and its requests to the game server, through the client code over real
// HTTP on this machine: to the server stand-in, or to a closed local port for the offline path.
[Collection("Engine")]
public partial class NetworkTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body overwrites the variable, so this holds
    /// the value from outside the test run; Dispose puts it back, and a null here removes the
    /// variable again.
    /// </summary>
    readonly string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

    public NetworkTests()
    {
        EngineLoop.reset();
        // Nothing may leave this machine: until a test starts the server stand-in, requests go to a closed port.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServerProcess.freePort());
        // Listeners left by an earlier test would otherwise also receive this test's reports.
        NetAvailabiltyService.netAvailable.removeAll();
    }

    public void Dispose()
    {
        // Stops whatever the test started and drops its listeners before restoring the outside
        // address, then resets the engine loop as the constructor did.
        stopServer();
        NetAvailabiltyService.netAvailable.removeAll();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        EngineLoop.reset();
    }

    /// <summary>
    /// The body is in the second part of this class; there it kills the server process, closes the
    /// error listener and deletes the data folder, each only if the test set it.
    /// </summary>
    partial void stopServer();

    [Fact]
    public void WithTheServerDownEveryReachabilityCheckReportsOffline()
    {
        // Starting from true shows that the check itself turns the flag to false.
        NetAvailabiltyService.isAvailable = true;
        var reports = new List<bool>();
        // Each report is appended in order, so the final assert checks both the count and the
        // sequence.
        NetAvailabiltyService.netAvailable.add(new Action<bool>(reports.Add));
        var service = new NetAvailabiltyService();

        service.checkIsNetworkReachable();
        // The answer comes through the listener; waiting for exactly one report before the second
        // check keeps the two answers apart.
        Assert.True(GameServerProcess.waitFor(() => reports.Count == 1));
        // Unchanged, and still reported: the callers wait on the answer.
        service.checkIsNetworkReachable();
        Assert.True(GameServerProcess.waitFor(() => reports.Count == 2));

        // Both false: nothing listens at the port the constructor chose, so each connection fails.
        Assert.Equal(new[] { false, false }, reports);
        Assert.False(NetAvailabiltyService.isAvailable);
    }

    [Fact]
    public void AServerThatAnswersEvenWithAnErrorIsReachable()
    {
        // One request answered with 404 is enough: any HTTP reply, whatever its status, counts as
        // reachable.
        int port = GameServerProcess.freePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        // The continuation handles only the first request: it sets the status and closes that
        // response, and no later request is answered.
        listener.GetContextAsync().ContinueWith(request => { request.Result.Response.StatusCode = 404; request.Result.Response.Close(); });
        // Starting from false shows the check turns the flag to true.
        NetAvailabiltyService.isAvailable = false;
        bool? reachable = null;
        NetAvailabiltyService.netAvailable.add(new Action<bool>(up => reachable = up));

        new NetAvailabiltyService().checkIsNetworkReachable();
        // The nullable stays null until a report arrives, so the wait ends on the first report of
        // either value.
        Assert.True(GameServerProcess.waitFor(() => reachable != null));

        Assert.True(reachable);
        Assert.True(NetAvailabiltyService.isAvailable);
    }
}

public partial class NetworkTests
{
    /// <summary>
    /// Set only by tests that start a server, an error listener or a data folder; stopServer checks
    /// each for null, so a test that leaves them unset cleans up nothing there.
    /// </summary>
    System.Diagnostics.Process server;
    HttpListener errorServer;
    string dataFolder;

    partial void stopServer()
    {
        // HasExited keeps Kill from being called on a process that already ended.
        if (server != null && !server.HasExited) server.Kill();
        errorServer?.Close();
        if (dataFolder != null)
        {
            // The data path is cleared before its folder is deleted; an IOException, such as a
            // file still open, leaves the folder behind instead of failing teardown.
            Application.persistentDataPath = null;
            try { System.IO.Directory.Delete(dataFolder, true); } catch (System.IO.IOException) { }
        }
        // As startApp does, so the next test does not begin with URLs this one stored.
        Server.clearUrls();
    }

    /// <summary>The app's network side as App.init sets it up, logged out and not yet known to be online.</summary>
    static void startApp()
    {
        Server.clearUrls();
        NetAvailabiltyService.isAvailable = false;
        // A fresh service on App's singleton, so one from an earlier test is not used.
        App.Instance().netAvailabiltyService = new NetAvailabiltyService();
    }

    /// <summary>LoginSelection's anonymous sign-in against the server stand-in; returns the player it gives.</summary>
    STPlayer login(string deviceId)
    {
        // Each login starts its own server process, kept in server so Dispose kills it.
        server = GameServerProcess.start(null);
        startApp();
        STPlayer player = null;
        object error = null;
        // The first callback takes the player; the other two each record an error, with "failed"
        // in place of a null argument so a null error still ends the wait.
        Server.sendDeviceLogin(deviceId, on<STPlayer>(p => player = p), on<object>(e => error = e ?? "failed"), on<object>(e => error = e ?? "failed"));
        Assert.True(GameServerProcess.waitFor(() => player != null || error != null));
        // Null means the player arrived; otherwise the assert shows what went wrong.
        Assert.Null(error);
        return player;
    }

    [Fact]
    public void ADeviceLoginGivesAnAnonymousPlayerAndItsServerUrls()
    {
        STPlayer player = login("network-test-device");

        Assert.True(player.isAnonymous);
        // The id arrives as the string of a positive integer.
        Assert.True(int.Parse(player.playerId) > 0);
        Assert.Equal(player.playerId, Server.playerId);
        // A reply while offline tells the game that the network is back.
        Assert.True(NetAvailabiltyService.isAvailable);
        // The same device comes back to the same player.
        Server.clearUrls();
        STPlayer again = null;
        // Both error callbacks do nothing here; a failure leaves again null and the wait times
        // out.
        Server.sendDeviceLogin("network-test-device", on<STPlayer>(p => again = p), on<object>(e => { }), on<object>(e => { }));
        Assert.True(GameServerProcess.waitFor(() => again != null));
        Assert.Equal(player.playerId, again.playerId);
    }

    [Fact]
    public void ATrainingResultIsPostedAndReadBack()
    {
        STPlayer player = login("training-device");
        // The fetched result must come back field for field, including the order of both score
        // lists.
        var posted = new TrainingResult { playerId = player.playerId, matchId = "practiceM3", result = "complete",
            playerScore = new List<int> { 6, 4 }, opponentScore = new List<int> { 3, 6 } };
        bool? saved = null;
        object error = null;

        // The outcome comes to the first callback as a bool; either error callback sets error
        // instead, which also ends the wait.
        Server.submitTrainingResult(posted, new JsonRequest(on<bool>(ok => saved = ok), on<object>(e => error = e ?? "failed"), on<object>(e => error = e ?? "failed")));
        Assert.True(GameServerProcess.waitFor(() => saved != null || error != null));
        Assert.True(saved);

        UnityScript.Lang.Array fetched = null;
        Server.fetchTrainingResults(on<UnityScript.Lang.Array>(results => fetched = results), on<object>(e => error = e ?? "failed"), on<object>(e => error = e ?? "failed"));
        Assert.True(GameServerProcess.waitFor(() => fetched != null || error != null));
        // Assert.Single fails unless the fetch returns exactly one result, and hands that one on
        // for the cast and field checks.
        var read = (TrainingResult)Assert.Single(fetched);
        Assert.Equal("practiceM3", read.matchId);
        Assert.Equal(player.playerId, read.playerId);
        Assert.Equal("complete", read.result);
        Assert.Equal(new List<int> { 6, 4 }, read.playerScore);
        Assert.Equal(new List<int> { 3, 6 }, read.opponentScore);
    }

    [Fact]
    public void ATourResultCountsInTheRankingTables()
    {
        STPlayer player = login("ranking-device");
        var results = new TournamentResults { playerId = player.playerId, matchId = 1, seasonId = 1, tourId = "mensTour" };
        // The entry carries ProgressStore.internalPlayerId while the submission carries the
        // server's player id; the ranking read back lists the server id.
        results.results.Add(new TournamentResult { playerId = ProgressStore.internalPlayerId, rank = 1, seedId = 64, round = 6, points = 250, cumlativePoints = 250 });
        bool? saved = null;
        object error = null;

        Server.submitTournamentResult(results, new JsonRequest(on<bool>(ok => saved = ok), on<object>(e => error = e ?? "failed"), on<object>(e => error = e ?? "failed")));
        Assert.True(GameServerProcess.waitFor(() => saved != null || error != null));
        Assert.True(saved);

        STPlayerLocalizedRank boards = null;
        Server.fetchPlayerLocalizedRank(on<STPlayerLocalizedRank>(b => boards = b), on<object>(e => error = e ?? "failed"), on<object>(e => error = e ?? "failed"));
        Assert.True(GameServerProcess.waitFor(() => boards != null || error != null));
        // The world table holds exactly this player; its playerid is an int, hence the parse of
        // the string id.
        var me = (PlayerRank)Assert.Single(boards.world.players);
        Assert.Equal(int.Parse(player.playerId), me.playerid);
        Assert.Equal(250, me.points);
        Assert.Equal(1, me.rank);
        Assert.Single(boards.friends.players);
    }

    [Fact]
    public void BeforeLoginAPlayersRequestGetsTheServersErrorAsText()
    {
        server = GameServerProcess.start(null);
        startApp();
        // Each callback writes a text in place of a null argument, so any callback at all ends the
        // wait.
        object other = null;
        string stFailure = null;

        // With no player id the request goes to the site root, which answers with an error object.
        Server.fetchTrainingResults(on<object>(r => other = r ?? "success"), on<object>(e => other = e ?? "failure"), on<string>(e => stFailure = e ?? "not text"));
        Assert.True(GameServerProcess.waitFor(() => stFailure != null || other != null));

        // Null shows that neither the success nor the failure callback ran; only the third, typed
        // string, got the server's error.
        Assert.Null(other);
        Assert.Equal("notLoggedIn", stFailure);
    }

    [Fact]
    public void WithTheServerDownARequestFailsAndTheGameGoesOffline()
    {
        // No server is started, so requests go to the constructor's closed port.
        startApp();
        NetAvailabiltyService.isAvailable = true;
        // With a player id set the request is built for a player; without one it goes to the site
        // root, as the test above shows.
        Server.updatePlayerId("7");
        string failure = null;
        bool? reachable = null;
        NetAvailabiltyService.netAvailable.add(new Action<bool>(up => reachable = up));

        // Only the second callback records the failure text; the others set "no failure", which
        // the asserts reject.
        Server.fetchTrainingResults(on<object>(r => failure = "no failure"), on<string>(e => failure = e), on<object>(e => failure = "no failure"));
        // Both the failure and the reachability report must arrive before the asserts.
        Assert.True(GameServerProcess.waitFor(() => failure != null && reachable != null));

        Assert.NotEqual("no failure", failure);
        Assert.False(string.IsNullOrEmpty(failure));
        Assert.False(reachable);
        Assert.False(NetAvailabiltyService.isAvailable);
    }

    // A server that answers every request with the same JSON, as the game's server answers an ordinary
    // server error; returns the count of requests it got. The test's end stops it.
    int[] answerEveryRequestWith(string json)
    {
        int port = GameServerProcess.freePort();
        // Kept in errorServer so stopServer closes it; closing ends IsListening or makes the
        // waiting GetContext throw, either of which ends the loop's task.
        var listener = errorServer = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        // A one-element array lets the caller read the count the background loop raises;
        // Interlocked makes each increment atomic across threads.
        int[] requests = { 0 };
        System.Threading.Tasks.Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext request = listener.GetContext();
                System.Threading.Interlocked.Increment(ref requests[0]);
                byte[] body = System.Text.Encoding.UTF8.GetBytes(json);
                // The status stays at its default of 200, so the error reaches the game only
                // through the body.
                request.Response.OutputStream.Write(body, 0, body.Length);
                request.Response.Close();
            }
        });
        return requests;
    }

    [Fact]
    public void AnOfflineDeviceLoginTheServerFailsReportsTheServersError()
    {
        answerEveryRequestWith("{\"error\":\"serverError\"}");
        startApp();
        object refused = null;

        // The third callback takes the server's error; the others set their own markers, and
        // "nothing" stands in for a null argument.
        Server.sendOfflineDeviceLogin("sync-device", on<object>(p => refused = "success"), on<object>(e => refused = "transport"), on<object>(e => refused = e ?? "nothing"));
        Assert.True(GameServerProcess.waitFor(() => refused != null));

        // The value of the body's error field reached that callback as its argument.
        Assert.Equal("serverError", refused);
    }

    [Fact]
    public void AnExhibitionResultTheServerRefusesStaysQueuedAndIsNotSentAgainAtOnce()
    {
        int[] requests = answerEveryRequestWith("{\"error\":\"serverError\"}");
        startApp();
        // A fresh folder under the temp path; keeping it in dataFolder lets stopServer delete it.
        Application.persistentDataPath = dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "exhibition-tests-" + Guid.NewGuid());
        // Built in dependency order: App's singleton gets the manager, the account store takes the
        // manager and the progress store takes the account store.
        var stores = new StoreManager { settingsStore = new SettingsStore() };
        App.Instance().storeManager = stores;
        stores.accountStore = new AccountStore(stores);
        stores.progressStore = new ProgressStore(stores.accountStore);
        var service = new ExhibtionService(stores.accountStore, stores.settingsStore, null, stores.progressStore, null);
        var score = new LiveEventScore(new List<int> { 6 }, 1, 6, 24);

        service.submitResult(new LiveEventResult { matchId = "exhibition1", state = "final", playerScore = score, opponentScore = score });
        // The first submission goes out before any frame runs.
        Assert.True(GameServerProcess.waitFor(() => requests[0] > 0));
        // About forty frames over a second give any resend that frames would start its chance to
        // happen.
        for (int frame = 0; frame < 40; frame++)
        {
            EngineLoop.runFrame();
            System.Threading.Thread.Sleep(25);
        }

        // Still one request: the refusal started no resend during those frames.
        Assert.Equal(1, requests[0]);
        // The refused result is still the next one queued for syncing.
        Assert.Equal("exhibition1", stores.progressStore.retrieveNextExhibtionResultsForSyncing().matchId);
    }
}
