/*
 * Measures a moving character's own speed with the wind's share removed, working per axis.
 */
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    public static class MovingCharHelpers
    {
        public static float GetSpeed(this IMovingChar movingChar)
        {
            var rawVelocity = movingChar.Rigidbody.velocity;
            var wind = movingChar.GetWindVector();
            var speedVec = rawVelocity - wind;

            // Zeroes an axis where removing wind reverses its sign. Example: velocity (3, 1) with
            // wind (5, 0) gives (-2, 1), x is zeroed, so the speed is 1. Mathf.Sign(0) is 1.
            if (Mathf.Sign(rawVelocity.x) != Mathf.Sign(speedVec.x))
                speedVec.x = 0;

            if (Mathf.Sign(rawVelocity.y) != Mathf.Sign(speedVec.y))
                speedVec.y = 0;

            return speedVec.magnitude;
        }
    }
}
