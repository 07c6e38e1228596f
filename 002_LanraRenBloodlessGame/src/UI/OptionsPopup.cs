/*
 * Options popup that fills its action menu from the options manager each time it is enabled, and
 * saves the menu back when closed. While open, it listens for locale changes. It then asks its
 * manual UI elements and every input instruction panel in the scene to refresh.
 */
using LanraRen.Common.UI;
using UnityEngine;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Options;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

using Object = UnityEngine.Object;

namespace LanraRen.BloodlessGame.UI
{
    public class OptionsPopup : Popup
    {
        private ActionMenuContentGraph content => GetComponent<ActionMenu>().content;

        protected override void Start()
        {
            base.Start();

            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        }

        private void OnEnable()
        {
            MonoSingleton<OptionsManager>.Instance.LoadOptions(content);
        }

        protected override void OnClose()
        {
            // Removes the subscription made in Start; the event is static, so leaving it would
            // keep calling this popup after close.
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            
            MonoSingleton<OptionsManager>.Instance.SaveOptions(content);
        }

        private void OnLocaleChanged(Locale unused)
        {
            foreach (var element in GetComponentsInChildren<ManualUIElement>())
            {
                element.OnLocaleChanged();
            }

            foreach (var instructions in Object.FindObjectsOfType<InputInstructionPanel>())
            {
                instructions.RefreshEntries();
            }
        }
    }
}
