/*
 * Graph node for an area-of-effect prep display. It builds a ShowAOEStepComponent from itself,
 * with a normalized start and display parameters.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class ShowAOEPrepNode : SingleStepComponentNode
    {
        [Range(0f, 1f)]
        public float normalizedStart;
        public ShowAOEStepComponent.Parameters parameters;

        public PrepHitStepNode GetPrepNode()
        {
            // Requires the step input to be connected. A connected node that is not a
            // PrepHitStepNode gives null through the as cast.
            return GetInputPort("step").GetConnection(0).node as PrepHitStepNode;
        }

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new ShowAOEStepComponent(this);
        }

        protected override void Init()
        {
            NodePort inputPort = GetInputPort("step");
            bool connected = inputPort.IsConnected;
        }

        private void OnValidate()
        {
        }
    }
}
