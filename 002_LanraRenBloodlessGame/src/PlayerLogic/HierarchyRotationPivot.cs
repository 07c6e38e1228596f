/*
 * Spreads a requested rotation along a chain of pivots. The root takes rotationTarget and clamps
 * it to its limits, and each child takes whatever angle its parent could not absorb. Refresh runs
 * every LateUpdate, and each child refreshes its parent first, so parents are always evaluated
 * before the child reads remainingRotation.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class HierarchyRotationPivot : MonoBehaviour
    {
        public HierarchyRotationPivot parent;        

        public Vector3 axis = Vector3.forward;
        public float upperLimit = 90;
        public float lowerLimit = -45;
        public HierarchyRotationPivot mimicLimits;
        private bool useManualLimits => mimicLimits == null;
        public float? rotationTarget { get; set; }

        public float remainingRotation { get; private set; }
        

        void LateUpdate()
        {
            Refresh();
        }

        public void Refresh()
        {
            float requestedRotation = CalculateRotation();

            // Limits come from mimicLimits when it is set, otherwise from this pivot's own fields.
            // Example: a request of 120 with limits -45 to 90 rotates this pivot by 90 and leaves
            // 30 for the child.
            var limitedRotation = Mathf.Clamp(requestedRotation, mimicLimits?.lowerLimit ?? lowerLimit,
                mimicLimits?.upperLimit ?? upperLimit);
            transform.localRotation = Quaternion.AngleAxis(limitedRotation, axis);
            remainingRotation =(requestedRotation - limitedRotation);
        }

        float CalculateRotation()
        {
            if (parent != null)
            {
                parent.Refresh();
                return parent.remainingRotation;
            }
            
            return rotationTarget ?? 0;
        }
    }
}
