using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
    /// <summary>
    /// Scores 1 when the running attack has hit, 0 otherwise.
    /// </summary>
    public class HasHitComboOptionScoreFactor : ComboOptionScoreFactorInstance {
        
        public HasHitComboOptionScoreFactor(EnemyImpl user, ComboOptionScoreFactor asset) : base(user, asset) {}

        protected override float Evaluate() => user.Blackboard.Get<bool>("attack-has-hit") ? 1f : 0f;
    }

}
