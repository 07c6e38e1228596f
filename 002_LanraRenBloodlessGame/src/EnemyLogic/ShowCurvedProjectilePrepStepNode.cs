/*
 * Graph node for a curved projectile prep line of a set width. It builds a
 * ShowCurvedProjectilePrepStepComponent from itself.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class ShowCurvedProjectilePrepStepNode : SingleStepComponentNode
    {
        public float lineWidth = 0.25f;

        public PrepHitStepNode GetPrepNode()
        {
            // Requires the step input to be connected, and gives null when the first connected
            // node is not a PrepHitStepNode.
            return GetInputPort("step").GetConnection(0).node as PrepHitStepNode;
        }

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new ShowCurvedProjectilePrepStepComponent(this);
        }

        protected override void Init()
        {
            NodePort inputPort = GetInputPort("step");
            bool connected = inputPort.IsConnected;
            base.Init();
        }
    }
}
