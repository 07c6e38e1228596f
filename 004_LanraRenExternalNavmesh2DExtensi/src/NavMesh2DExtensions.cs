using UnityEngine;

namespace LanraRen.External.Navmesh2DExtensions
{
    /// <summary>
    /// Extension methods for 2D NavMesh functionality.
    /// Provides helper methods to find safe directions and ranges on 2D navigation meshes.
    /// </summary>
    public static class NavMesh2DExtensions
    {
        /// <summary>
        /// Step size used when searching for valid positions on the NavMesh.
        /// Smaller values provide more accurate results but may impact performance.
        /// </summary>
        private const float RangeFindStep = 2f;

        /// <summary>
        /// Attempts to find a valid range on the NavMesh in a given direction from a 3D starting position.
        /// Converts the 3D position to 2D by using the x and y coordinates.
        /// </summary>
        /// <param name="start">The starting position (uses x and y components for 2D NavMesh)</param>
        /// <param name="direction">The search direction vector (will be normalized internally)</param>
        /// <param name="intendedRange">The maximum range to search for</param>
        /// <param name="result">The actual range found on the NavMesh</param>
        /// <param name="minRangeNormalized">Minimum acceptable range as a fraction of intendedRange (default: 0.2)</param>
        /// <returns>True if a valid range was found above the minimum threshold; False otherwise</returns>
        public static bool TryFindNavmesh2DRangeInDirection(this Vector3 start, Vector2 direction,
            float intendedRange, out float result, float minRangeNormalized = 0.2f)
        {
            // The cast keeps x and y and drops z, so height never affects the search.
            return TryFindNavmesh2DRangeInDirection((Vector2)start, direction, intendedRange, out result,
                minRangeNormalized);
        }

        /// <summary>
        /// Attempts to find a valid range on the NavMesh in a given direction from a 2D starting position.
        /// </summary>
        /// <param name="start">The starting 2D position</param>
        /// <param name="direction">The search direction vector (will be normalized internally)</param>
        /// <param name="intendedRange">The maximum range to search for</param>
        /// <param name="result">The actual range found on the NavMesh</param>
        /// <param name="minRangeNormalized">Minimum acceptable range as a fraction of intendedRange (default: 0.2)</param>
        /// <returns>True if a valid range was found above the minimum threshold; False otherwise</returns>
        public static bool TryFindNavmesh2DRangeInDirection(this Vector2 start, Vector2 direction, float intendedRange,
            out float result, float minRangeNormalized = 0.2f)
        {
            direction.Normalize();
            result = FindNavmesh2DRangeInDirection(start, direction, intendedRange);
            // Strict comparison: with intendedRange 10 and a found range of 2, the ratio is
            // exactly 0.2 and this returns false. An intendedRange of 0 gives 0/0 = NaN, which
            // also returns false.
            return result / intendedRange > minRangeNormalized;
        }

        /// <summary>
        /// Finds the furthest valid position on the NavMesh in a given direction from a 2D starting position.
        /// Uses a step-by-step search approach to determine the maximum safe range.
        /// </summary>
        /// <param name="start">The starting 2D position</param>
        /// <param name="direction">The search direction vector (will be normalized internally)</param>
        /// <param name="intendedRange">The maximum range to search for</param>
        /// <returns>The found range on the NavMesh (may be less than intendedRange if no valid position exists further)</returns>
        public static float FindNavmesh2DRangeInDirection(this Vector2 start, Vector2 direction, float intendedRange)
        {
            var result = 0f;
            // Unity leaves a zero vector at zero, so a zero direction samples the start point on
            // every step.
            direction.Normalize();

            // Incrementally search for valid NavMesh positions in the given direction
            while (result < intendedRange)
            {
                // Steps are whole multiples of RangeFindStep. The last accepted step can pass
                // intendedRange: with a range of 5, it checks 2, 4 and 6 and may return 6.
                result += RangeFindStep;

                // Check if we can find a valid position on the NavMesh at this range
                if (!NavMesh2D.SamplePosition(start + direction * result, out NavMeshHit2D _, 1f, -1))
                {
                    // Falls back to the last step that passed. The search stops at the first gap
                    // even if walkable ground resumes further on.
                    result -= RangeFindStep;
                    break;
                }
            }

            // Returns 0 when intendedRange is 0 or less, or when the first step already fails.
            return result;
        }
    }
}
