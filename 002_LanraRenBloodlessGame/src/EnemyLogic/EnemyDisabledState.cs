/*
 * Parks an enemy outside combat. Begin leaves combat, plays idle unless the dialogue character is
 * already animating, and records whether it was animating. Player-control and target changes are
 * ignored, so the enemy reacts to neither while in this state.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyDisabledState : EnemyState
    {
        private bool wasAnimating;

        private bool isAnimating => Context.Body.dialogueCharacter.IsAnimating;

        public override bool IsCombatState => false;

        protected override void Begin()
        {
            Context.SetIsInCombat(false);
            if (!Context.Body.dialogueCharacter.IsAnimating)
            {
                PlayIdleAnimation();
            }

            wasAnimating = Context.Body.dialogueCharacter.IsAnimating;
        }

        public override void OnPlayerHasControlChanged(bool hasControl)
        {

        }

        public override void OnTargetUpdated()
        {
        }
    }
}
