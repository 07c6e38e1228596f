// Plain stand-in of the Unity engine API (core): Debug writes to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Messages with LogType.Log go to standard output and all other log types to standard error,
    /// unless unityLogger.logEnabled is off.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class ConsoleLogger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new ConsoleLogger();
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message, Object context)
        {
            if (!unityLogger.logEnabled) return;
            var text = $"[{type}] {message}" + (context != null ? $" ({context.name})" : "");
            if (type == LogType.Log) Console.Out.WriteLine(text); else Console.Error.WriteLine(text);
        }

        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
        /// <summary>
        /// Draw and Break do nothing here, whereas Unity draws in the Scene view and Break pauses
        /// the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
