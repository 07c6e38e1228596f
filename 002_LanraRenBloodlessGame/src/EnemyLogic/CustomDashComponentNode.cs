/*
 * Graph node that passes its direction mode, complete dash parameters, normalized start and start
 * offset straight into a new DashStepComponent.
 */
using LanraRen.BloodlessGame.XNode;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Movement")]
    public class CustomDashComponentNode : SingleStepComponentNode
    {
        [Range(0f, 1f)]
        public float normalizedStart;

        public float startOffset;

        public DashDirectionMode directionMode;

        public DashParametersComplete parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new DashStepComponent(directionMode, parameters, normalizedStart, startOffset);
        }
    }
}
