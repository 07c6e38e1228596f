using System;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanraRen.Common.Debugging
{
    /// <summary>
    /// Logging and assertions for game code, through UnityEngine.Debug. Asserts log instead of
    /// throwing, so a failed check never stops the game.
    /// </summary>
    public static class TalsaVikDebugging
    {
        /// <summary>
        /// Prefixes the category as "[category]"; the colour tints it, or the message when there is no category.
        /// </summary>
        public static void Log(string message, Object context = null, string category = null, Color? logColor = null)
        {
            string tinted = string.IsNullOrEmpty(category) ? message : $"[{category}]";
            if (logColor.HasValue)
                tinted = tinted.WithColor(logColor.Value);
            Debug.Log(string.IsNullOrEmpty(category) ? tinted : tinted + " " + message, context);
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

        /// <summary>
        /// Ids identify objects in saves, so an object that needs one must not leave it empty.
        /// </summary>
        public static void DoIDAssert(string id, Object context)
        {
            Assert(!string.IsNullOrEmpty(id), $"Missing id on {(context != null ? context.name : "null")}", context);
        }

        public static void ShowErrorPopup(Exception error, Object context, bool allowRestart)
        {
            ShowErrorPopup($"{error.GetType().Name}: {error.Message}\n{error.StackTrace}", context, allowRestart);
        }

        /// <summary>
        /// Shows the message in the generic confirmation popup; confirming goes back to the title
        /// when allowRestart is set. Without a popup (no popup prefab loaded), the message is only
        /// logged.
        /// </summary>
        public static void ShowErrorPopup(string message, Object context, bool allowRestart)
        {
            Debug.LogError(message, context);

            GenericConfirmationPopup popup;
            try
            {
                popup = Popup.Spawn<GenericConfirmationPopup>(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"No error popup available ({e.Message})", context);
                return;
            }

            popup.Setup("Error", message, confirmed =>
            {
                if (confirmed && allowRestart)
                    MonoSceneManager.Instance.GoToTitle();
            });
        }
    }
}
