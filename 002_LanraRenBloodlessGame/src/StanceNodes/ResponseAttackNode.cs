using LanraRen.BloodlessGame.EnemyLogic;
using XNode;

namespace LanraRen.BloodlessGame.StanceNodes
{
    /// <summary>
    /// Stance node for an attack run in response to a condition. The timing gates are read by
    /// EnemyResponse, the condition by the response action each subclass generates; the node's
    /// height in the graph gives its priority.
    /// </summary>
    public abstract class ResponseAttackNode : Node
    {
        [Input(ShowBackingValue.Never)]
        public EnemyStanceNode.ResponseConnection stance;

        public EnemyAttackGraph attack;

        /// <summary>
        /// Seconds after a firing before the response may fire again, plus a random bonus of up to
        /// cooldownBonusRange.
        /// </summary>
        public float cooldown;
        public float cooldownBonusRange;

        /// <summary>
        /// Seconds the condition must hold before firing; 0 fires as soon as it holds.
        /// </summary>
        public float requiredTime;

        public bool waitForFirstAttack;
        public bool triggerOnChangeOnly;

        public abstract EnemyResponse GenerateInstance(EnemyImpl user);
    }
}
