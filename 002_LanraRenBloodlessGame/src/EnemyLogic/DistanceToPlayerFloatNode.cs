/*
 * A float getter giving the straight-line distance from the enemy body to its last valid target's
 * position.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using LanraRen.Common.Xnode;
    using UnityEngine;

    public class DistanceToPlayerFloatNode : FloatGetterNode<EnemyImpl>
    {
        protected override float Evaluate(EnemyImpl item) =>
            (item.LastValidTarget.transform.position - item.Body.transform.position).magnitude;
    }
}
