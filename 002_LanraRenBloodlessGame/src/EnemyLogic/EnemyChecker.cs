/*
 * An ObjectCheck for Enemy whose awake and trigger hooks are empty, so it adds no behaviour of its
 * own.
 */
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyChecker : ObjectCheck<Enemy>
    {
        public override void OnAwake()
        {

        }

        protected override void OnTriggered(Enemy obj)
        {

        }
    }
}
