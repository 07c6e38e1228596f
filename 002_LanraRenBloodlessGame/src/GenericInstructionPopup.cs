/*
 * Shows a localized message in the popup by replacing the string reference on the text object's
 * LocalizeStringEvent, either built from an id in the GameStrings table or passed in ready-made.
 */
using LanraRen.Common.UI;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace LanraRen.BloodlessGame
{
    public class GenericInstructionPopup : Popup
    {
        public TextMeshProUGUI text;

        public void ShowMessage(string locId)
        {
           text.gameObject.GetComponent<LocalizeStringEvent>().StringReference =
                 new LocalizedString("GameStrings", locId);
        }

        public void ShowMessage(LocalizedString str)
        {
           text.gameObject.GetComponent<LocalizeStringEvent>().StringReference = str;

        }
    }
}
