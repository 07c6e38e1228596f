/*
 * Response node that builds a new ShoveResponseAction from this node and the given enemy on each
 * call.
 */
using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class ShoveResponseNode : ResponseAttackNode
    {
        public override EnemyResponse GenerateInstance(EnemyImpl user)
        {
            return new ShoveResponseAction(this, user);
        }
    }
}
