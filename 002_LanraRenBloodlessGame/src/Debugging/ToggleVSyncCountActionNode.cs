/*
 * Debug menu toggle that switches vSyncCount between every vertical blank and every second one,
 * exposed through the isLockedTo30FPS flag. Each time the toggle is built or re-enabled, the flag
 * is re-read from QualitySettings and shown without notification. Any user change flips the
 * current vSyncCount.
 */
using System;
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class ToggleVSyncCountActionNode : BasicActionMenuActionNode<Toggle>
    {
        #region Inspector interface

        [SerializeField]
        private BoolVariable isLockedTo30FPS;

        #endregion

        private const int EveryVBlank = 1;
        private const int EverySecondVBlank = 2;

        protected override string GetDefaultId() => "ToggleVSyncCount";

        protected override void SetupElement(Toggle instance, ActionMenu menu, RectTransform panel)
        {
            RefreshToggle(instance);
            instance.onValueChanged.AddListener(ToggleVSyncCount);

            var trigger = instance.gameObject.AddComponent<OnEnableTrigger>();
            trigger.result.AddListener(() => RefreshToggle(instance));
        }

        /// <summary>
        /// The flag is true only when vSyncCount is 2. A value of 0, or any other value, reads as
        /// false.
        /// </summary>
        private void InitializeInternalVariable() => isLockedTo30FPS.Value = QualitySettings.vSyncCount == EverySecondVBlank;

        private void RefreshToggle(Toggle toggle)
        {
            Debug.Log("Refreshing UI for vSyncCount with value " + QualitySettings.vSyncCount + ".");
            InitializeInternalVariable();
            toggle.SetIsOnWithoutNotify(isLockedTo30FPS.Value);
        }

        /// <summary>
        /// The new toggle value is ignored. The next setting comes from the current vSyncCount, so
        /// 1 becomes 2 and 2 becomes 1.
        /// </summary>
        private static void ToggleVSyncCount(bool a)
        {
            // Throws NotSupportedException on any platform other than Switch.
            if (Application.platform != RuntimePlatform.Switch)
                throw new NotSupportedException("This operation is not supported on this platform.");

            Debug.Log("Setting vSyncCount, currently is " + QualitySettings.vSyncCount + ".");
            int n;
            switch (QualitySettings.vSyncCount)
            {
                case EveryVBlank:
                    n = EverySecondVBlank;
                    break;
                case EverySecondVBlank:
                    n = EveryVBlank;
                    break;
                // Any other vSyncCount, such as 0, throws rather than being changed.
                default:
                    throw new NotSupportedException(
                        $"No values are permitted other than {nameof(EveryVBlank)} and {nameof(EverySecondVBlank)}.");
            }

            QualitySettings.vSyncCount = n;
            Debug.Log("vSyncCount set to " + QualitySettings.vSyncCount + ".");
        }
    }
}
