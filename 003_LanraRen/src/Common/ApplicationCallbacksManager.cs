/*
 * Mirrors the application's focus state into the FlagVariable named in the config. A
 * TrackedVariable holds the focus state and calls UpdateFocusVariable. Application.focusChanged
 * feeds that state after Awake, and OnDestroy sets it to false.
 */
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using UnityEngine;
using UnityEngine.Rendering;

namespace LanraRen.Common
{
    // This manager will trigger specific actions and update blackboard variables based on:
    // application lost/has focus
    public class ApplicationCallbacksManager: ConfigurableSingleton<ApplicationCallbacksManager, ApplicationCallbacksConfigs>
    {
        protected override Mode InstanceMode => Mode.GlobalDontDestroyOnLoad;

        private TrackedVariable<bool> hasFocus;

        protected override void OnAwake()
        {
            hasFocus = new TrackedVariable<bool>(false, UpdateFocusVariable);
            Application.focusChanged += OnFocusChanged;
            hasFocus.Value = Application.isFocused; // manual update at boot
        }

        private void OnDestroy()
        {
            Application.focusChanged -= OnFocusChanged;
            hasFocus.Value = false;
        }

        private void OnFocusChanged(bool hasFocus)
        {
            this.hasFocus.Value = hasFocus;
        }

        /// <summary>
        /// When tracking is off, the flag is pinned up so losing focus never lowers it. Tracking is
        /// off in the editor without editorTestEnabled, and whenever enableFocusFlag is false. For
        /// example, in the editor with editorTestEnabled false, losing focus leaves the flag at 1.
        /// </summary>
        private void UpdateFocusVariable(bool a, bool value)
        {
            if ((Application.isEditor && !config.editorTestEnabled) || !config.enableFocusFlag)
            {
                config.applicationHasFocusFlag.ForceValueTo(true);
                return;
            }

            if (value)
            {
                // ForceValueTo writes 1 or 0 directly, which overwrites any raises stacked on the
                // same flag.
                config.applicationHasFocusFlag.ForceValueTo(true);
            }
            else
            {
                config.applicationHasFocusFlag.ForceValueTo(false);
            }

            Debug.Log($"Updated Focus Variable: {value} : {config.applicationHasFocusFlag.RawValue}");
        }
    }
}
