/*
 * Holds the settings read by ApplicationCallbacksManager: the flag that focus is written into, an
 * editor opt-in for tracking, and a master switch.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.Common
{
    [CreateAssetMenu(menuName = "Common/Settings/Application Callbacks")]
    public class ApplicationCallbacksConfigs : ScriptableObject
    {
        public FlagVariable applicationHasFocusFlag;

        public bool editorTestEnabled;

        public bool enableFocusFlag = true;
    }
}
