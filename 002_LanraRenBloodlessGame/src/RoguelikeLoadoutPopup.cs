/*
 * A popup type that adds no behaviour to the base popup.
 */
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeLoadoutPopup : Popup
    {
    }
}
