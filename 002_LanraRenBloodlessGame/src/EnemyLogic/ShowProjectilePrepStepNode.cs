/*
 * Graph node for a projectile prep indicator with a line width, a normalized start and optional
 * custom indicator parameters. It builds a ShowProjectilePrepStepComponent from itself.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class ShowProjectilePrepStepNode : SingleStepComponentNode
    {
        public float lineWidth = 0.25f;
        [Range(0f, 1f)]
        public float normalizedStart;

        public bool useCustomParameters;
        public ShowProjectilePrepStepComponent.IndicatorParameters parameters;

        public PrepHitStepNode prepNodeOverride;

        public HitActionStepNodeBase hitNodeOverride;


        public PrepHitStepNode GetPrepNode()
        {
            // An assigned prepNodeOverride takes precedence over the step input. Without it the
            // first connected node is used, and a node that is not a PrepHitStepNode gives null.
            if(prepNodeOverride != null)
            {
                return prepNodeOverride;
            }
            else
            { 
                return GetInputPort("step").GetConnection(0).node as PrepHitStepNode;
            }
        }

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new ShowProjectilePrepStepComponent(this);
        }

        private void OnValidate()
        {
            // Unity calls OnValidate when the asset loads or a value is edited in the inspector,
            // so base.Init runs again at those times.
            NodePort inputPort = GetInputPort("step");
            bool connected = inputPort.IsConnected;

            base.Init();
        }
    }
}
