using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class AttackMissedResponseNode : ResponseAttackNode
    {
        /// <summary>
        /// Seconds after the player's last miss during which the response can fire.
        /// </summary>
        public float missTimer = 0.3f;

        public override EnemyResponse GenerateInstance(EnemyImpl user)
        {
            return new AttackMissedResponseAction(this, user);
        }
    }
}
