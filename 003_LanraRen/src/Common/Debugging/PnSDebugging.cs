/*
 * Each method passes its arguments unchanged to the TalsaVikDebugging method of the same name.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanraRen.Common.Debugging
{
    /// <summary>
    /// Logging and assertions for the common library; the same rules as TalsaVikDebugging, which
    /// does the work.
    /// </summary>
    public static class PnSDebugging
    {
        /// <summary>
        /// With category "IO", Log("Saved") logs "[IO] Saved"; the colour tints the prefix, or the
        /// whole message when there is no category.
        /// </summary>
        public static void Log(string message, Object context = null, string category = null, Color? logColor = null) => TalsaVikDebugging.Log(message, context, category, logColor);

        public static void LogWarning(string message, Object context = null) => TalsaVikDebugging.LogWarning(message, context);

        public static void LogError(string message, Object context = null) => TalsaVikDebugging.LogError(message, context);

        /// <summary>
        /// A false condition only logs an error, so execution continues.
        /// </summary>
        public static void Assert(bool condition, string message, Object context = null) => TalsaVikDebugging.Assert(condition, message, context);

        public static void AssertWarning(bool condition, string message, Object context = null) => TalsaVikDebugging.AssertWarning(condition, message, context);

        /// <summary>
        /// An empty or null id logs an error naming the context object.
        /// </summary>
        public static void DoIDAssert(string id, Object context) => TalsaVikDebugging.DoIDAssert(id, context);
    }
}
