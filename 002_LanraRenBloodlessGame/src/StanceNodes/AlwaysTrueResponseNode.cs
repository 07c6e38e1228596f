/*
 * Response node whose every GenerateInstance call builds a new AlwaysTrueResponseAction from this
 * node and the given enemy.
 */
using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class AlwaysTrueResponseNode : ResponseAttackNode
    {
        public override EnemyResponse GenerateInstance(EnemyImpl user)
        {
            return new AlwaysTrueResponseAction(this, user);
        }
    }
}
