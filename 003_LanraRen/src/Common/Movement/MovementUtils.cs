using UnityEngine;

namespace LanraRen.Common.Movement
{
    public static partial class MovementUtils
    {
        /// <summary>
        /// Numbers blend linearly; the booleans switch at the midpoint. Above 0.5 they come from
        /// m0, at 0.5 or below from m1, which is the reverse of the numeric blend.
        /// </summary>
        public static CharacterMovement Lerp(ICharacterMovement m0, ICharacterMovement m1, float t)
        {
            return new CharacterMovement()
            {
                moveForce = Mathf.Lerp(m0.moveForce, m1.moveForce, t),
                useSpeedCapFriction = t > 0.5f ? m0.useSpeedCapFriction : m1.useSpeedCapFriction,
                useBraking = t > 0.5f ? m0.useBraking : m1.useBraking,
                setDirection = t > 0.5f ? m0.setDirection : m1.setDirection,
                frictionSettings = CharacterMovement.FrictionSettings.Lerp(m0.frictionSettings, m1.frictionSettings, t),
            };
        }
    }
}
