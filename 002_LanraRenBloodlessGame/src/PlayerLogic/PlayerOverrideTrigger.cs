/*
 * When triggered, finds the scene's PlayerCharacter and applies the configured preset through its
 * impl controller. A null preset restores the default character.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PlayerOverrideTrigger : MonoTrigger
    {
        public PlayerOverridePreset overridePreset;

        protected override void OnTriggered() {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            player.impl.ApplyOverridePreset(overridePreset);
        }
    }
}
