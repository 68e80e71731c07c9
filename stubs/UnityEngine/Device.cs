// Stand-in for the engine's device services: Input (keys, mouse and touches; state settable by tests), KeyCode, Screen, SystemInfo,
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

        // Mouse buttons go down and up through keysDown / keysUp under the engine's key names "mouse 0", "mouse 1", ...
        public static bool GetMouseButtonDown(int button)
        {
            return keysDown.Contains("mouse " + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return keysUp.Contains("mouse " + button);
        }

        public static Vector3 mousePosition { get; set; }

        // The fingers on the screen; the host (or a test) sets them.
        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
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
