/*
 * Debug menu toggle that turns Unity's console logging on or off and mirrors the setting in a
 * shared bool variable. The variable is seeded from the logger when the toggle is built. The
 * toggle is resynced from the variable each time its object is enabled.
 */
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class ToggleConsoleLogsActionNode : BasicActionMenuActionNode<Toggle>
    {
        #region Inspector interface

        [SerializeField]
        private BoolVariable toggleConsoleLogsEnabled;

        #endregion

        protected override string GetDefaultId() => "ToggleConsoleLogs";

        protected override void SetupElement(Toggle instance, ActionMenu menu, RectTransform panel)
        {
            InitializeInternalVariable();

            // The toggle is refreshed before the listener is added, and without notification, so
            // setting up the toggle never changes the logger.
            RefreshToggle(instance);
            instance.onValueChanged.AddListener(ToggleLogs);

            var trigger = instance.gameObject.AddComponent<OnEnableTrigger>();
            trigger.result.AddListener(() => RefreshToggle(instance));
        }

        private void ToggleLogs(bool enable)
        {
            toggleConsoleLogsEnabled.Value = enable;
            Debug.unityLogger.logEnabled = enable;
        }

        private void InitializeInternalVariable() => toggleConsoleLogsEnabled.Value = Debug.unityLogger.logEnabled;

        private void RefreshToggle(Toggle toggle) => toggle.SetIsOnWithoutNotify(toggleConsoleLogsEnabled.Value);
    }
}
