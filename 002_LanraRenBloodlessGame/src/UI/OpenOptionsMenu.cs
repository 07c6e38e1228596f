/*
 * Gives UI events an Open method that spawns the options popup.
 */
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class OpenOptionsMenu : MonoBehaviour
    {
        public void Open()
        {
            Popup.Spawn<OptionsPopup>();
        }
    }
}
