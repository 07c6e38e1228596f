/*
 * Response whose condition is the enemy's shove condition, gated by the shared trigger and
 * cooldown rules of its base class.
 */
using NPBehave;
using DG.Tweening;
using LanraRen.BloodlessGame.StanceNodes;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class ShoveResponseAction : EnemyResponse<ShoveResponseNode>
    {
        public ShoveResponseAction(ShoveResponseNode responseActionDescription, EnemyImpl user) : base(responseActionDescription, user)
        {
        }

        public override bool Check()
        {
            return user.HasShoveCondition;
        }
    }
}
