/*
 * Graph node that builds a FinishStepOnHit component, passing along its cancelPreps flag.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Flow")]
    public class FinishStepOnHitNode : SingleStepComponentNode
    {
        public bool cancelPreps;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new FinishStepOnHit(cancelPreps);
        }
    }
}
