/*
 * Gives UI events an Open method that spawns the assist options popup.
 */
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class OpenAssistOptionsMenu : MonoBehaviour
    {
        public void Open()
        {
            Popup.Spawn<AssistOptionsPopup>();
        }
    }
}
