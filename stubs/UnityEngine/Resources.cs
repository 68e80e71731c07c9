// Stand-in for the engine's UnityEngine.Resources and TextAsset. There are no packed assets: a prefab path
// gives a blank GameObject template (kept out of the scene; EngineLoop.prefabBuilders may fill it), a texture
// path a blank Texture2D, and a path naming a real file under EngineLoop.resourcesFolder a TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = findFile(path);
            if (file != null && (systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(TextAsset))))
            {
                byte[] bytes = File.ReadAllBytes(file);
                return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes) };
            }
            string lastPart = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(Texture2D)) return new Texture2D(2, 2) { name = lastPart };
            if (systemTypeInstance != null && systemTypeInstance != typeof(GameObject) && systemTypeInstance != typeof(Object)) return null;
            if (systemTypeInstance == null && Path.HasExtension(lastPart)) return null;
            var template = new GameObject(lastPart, false);
            if (EngineLoop.prefabBuilders.TryGetValue(path, out Action<GameObject> build) || EngineLoop.pluginPrefabBuilders.TryGetValue(path, out build)) build(template);
            return template;
        }

        static string findFile(string path)
        {
            string full = Path.Combine(EngineLoop.resourcesFolder, path);
            if (File.Exists(full)) return full;
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder)) return null;
            string[] matches = Directory.GetFiles(folder, Path.GetFileName(full) + ".*");
            return matches.Length > 0 ? matches[0] : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1 };
        }
    }
}
