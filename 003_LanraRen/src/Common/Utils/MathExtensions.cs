using UnityEngine;

namespace LanraRen.Common.Utils {
    public static class MathExtensions {
        /// <summary>
        /// count directions spread evenly over arc degrees, centred on dir and keeping its length.
        /// For example, 3 directions over 90 degrees are dir turned by -45, 0 and 45 degrees. A
        /// single direction is dir itself.
        /// </summary>
        public static Vector2[] CreateSpreadPattern(Vector2 dir, float arc, int count) {
            if (count <= 0)
                return new Vector2[0];

            var result = new Vector2[count];
            if (count == 1) {
                result[0] = dir;
                return result;
            }

            float step = arc / (count - 1);
            for (int i = 0; i < count; i++) {
                float angle = -arc * 0.5f + step * i;
                result[i] = Quaternion.AngleAxis(angle, Vector3.forward) * dir;
            }

            return result;
        }

        /// <summary>
        /// A rotation about Z by a random angle between -maxAngle and maxAngle degrees.
        /// </summary>
        public static Quaternion RandomRotate(float maxAngle) {
            return Quaternion.AngleAxis(Random.Range(-maxAngle, maxAngle), Vector3.forward);
        }
    }
}
