using NPBehave;
using LanraRen.Common.Xnode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [System.Serializable]
    public class ShoveActionNode : ActionNodeBase
    {
        protected override Node BuildIndividualNode(EnemyImpl user, bool isFirst, bool isLast)
        {
            // Only the last action in a chain passes finishAction as true.
            return EnemyAttackBTNodes.ShoveAttack(user, finishAction: isLast);
        }
    }
}
