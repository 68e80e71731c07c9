/*
 * Runs the promo and minimum-version stores against a local game server process that serves JSON
 * files written by each test. The constructor points GAME_SERVER_URL at a free local port and
 * gives a new StoreManager a fresh SettingsStore, which both stores use to record download state.
 * Each test writes its file, starts the server, creates the store and polls with
 * GameServerProcess.waitFor until the download shows. Dispose kills the server, restores the
 * variable and removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The downloaded promotions and minimum versions, each fetched from the server stand-in (serving files
// written by the test) into its store.
[Collection("Engine")]
public class ServicesTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid());
    readonly string files;
    /// <summary>
    /// Holds the variable's value from before the test, restored in Dispose.
    /// </summary>
    readonly string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
    readonly SettingsStore settingsStore;
    Process server;

    public ServicesTests()
    {
        EngineLoop.reset();
        files = Path.Combine(folder, "files");
        Directory.CreateDirectory(files);
        Application.persistentDataPath = folder;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServerProcess.freePort());
        App.Instance().storeManager = new StoreManager();
        settingsStore = new SettingsStore();
        App.Instance().storeManager.settingsStore = settingsStore;
    }

    public void Dispose()
    {
        if (server != null && !server.HasExited) server.Kill();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        EngineLoop.reset();
        // An IOException during cleanup does not fail the test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void OnlyThePromoRunningTodayIsShown()
    {
        // Dates are offsets from today in UTC, so the feed stays relative to whatever day the test
        // runs.
        string day(int offset) => DateTime.UtcNow.Date.AddDays(offset).ToString("yyyy-MM-dd");
        string promo(string campaign, int start, int end) => "{\"campaign\":\"" + campaign + "\",\"image\":{\"default\":\"http://cdn.example/" + campaign + ".png\"},"
            + "\"link\":{\"url\":\"http://shop.example/" + campaign + "\",\"redirect\":\"true\"},\"dates\":{\"start\":\"" + day(start) + "\",\"end\":\"" + day(end) + "\"},\"colour\":\"FF8000\"}";
        // Only "now" may be shown. "elsewhere" runs today but sits under the apple entry, "over"
        // ends today (offset 0), and "later" starts tomorrow.
        File.WriteAllText(Path.Combine(files, "promos.json"), "[{\"store\":\"apple\",\"promos\":[" + promo("elsewhere", -1, 2) + "]},{\"store\":\"google\",\"promos\":["
            + promo("over", -5, 0) + "," + promo("now", 0, 1) + "," + promo("later", 1, 3) + "]}]");
        server = GameServerProcess.start(files);

        var store = new PromoStore(settingsStore);
        // Before the download, nothing is current.
        Assert.Null(store.retrieveCurrent());
        // promosDownloaded turns non-zero once the feed is stored.
        Assert.True(GameServerProcess.waitFor(() => settingsStore.retrieve("promosDownloaded") != 0));

        Promo current = store.retrieveCurrent();
        Assert.Equal("now", current.campaign);
        Assert.True(current.redirects);
        Assert.Equal("http://shop.example/now", current.link);
        Assert.Equal("FF8000", STCommon.RGBToHex(current.colour));
        Assert.Equal("http://cdn.example/now.png", (string)current.images["default"]);
    }

    [Fact]
    public void AModeIsOffOnlyWhileTheAppIsOlderThanItsMinimumVersion()
    {
        File.WriteAllText(Path.Combine(files, "minVersions.json"),
            "[{\"store\":\"google\",\"minVersion\":{\"minVersionTraining\":\"2.0.1\",\"minVersionTour\":\"2.0.10\"}}]");
        server = GameServerProcess.start(files);

        var store = new MinVersionStore(settingsStore);
        // Nothing known yet: every mode is on.
        Assert.True(store.isTourModeEnabled);
        Assert.True(GameServerProcess.waitFor(() => !store.isTourModeEnabled));

        Assert.True(store.isPracticeModeEnabled);
        store.dispose();
        // A new store built after dispose reads the stored minimums from settings, so tour is off
        // at once, with no new download.
        Assert.False(new MinVersionStore(settingsStore).isTourModeEnabled);
    }
}
