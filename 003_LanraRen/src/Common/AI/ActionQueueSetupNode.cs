/*
 * Root node of an ActionQueueSetup: its three single-link outputs connect the context getter,
 * score and block nodes. Intervals are in seconds: cooldown of a slot after a cancel or a finished
 * action, and how long the whole queue stays blocked after an action starts. slotCount is how many
 * actors can act at once.
 */
using LanraRen.Common.Xnode;
using XNode;
using static LanraRen.Common.Xnode.GenericConnection;

namespace LanraRen.Common.AI
{
    public class ActionQueueSetupNode : Node
    {
        [Output(connectionType = ConnectionType.Override)]
        public ActionQueueSetup.ContextGetter contextGetter;
        
        [Output(connectionType = ConnectionType.Override)]
        public Number scoreFunction;
        
        [Output(connectionType = ConnectionType.Override)]
        public Boolean blockCondition;
        
        public float actionCancelInterval = 1.25f;
        public float actionPerformedInterval = 0.5f;

        public float actionStartedInterval = 0.5f;

        public int slotCount = 1;
    }
}
