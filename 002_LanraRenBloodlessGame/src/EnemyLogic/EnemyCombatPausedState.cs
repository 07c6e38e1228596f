/*
 * Holds an enemy still during an encounter while the player has no control: it stops the move
 * animation, ignores movement state changes and resets once control returns. With no encounter it
 * falls back to patrol.
 */
using UnityEngine;
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyCombatPausedState : EnemyState
    {
        public override bool LockDirection => true;

        protected override void Begin()
        {
            if (Context.Encounter == null)
            {
                ExitTo(new EnemyPatrolState());
                return;
            }

            SetMoveAnimation(false, 0);
        }

        public override void OnPlayerHasControlChanged(bool hasControl)
        {
            if (hasControl)
            {
                DoStateReset();
            }
        }

        public override void OnMoveStateChanged()
        { }
    }
}
