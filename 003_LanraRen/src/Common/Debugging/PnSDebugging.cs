using UnityEngine;
using Object = UnityEngine.Object;

namespace LanraRen.Common.Debugging
{
    /// <summary>
    /// Logging and assertions for the common library, through UnityEngine.Debug. Asserts log
    /// instead of throwing.
    /// </summary>
    public static class PnSDebugging
    {
        public static void Log(string message, Object context = null, string category = null, Color? logColor = null)
        {
            Debug.Log(DebuggingFormat.Format(message, category, logColor), context);
        }

        public static void LogWarning(string message, Object context = null)
        {
            Debug.LogWarning(message, context);
        }

        public static void LogError(string message, Object context = null)
        {
            Debug.LogError(message, context);
        }

        /// <summary>
        /// Logs an error when the condition is false.
        /// </summary>
        public static void Assert(bool condition, string message, Object context = null)
        {
            if (!condition)
                Debug.LogError("Assertion failed: " + message, context);
        }

        /// <summary>
        /// Logs a warning when the condition is false.
        /// </summary>
        public static void AssertWarning(bool condition, string message, Object context = null)
        {
            if (!condition)
                Debug.LogWarning("Assertion failed: " + message, context);
        }

        public static void DoIDAssert(string id, Object context)
        {
            Assert(!string.IsNullOrEmpty(id), $"Missing id on {(context != null ? context.name : "null")}", context);
        }
    }
}
