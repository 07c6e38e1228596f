/*
 * Describes an alternate playable character: its animator, movement preset, dialogue id and a flag
 * raised while it is active. It also holds fixed upgrade counts that replace the earned health,
 * stamina and mana increases.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Movement;
using UnityEngine;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [CreateAssetMenu(menuName = "Bloodless/Player/CharacterPreset")]
    public class PlayerOverridePreset : ScriptableObject {
        public RuntimeAnimatorController animationController;
        public FlagVariable flag;
        public CharMovementPresetAsset mover;
        public PlayerConfigs.SprintParameters SprintParameters;
        
        public int healthIncreases = 6;
        public int staminaIncreases = 6;
        public int manaIncreases = 6;

        /// <summary>
        /// PlayerController.BaseMoveAnimationSpeed returns this while the preset is applied, and 1
        /// otherwise.
        /// </summary>
        public float moveSpeedAnimationMultiplier = 1.2f;
        public string characterId;
    }
}
