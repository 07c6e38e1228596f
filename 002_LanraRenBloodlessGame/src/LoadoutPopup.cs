/*
 * Popup subclass that adds nothing to the base Popup behaviour.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerItems;

using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
	public class LoadoutPopup : Popup
    {
        
    }
}
