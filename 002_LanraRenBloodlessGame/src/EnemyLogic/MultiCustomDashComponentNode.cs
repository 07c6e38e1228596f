/*
 * Graph node that builds a ByDistanceDashStepComponent from parallel arrays of distances and
 * complete dash parameters, plus start timing and a direction mode.
 */
using LanraRen.BloodlessGame.XNode;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Movement")]
    public class MultiCustomDashComponentNode : SingleStepComponentNode
    {
        [Range(0f, 1f)]
        public float normalizedStart;
        public float startOffset;
        public DashDirectionMode directionMode;
        public float[] distances;
        public DashParametersComplete[] parameters;
        /// <summary>
        /// This field is private with no SerializeField, so the inspector never sets it and true is
        /// always passed.
        /// </summary>
        private bool fireIdTrigger = true;

        protected override HitActionStepComponentBase BuildComponent()
        {
            var mode = directionMode;
            var dist = distances;
            DashParametersBase[] param = parameters;

            return new ByDistanceDashStepComponent(mode, dist, param, normalizedStart, startOffset, fireIdTrigger);
        }
    }
}
