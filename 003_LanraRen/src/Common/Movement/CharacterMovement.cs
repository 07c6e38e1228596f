/*
 * Holds movement settings as plain settable properties and builds blended settings from two
 * ICharacterMovement sources via MovementUtils.Lerp. FrictionSettings groups braking and speed-cap
 * values and can be interpolated field by field.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    public class CharacterMovement : ICharacterMovement
    {
        [Serializable]
        public class FrictionSettings
        {

            /// <summary>
            /// Static, so it is shared by every instance, left out of serialization and not
            /// affected by Lerp.
            /// </summary>
            public static float StoppingThreshold = 1f;
            
            public float brakeForce = 4f;
            public float speedCap = 5f;
            public float speedCapFrictionPower = 5;

            /// <summary>
            /// Mathf.Lerp clamps t to [0,1]. For example, brakeForce 4 and 8 at t = 0.5 gives 6.
            /// The result is a new object, so neither input is changed.
            /// </summary>
            public static FrictionSettings Lerp(FrictionSettings m0, FrictionSettings m1, float t)
            {
                return new FrictionSettings
                {
                    brakeForce = Mathf.Lerp(m0.brakeForce, m1.brakeForce, t),
                    speedCap = Mathf.Lerp(m0.speedCap, m1.speedCap, t),
                    speedCapFrictionPower = Mathf.Lerp(m0.speedCapFrictionPower, m1.speedCapFrictionPower, t)
                };
            }
        }
        public float moveForce { get; set; }
        public bool useSpeedCapFriction { get; set; }
        public bool useBraking { get; set; }
        public bool setDirection { get; set; }
        public FrictionSettings frictionSettings { get; set; }
        public static CharacterMovement FromLerp(ICharacterMovement m0, ICharacterMovement m1, float t)
        {
            return MovementUtils.Lerp(m0, m1, t);
        }
    }
}
