using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
    /// <summary>
    /// Overrides no Evaluate, so its score comes only from the base class.
    /// </summary>
    public class HasHitComboOptionScoreFactor : ComboOptionScoreFactorInstance {
        
        public HasHitComboOptionScoreFactor(EnemyImpl user, ComboOptionScoreFactor asset) : base(user, asset) {}
    }

}
