/*
 * A float getter returning one of three ranks: this enemy's current stance priority rank, or the
 * highest or lowest rank among active enemies as reported by the `CombatManager` singleton.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System;
    using LanraRen.Common.Xnode;
    using UnityEngine;

    public class EnemyRankNode : FloatGetterNode<EnemyImpl>
    {
        public enum Value
        {
            MyRank,

            MaxActiveRank,

            MinActiveRank
        }

        public Value value;

        /// <summary>
        /// Any value outside the three enum members throws.
        /// </summary>
        protected override float Evaluate(EnemyImpl item) =>
            value switch
            {
                Value.MyRank => item.CurrentStance.PriorityRank,
                Value.MaxActiveRank => CombatManager.Instance.MaxActiveEnemyRank,
                Value.MinActiveRank => CombatManager.Instance.MinActiveEnemyRank,
                _ => throw new IndexOutOfRangeException()
            };
    }
}
