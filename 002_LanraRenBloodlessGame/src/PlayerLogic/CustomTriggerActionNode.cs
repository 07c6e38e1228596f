/*
 * Concrete action whose trigger comes from the trigger node connected to its trigger output. With
 * no node connected, BuildTrigger returns null.
 */
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class CustomTriggerActionNode : ConcreteActionNodeBase
    {
        [Output]
        public PlayerActionSetGraph.Connections.Trigger trigger;

        protected override IActionTrigger BuildTrigger()
        {
            return this.GetOutput<ActionTriggerNodeBase>(nameof(trigger))?.BuildTrigger();
        }
    }
}
