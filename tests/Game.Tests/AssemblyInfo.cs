using System;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in, App and the stores are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    // No request leaves this machine: unless a test points them at the server stand-in, the game's
    // requests go to a closed port here.
    [ModuleInitializer]
    internal static void init()
    {
        if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
    }
}
