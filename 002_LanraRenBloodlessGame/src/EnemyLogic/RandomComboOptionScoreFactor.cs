/*
 * Scores a combo option with a random value drawn anew on each evaluation.
 */
using System;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class RandomComboOptionScoreFactor : ComboOptionScoreFactorInstance {

        public RandomComboOptionScoreFactor(EnemyImpl user, ComboOptionScoreFactor asset) : base(user, asset) {}
        
        protected override float Evaluate() {
            // Draws from Unity's shared generator, giving 0 to 1 inclusive regardless of enemy
            // state.
            return UnityEngine.Random.value;
        }
    }

}
