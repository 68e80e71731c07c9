// Stand-in for the engine's device services: Input (state settable by tests), KeyCode, Screen, SystemInfo,
// Caching, TouchScreenKeyboard and the immediate-mode GUI (draws nothing; buttons are never pressed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        // Keys (KeyCode or key names such as "left") that go down / up in the next frame; cleared after each frame.
        public static readonly HashSet<object> keysDown = new HashSet<object>();
        public static readonly HashSet<object> keysUp = new HashSet<object>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(string name)
        {
            return keysUp.Contains(name);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 960;

        public static int height { get; set; } = 640;

        public static float dpi { get; set; } = 326;
    }

    public static class SystemInfo
    {
        // Stable on one machine; the host may set it.
        public static string deviceUniqueIdentifier { get; set; } =
            BitConverter.ToString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
    }

    public static class Caching
    {
        public static bool ready => true;

        public static bool IsVersionCached(string url, int version)
        {
            return false;
        }
    }

    public sealed class TouchScreenKeyboard
    {
    }

    public class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void Label(Rect position, string text)
        {
        }
    }
}
