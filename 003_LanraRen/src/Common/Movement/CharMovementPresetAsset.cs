/*
 * An editor-created asset holding one set of movement tuning values. It exposes them through
 * explicit ICharacterMovement members so presets can be blended by CharacterMovement.FromLerp. The
 * movement field is not part of that interface.
 */
using LanraRen.Common.Movement;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    [CreateAssetMenu(menuName = "Common/Movement/Movement Preset")]
    public class CharMovementPresetAsset : ScriptableObject, ICharacterMovement
    {
        public float moveForce = 5f;

        float ICharacterMovement.moveForce => moveForce;
        public bool useSpeedCapFriction;
        bool ICharacterMovement.useSpeedCapFriction => useSpeedCapFriction;
        public bool useBraking;
        bool ICharacterMovement.useBraking => useBraking;
        
        public bool setDirection = true;
        bool ICharacterMovement.setDirection => setDirection;
        public CharacterMovement.FrictionSettings frictionSettings;
        CharacterMovement.FrictionSettings ICharacterMovement.frictionSettings => frictionSettings;
        public CharacterMovement movement;
    }
}
