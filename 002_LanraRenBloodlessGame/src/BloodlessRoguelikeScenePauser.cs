/*
 * A ScenePauseMulti specialized for PausePopup and RoguelikeLoadoutPopup, adding no members.
 */
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.TimeManipulation;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class BloodlessRoguelikeScenePauser : ScenePauseMulti<PausePopup, RoguelikeLoadoutPopup>
    {
        
    }
}
