// Stand-in for the engine's UnityEngine.Application: level loading through EngineLoop.sceneBuilders,
// data folders (settable, default real folders under the temp dir), and OpenURL/Quit recorded for tests.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        static string persistentPath;
        static string dataFolder;
        static string streamingPath;

        internal static string folder(ref string path, string name)
        {
            if (path == null) path = Path.Combine(Path.GetTempPath(), "game-engine", name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return folder(ref persistentPath, "persistent"); }
            set { persistentPath = value; }
        }

        public static string dataPath
        {
            get { return folder(ref dataFolder, "data"); }
            set { dataFolder = value; }
        }

        public static string streamingAssetsPath
        {
            get { return folder(ref streamingPath, "streaming"); }
            set { streamingPath = value; }
        }

        public static bool isPlaying => true;

        public static bool isEditor => false;

        /// <summary>
        /// Settable here and Android by default, unlike Unity, where platform is read-only and
        /// reports the actual platform.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static string loadedLevelName { get; internal set; } = "";

        public static int loadedLevel => EngineLoop.levelNames.IndexOf(loadedLevelName);

        public static string lastOpenedUrl { get; internal set; }

        public static bool quitRequested { get; internal set; }

        public static void LoadLevel(string name)
        {
            // Outside EngineLoop.runFrame the level loads at once here, while Unity always loads
            // it in the next frame.
            EngineLoop.loadLevel(name, false, null);
        }

        public static void LoadLevel(int index)
        {
            EngineLoop.loadLevel(EngineLoop.levelNames[index], false, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var operation = new AsyncOperation();
            EngineLoop.loadLevel(name, false, operation);
            return operation;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            var operation = new AsyncOperation();
            EngineLoop.loadLevel(name, true, operation);
            return operation;
        }

        public static void OpenURL(string url)
        {
            lastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            // After the first call, runFrame runs no more frames until EngineLoop.reset; Unity
            // closes the player instead.
            if (quitRequested) return;
            quitRequested = true;
            EngineLoop.sendToAll("OnApplicationQuit");
        }
    }
}
