/*
 * Popup type for the debug menu. It requires an ActionMenu on the same object.
 */
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    [RequireComponent(typeof(ActionMenu))]
    public class DebugMenuPopup : Popup
    {
    }
}
