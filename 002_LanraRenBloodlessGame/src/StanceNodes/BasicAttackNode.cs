using System.Linq;
using LanraRen.BloodlessGame.EnemyLogic;
using XNode;

namespace LanraRen.BloodlessGame.StanceNodes
{
    /// <summary>
    /// Stance node for an attack the enemy plans on its own turn; the plan's score is the sum of
    /// the score factors.
    /// </summary>
    public class BasicAttackNode : Node
    {
        [Input(ShowBackingValue.Never)]
        public EnemyStanceNode.BasicAttackConnection stance;

        public EnemyAttackGraph attack;

        public PlanningScoreFactorDescription[] scoreFactors = new PlanningScoreFactorDescription[0];

        /// <summary>
        /// Each call builds new score factors, so every enemy keeps its own usage state.
        /// </summary>
        public AttackPlan GeneratePlan(EnemyImpl user)
        {
            return new AttackPlan(attack, scoreFactors.Select(f => f.Generate(user)).ToArray(), user);
        }
    }
}
