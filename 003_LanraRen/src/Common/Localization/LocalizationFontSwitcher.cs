/*
 * Keeps a TextMeshPro label's font in step with the selected locale. Start applies the current
 * locale and subscribes to locale changes, and each change swaps the font from the font set and,
 * when enabled, a font size from its size presets.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace LanraRen.Common.Localization
{
    public class LocalizationFontSwitcher : MonoBehaviour
    {
        public LocalizedFontSet preset;
        /// <summary>
        /// Set only after subscribing, so OnDestroy unsubscribes only when Start has run.
        /// </summary>
        private bool initialized;
        private TextMeshProUGUI txt;

        public bool useSizePreset;
        /// <summary>
        /// Index into the font set's size preset arrays, used only when useSizePreset is true.
        /// </summary>
        public int sizePreset;

        private void Start()
        {
            // Needs a TextMeshProUGUI on the same object; RefreshLocale writes to it.
            txt = GetComponent<TextMeshProUGUI>();
            LocalizationSettings.SelectedLocaleChanged += RefreshLocale;
            RefreshLocale(LocalizationSettings.SelectedLocale);
            initialized = true;
        }

        private void OnDestroy()
        {
            if (initialized)
            {
                LocalizationSettings.SelectedLocaleChanged -= RefreshLocale;
            }
        }

        private void RefreshLocale(UnityEngine.Localization.Locale locale)
        {
            txt.font = preset.GetFont(locale);

            if (useSizePreset)
            {
                txt.fontSize = preset.GetSizePreset(locale, sizePreset);
            }
        }
    }
}
