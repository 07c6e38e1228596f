/*
 * Asset holding the options menu content graph and two key-to-locale maps, one for available
 * languages and one for work-in-progress ones. A BoolVariable is kept alongside the second map.
 */
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame.Options
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Options Config")]
    public class OptionsConfig : ScriptableObject
    {
        public ActionMenuContentGraph optionsMenuContent;


        public GenericDictionary<string, Locale> availableLanguages;
        public GenericDictionary<string, Locale> WIPLanguages;
        public BoolVariable enableWIPLanguagesVariable;
        
    }
}
