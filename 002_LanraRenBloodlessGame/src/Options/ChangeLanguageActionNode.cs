/*
 * Binds a label spinner in an action menu to the game's selected localization locale. The
 * spinner's labels are the keys of OptionsManager's languages config. Picking a label calls
 * OnChanged, which goes through the Value setter. The setter looks the key up, sets
 * LocalizationSettings.SelectedLocale and moves the spinner to the matching label. A value set
 * before the spinner exists is stored, and SetupElement selects it once the labels are filled.
 */
using System;
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame.Options
{
    public class ChangeLanguageActionNode : BasicActionMenuActionNode<LabelListSpinnerElement>, ITypedOption<string>
    {
        protected override string GetDefaultId() => "spinner-lbl";

        private LabelListSpinnerElement element;
        public string Key => "Language";
        public string Default => OptionsManager.Instance.GetSystemLanguage();

        private string _Value;
        public string Value
        {
            get => _Value;
            set
            {
                var config = OptionsManager.Instance.GetLanguagesConfig();
                // An unknown key leaves locale unset, so the setter logs and returns without
                // touching _Value or the selected locale.
                config.TryGetValue(value, out var locale);
                if (!locale)
                {
                    LanraRen.Common.Debugging.TalsaVikDebugging.LogWarning($"Trying to select unavailable language {value}, ignoring", this);
                    return;
                }

                _Value = value;
                UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = locale;
                if (element)
                {
                    // FindIndex gives -1 when the key is not among the spinner's labels.
                    element.Set(Array.FindIndex(element.labels, e => e == value));
                }
            }
        }

        protected override void SetupElement(LabelListSpinnerElement instance, ActionMenu menu, RectTransform panel)
        {
            element = instance;
            instance.onChanged.AddListener(OnChanged);
            instance.labels = OptionsManager.Instance.GetLanguagesConfig().Keys.ToArray();
            instance.Set(Array.FindIndex(element.labels, e => e == _Value));
        }
    
        private void OnChanged(string newVal)
        {
            // Picking the language already held does nothing. If Set raises onChanged, this also
            // stops the setter from calling itself again.
            if (Value != newVal)
            {
                Value = newVal;
            }
        }
    }
}
