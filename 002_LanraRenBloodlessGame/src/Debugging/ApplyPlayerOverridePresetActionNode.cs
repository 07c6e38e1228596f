/*
 * Applies a player override preset to the player found in the current scene, either every time or
 * as an on/off toggle.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    public class ApplyPlayerOverridePresetActionNode : ActionButtonActionNodeBase
    {
        public PlayerOverridePreset preset;
        public bool toggle = true;

        public override void Fire()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>().impl;

            // With toggle off the preset is reapplied on every fire, even if it is already active.
            if (!toggle)
            {
                player.ApplyOverridePreset(preset);
                return;
            }

            if (player.OverridePreset != preset)
            {
                player.ApplyOverridePreset(preset);
                return;
            }

            // Toggle on and this preset already active: passing null clears the override, so a
            // second fire undoes the first.
            player.ApplyOverridePreset(null);
        }
    }
}
