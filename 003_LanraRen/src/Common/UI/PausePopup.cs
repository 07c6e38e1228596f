/*
 * Popup with no extra behaviour; its own type lets PopupManager find and spawn its prefab by type.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class PausePopup : Popup
    {
    }
}
