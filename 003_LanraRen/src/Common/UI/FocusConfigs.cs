/*
 * Asset holding the flag that FocusManager raises while any focus target is active.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.Common.UI
{
    [CreateAssetMenu(menuName = "Common/Settings/Focus")]
    public class FocusConfigs : ScriptableObject
    {
        public FlagVariable HasFocusTarget;
    }
}
