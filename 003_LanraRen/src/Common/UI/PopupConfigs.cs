/*
 * Settings asset holding the Resources path from which PopupManager loads all popup prefabs.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    [CreateAssetMenu(menuName = "Common/Settings/Popups")]
    public class PopupConfigs : ScriptableObject
    {
        public string globalsPath;
    }
}
