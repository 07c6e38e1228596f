/*
 * Fixes ScenePauserSingle to PausePopup as a non-generic component that Unity can attach.
 */
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.TimeManipulation
{
    public class ScenePauser : ScenePauserSingle<PausePopup>
    {
    }
}
