/*
 * A popup with two difficulty buttons: the caller registers a callback through Choose, and each
 * button passes Regular or Easy to that callback and then closes the popup.
 */
using System;
using JammerTools.Common;
using LanraRen.Common;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
    public class DifficultySettingSelectPopup : Popup
    {
        public Button regularModeButton;
        public Button easyModeButton;

        private Action<BloodlessDifficultySetting> _callback;

        /// <summary>
        /// Call this right after spawning. If no callback has been set, a click only closes the
        /// popup.
        /// </summary>
        public void Choose(Action<BloodlessDifficultySetting> callback)
        {
            _callback = callback;
        }

        private void Awake()
        {
            regularModeButton.onClick.AddListener(OnRegularClick);
            easyModeButton.onClick.AddListener(OnEasyModeClick);
        }

        private void OnRegularClick()
        {
            _callback?.Invoke(BloodlessDifficultySetting.Regular);
            Close();
        }

        private void OnEasyModeClick()
        {
            _callback?.Invoke(BloodlessDifficultySetting.Easy);
            Close();
        }
    }
}
