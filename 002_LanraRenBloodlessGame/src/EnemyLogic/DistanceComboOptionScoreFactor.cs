/*
 * Scores a combo option with a fresh random value each time Evaluate runs.
 */
using System;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class DistanceComboOptionScoreFactor : ComboOptionScoreFactorInstance {
        
        public DistanceComboOptionScoreFactor(EnemyImpl user, ComboOptionScoreFactor asset) : base(user, asset) {}
        
        protected override float Evaluate() {
            // Unity's Random.value lies in 0 to 1 inclusive and reads neither the user nor the
            // asset.
            return UnityEngine.Random.value;
        }
    }

}
