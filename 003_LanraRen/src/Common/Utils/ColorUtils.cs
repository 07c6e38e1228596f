/*
 * Fixed colours kept as static readonly fields, made once when the class is first used; the
 * three-argument Color constructor gives each one full opacity (alpha 1).
 */
using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Named colours beyond Unity's Color presets, e.g. for log categories.
    /// </summary>
    public static class ColorUtils {
        /// <summary>
        /// Channels run from 0 to 1 rather than 0 to 255, so 0.84 here is about 214 of 255.
        /// </summary>
        public static readonly Color Gold = new Color(1f, 0.84f, 0f);
        public static readonly Color LightGray = new Color(0.83f, 0.83f, 0.83f);
        public static readonly Color PastelGreen = new Color(0.47f, 0.87f, 0.47f);
        public static readonly Color PastelPurple = new Color(0.7f, 0.62f, 0.86f);
        public static readonly Color PastelRed = new Color(1f, 0.41f, 0.38f);
        public static readonly Color PastelYellow = new Color(0.99f, 0.99f, 0.59f);
        public static readonly Color Purple = new Color(0.5f, 0f, 0.5f);
        public static readonly Color Salmon = new Color(0.98f, 0.5f, 0.45f);
        public static readonly Color SkyBlue = new Color(0.53f, 0.81f, 0.92f);
    }
}
