/*
 * Forwards the trigger to the current scene, fetched as a MainMenuScene, by calling its
 * PickGameMode.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class GameModePickTrigger : MonoTrigger
    {
        protected override void OnTriggered()
        {
            MonoScene.GetCurrentAs<MainMenuScene>().PickGameMode();
        }
    }
}
