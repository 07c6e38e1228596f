using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class KnockbackResponseNode : ResponseAttackNode
    {
        /// <summary>
        /// When set, only a shove of the player fires the response, not any knockback.
        /// </summary>
        public bool triggerOnShoveOnly = true;

        public override EnemyResponse GenerateInstance(EnemyImpl user)
        {
            return new KnockbackResponseAction(this, user);
        }
    }
}
