using UnityEngine;

namespace LanraRen.Common.Movement
{
    public static partial class MovementUtils
    {
        /// <summary>
        /// Numbers blend linearly; the booleans switch at the midpoint. Above 0.5 they come from
        /// m1, at 0.5 or below from m0.
        /// </summary>
        public static CharacterMovement Lerp(ICharacterMovement m0, ICharacterMovement m1, float t)
        {
            return new CharacterMovement()
            {
                moveForce = Mathf.Lerp(m0.moveForce, m1.moveForce, t),
                useSpeedCapFriction = t > 0.5f ? m1.useSpeedCapFriction : m0.useSpeedCapFriction,
                useBraking = t > 0.5f ? m1.useBraking : m0.useBraking,
                setDirection = t > 0.5f ? m1.setDirection : m0.setDirection,
                frictionSettings = CharacterMovement.FrictionSettings.Lerp(m0.frictionSettings, m1.frictionSettings, t),
            };
        }
    }
}
