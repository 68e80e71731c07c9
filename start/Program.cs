using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

// The engine's part of a run: it sets the data folders, loads the first scene (its one object holds
// the Splash), and runs frames in real time until the program quits, or for the seconds given as
// the first argument. The engine stand-in writes the log to the console.
public static class Program
{
    public static int Main(string[] args)
    {
        // Settings are written into SQL text with the current culture.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        // No request leaves this machine: by default they go to the server stand-in.
        if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:8089");

        var seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.PositiveInfinity;
        var home = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(home, "persistent")).FullName;
        Application.dataPath = Directory.CreateDirectory(Path.Combine(home, "data")).FullName;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        EngineLoop.levelNames.Add("Splash");
        EngineLoop.sceneBuilders["Splash"] = () => new GameObject("Splash").AddComponent<Splash>();
        Application.LoadLevel("Splash");

        var clock = Stopwatch.StartNew();
        while (!Application.quitRequested && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.runFrame();
            var ahead = Time.time - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }

        Console.WriteLine("start: stopped on level " + Application.loadedLevelName);
        return 0;
    }
}
