using LanraRen.Common.UI;
using TMPro;

namespace LanraRen.BloodlessGame.UI.Popups
{
    /// <summary>
    /// Popup that only shows a title and a text, e.g. the description of a map location.
    /// </summary>
    public class GenericInfoPopup : Popup
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI description;

        public void Setup(string titleText, string descriptionText)
        {
            title.text = titleText;
            description.text = descriptionText;
        }
    }
}
