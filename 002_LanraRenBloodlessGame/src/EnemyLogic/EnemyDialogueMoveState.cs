/*
 * Walks an enemy to a point during dialogue. Begin plays the given animation or the default walk,
 * faces along the path (or away from it when flip is set) and asks the seeker to move.
 * OnMoveFinished restores idle if no custom animation was given, unlocks facing, resets the state
 * and then passes the seeker's result to the callback.
 */
using System;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyDialogueMoveState : EnemyState
    {
        private Vector3 target;
        private Action<bool> callback;
        private float? speed;
        private bool flip;
        private string animation;

        public override bool IsCombatState => false;

        public EnemyDialogueMoveState(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            this.target = target;
            this.callback = callback;
            this.speed = speed;
            this.flip = flip;
            this.animation = animation;
        }

        protected override void Begin()
        {
            string walk = DefaultWalkAnimation;
            Body.animationPlayer.PlayLooped(animation ?? walk);
            var vec = target - Body.transform.position;
            Context.LockCustomDirection(flip ? -vec.normalized : vec.normalized);
            Body.seeker.DoDialogueMoveTo(target, speed, flip, OnMoveFinished);
        }

        private string DefaultWalkAnimation
        {
            get
            {
                string walk = Body.dialogueCharacter.walkAnimation;
                // A missing walk animation on the dialogue character falls back to the animation
                // named "walk".
                if (string.IsNullOrEmpty(walk))
                {
                    walk = "walk";
                }

                return walk;
            }
        }

        private void OnMoveFinished(bool obj)
        {
            if (animation == null)
            {
                PlayIdleAnimation();
            }

            Context.DisableDirectionLock();
            DoStateReset();
            // The callback runs last, after the state reset.
            callback(obj);
        }
    }
}
