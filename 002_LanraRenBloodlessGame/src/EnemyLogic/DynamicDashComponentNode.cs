/*
 * Graph node that builds a DashStepComponent from dynamic dash parameters. The direction mode
 * defaults to FromLockIn, and the start offset passed is always 0.
 */
using LanraRen.BloodlessGame.XNode;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Movement")]
    public class DynamicDashComponentNode : SingleStepComponentNode
    {
        [Range(0f, 1f)]
        public float normalizedStart;
        public DashDirectionMode directionMode = DashDirectionMode.FromLockIn;
        public DashParametersDynamic parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new DashStepComponent(directionMode, parameters, normalizedStart, 0f);
        }
    }
}
