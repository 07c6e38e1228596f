/*
 * Describes wind in an area: a flow vector, or a marker that cancels wind.
 */
using UnityEngine;

namespace LanraRen.Common.Movement
{
    public class WindArea : MonoBehaviour
    {
        public enum Mode
        {
            WindArea,
            WindCancel,
        }

        public Mode mode;
        /// <summary>
        /// Scales direction as given, so a non-unit direction changes the force too. Example: the
        /// left direction with strength 2 gives (-2, 0).
        /// </summary>
        public Vector2 flowVec => direction * strength;

        public Vector2 direction = Vector2.left;
        public float strength = 1f;

        private void Start()
        {
        }
    }
}
