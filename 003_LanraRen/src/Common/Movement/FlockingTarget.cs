/*
 * Provides two IFlockingTarget forms: one that follows a Transform and one fixed at a point, with
 * extension methods to make them.
 */
using UnityEngine;

namespace LanraRen.Common.Movement
{
    public class TransformTarget : IFlockingTarget
    {
        private Transform transform;

        public TransformTarget(Transform transform)
        {
            this.transform = transform;
        }

        /// <summary>
        /// Read on each access, so the target follows the transform as it moves.
        /// </summary>
        public Vector3 position => transform.position;
    }

    public class PositionTarget : IFlockingTarget
    {
        private Vector3 _pos;

        public PositionTarget(Vector3 pos)
        {
            _pos = pos;
        }

        /// <summary>
        /// A snapshot: the struct was copied when constructed and never changes.
        /// </summary>
        public Vector3 position => _pos;
    }

    public static class FlockingTargetHelpers
    {
        public static PositionTarget ToFlockingTarget(this Vector3 me) => new PositionTarget(me);

        /// <summary>
        /// A null Transform, or a destroyed one since Unity's equality treats it as null, gives a
        /// null target.
        /// </summary>
        public static TransformTarget ToFlockingTarget(this Transform me) =>
            me == null ? null : new TransformTarget(me);
    }
}
