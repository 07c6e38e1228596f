/*
 * Maps placeholder keys to either literal text or a key in the GameStrings localization table,
 * depending on whether the placeholder is listed in useLocalizationId.
 */
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame.Input
{
    [CreateAssetMenu(menuName = "Bloodless/Input/Control Scheme Placeholder Map")]
    public class ControlSchemePlaceholderMap: ScriptableObject
    {
        public string[] useLocalizationId;
        [SerializeField] private GenericDictionary<string, string> placeholderMap;

        public string[] Keys => placeholderMap.Keys.ToArray();
        
        public string Get(string placeholder) => Get(placeholder, "");
        
        public string Get(string placeholder, string fallback)
        {
            // A missing placeholder returns the fallback, which is an empty string for the
            // one-argument overload.
            if (!placeholderMap.ContainsKey(placeholder))
                return fallback;

            var value = placeholderMap[placeholder];
            if (!useLocalizationId.Contains(placeholder))
            {
                return value;
            }
            
            // Resolved synchronously for the selected locale on each call; nothing is cached.
            var locString = new LocalizedString("GameStrings", value);
            return locString.GetLocalizedString();
        }
    }
}
