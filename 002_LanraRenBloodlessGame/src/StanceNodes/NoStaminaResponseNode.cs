/*
 * Response node that builds a new NoStaminaResponseAction for each call, from this node and the
 * given enemy.
 */
using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class NoStaminaResponseNode : ResponseAttackNode
    {
        public override EnemyResponse GenerateInstance(EnemyImpl user)
        {
            return new NoStaminaResponseAction(this, user);
        }
    }
}
