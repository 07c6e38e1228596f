/*
 * Maps locales to fonts and font size presets, with defaults for locales that have no entry. The
 * lookup dictionary is built in OnEnable from the serialized entries, and both getters read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.Common.Localization
{
    [CreateAssetMenu(menuName = "Common/Localization/Font Set")]
    public class LocalizedFontSet : ScriptableObject
    {
        public TMP_FontAsset defaultFont;
        /// <summary>
        /// Stored as ints here but returned as floats, while entries hold floats.
        /// </summary>
        public int[] defaultFontSizePresets;

        public Entry[] entries;
        [NonSerialized] private Dictionary<Locale, Entry> fontsDict;


        [Serializable]
        public class Entry
        {
            public Locale locale;
            public TMP_FontAsset font;
            /// <summary>
            /// Indexed by the same preset number as defaultFontSizePresets.
            /// </summary>
            public float[] fontSizePresets;
        }

        public TMP_FontAsset GetFont(Locale locale)
        {
            if (!fontsDict.TryGetValue(locale, out var font))
                return defaultFont;

            return font.font;
        }

        /// <summary>
        /// An index outside the chosen array throws IndexOutOfRangeException.
        /// </summary>
        public float GetSizePreset(Locale locale, int sizePreset)
        {
            if (!fontsDict.TryGetValue(locale, out var font))
                return defaultFontSizePresets[sizePreset];

            return font.fontSizePresets[sizePreset];
        }

        private void OnEnable()
        {
            // Two entries with the same locale make ToDictionary throw ArgumentException.
            fontsDict = entries.ToDictionary(e => e.locale);
        }
    }
}
