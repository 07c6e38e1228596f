/*
 * Scene pauser for the pause and loadout popups; it adds no behaviour of its own.
 */
using LanraRen.Common.UI;
using LanraRen.Dialogue;
using LanraRen.TimeManipulation;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class BloodlessScenePauser : ScenePauseMulti<PausePopup, LoadoutPopup>
	{
	}
}
