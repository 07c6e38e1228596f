/*
 * Wraps a behaviour-tree child so that, on each start, the "attack-has-hit", "attack-interrupt"
 * and "counter-hit" blackboard flags are reset to false, the asset's `_ActiveCount` rises by one
 * and every behaviour node's `OnStart` runs before the child starts. When the child reports back,
 * the count drops by one, every `OnEnd` runs, and the decorator passes the child's result upward
 * unchanged.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using NPBehave;

    public class ActionNodeDecorator : Decorator
    {
        private readonly EnemyImpl user;

        private ActionNodeBase asset;

        private ActionBehaviourNodeBase[] behaviourNodes;

        private bool firedStop = true;
        private Node result;

        public ActionNodeDecorator(ActionNodeBase asset, EnemyImpl user, ActionBehaviourNodeBase[] behaviourNodes,
            Node decoratee) : base("Action Behaviours Trigger", decoratee)
        {
            this.user = user;
            this.asset = asset;
            this.behaviourNodes = behaviourNodes;
        }

        protected override void DoStart()
        {
            firedStop = false;
            Blackboard.Set("attack-has-hit", false);
            Blackboard.Set("attack-interrupt", false);
            Blackboard.Set("counter-hit", false);
            asset._ActiveCount++;
            foreach (var behaviourNode in behaviourNodes)
                behaviourNode.OnStart(user);
            Decoratee.Start();
        }

        protected override void DoStop()
        {
            // Stopping only forwards to the child; the count decrement and `OnEnd` calls happen
            // when the child reports back through `DoChildStopped`.
            Decoratee.Stop();
        }

        protected override void DoChildStopped(Node child, bool result)
        {
            FireStopCallback(result);
            Stopped(result);
        }

        private void FireStopCallback(bool result)
        {
            firedStop = true;
            asset._ActiveCount--;
            foreach (var behaviourNode in behaviourNodes)
                behaviourNode.OnEnd(user, !result);
        }
    }
}
