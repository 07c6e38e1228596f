using System;
using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Produces patterns of directions around a given direction, and GetPositions turns them into
    /// points.
    /// </summary>
    public interface IDirectionPattern {
        Vector2[] GetDirections(Vector2 direction);

        /// <summary>
        /// A default interface method, so it is callable only through IDirectionPattern. It
        /// overwrites the array from GetDirections in place. Example: center (1, 1), direction (0,
        /// 1) and distance 2 give (1, 3).
        /// </summary>
        Vector2[] GetPositions(Vector2 center, Vector2 direction, float distance) {
            var dirs = GetDirections(direction);
            for (int i = 0; i < dirs.Length; i++) {
                dirs[i] = center + dirs[i] * distance;
            }
            return dirs;
        }
        
    }
    
    [Serializable]
    public class ArcPattern : IDirectionPattern {
        public int points = 3;
        public float arc = 45f;
        
        public Vector2[] GetDirections(Vector2 direction) {
            // The spread and count come straight from arc and points.
            return MathExtensions.CreateSpreadPattern(direction, arc, points);
        }
    }
}
