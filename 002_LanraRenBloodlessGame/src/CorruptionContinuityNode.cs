/*
 * When the dialogue continuity action fires, sets the current scene's roguelike corruption to the
 * configured value through the scene's corruption switcher.
 */
using LanraRen.Common.Dialogue;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class CorruptionContinuityNode : ContinuityActionNode
    {
        public int corruptionValue;

        protected override void Fire()
        {
            var switcher = LanraRen.GameStructure.MonoScene.Current.GetSceneComponent<RoguelikeCorruptionSwitcher>();
            switcher.SetCorruption(corruptionValue, false);
        }
    }
}
