// Stand-in for the engine's UnityEngine.Debug: writes to the console and raises `logged` for tests.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static event Action<LogType, string> logged;

        static void write(LogType type, string message)
        {
            if (type == LogType.Log) Console.WriteLine(message);
            else Console.Error.WriteLine(type + ": " + message);
            logged?.Invoke(type, message);
        }

        public static void Log(object message)
        {
            write(LogType.Log, message?.ToString() ?? "Null");
        }

        /// <summary>
        /// The context object is ignored here, while Unity uses it to point the editor console at
        /// that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            write(LogType.Warning, message?.ToString() ?? "Null");
        }

        public static void LogError(object message)
        {
            write(LogType.Error, message?.ToString() ?? "Null");
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            write(LogType.Exception, exception.ToString());
        }
    }
}
