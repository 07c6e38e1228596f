/*
 * Debug label showing a Transform's position with two decimals, either x and y or, by default, z
 * alone. In z mode, the text turns red when z is off the 0.05 grid.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    public class PositionLabel : DebugLabel<Transform>
    {
        public Mode mode = Mode.zPosition;

        protected override string GetText()
        {
            switch (mode)
            {
                case Mode.xyPosition:
                    // ".00" drops the leading zero, so 0.5 prints as ".50".
                    return
                        target.position.x.ToString(".00")
                        + ", "
                        + target.position.y.ToString(".00");
                case Mode.zPosition:
                    return target.position.z.ToString(".00");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override Color? GetColor()
        {
            switch (mode)
            {
                case Mode.xyPosition:
                    return null;
                case Mode.zPosition:
                    // Reduces z to its offset from a multiple of 0.05. For z = 1.27 this gives
                    // 0.07, then 0.02 (red). For z = 1.25, float error can leave a result near 0
                    // or near 0.05, so both ends count as on the grid (white).
                    var z = Mathf.Abs(target.position.z % 0.1f) % 0.05f;
                    return z < 0.001f || z > (0.049f) ? Color.white : Color.red;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public enum Mode
        {
            xyPosition,
            zPosition
        }
    }
}
