/*
 * Defines enemy reactions that a caller polls through CheckTrigger and, when that returns true,
 * turns into a behaviour tree with BuildAction. The generic base puts gates from its node's
 * settings in front of the subclass's Check: a wait for the first attack, a randomized cooldown
 * started by BuildAction, and either edge triggering or a continuous-hold timer. The two-parameter
 * variant also resolves the user's current target to a component before testing it.
 */
using System;
using FMODUnity;
using JammerTools.Common;
using NPBehave;
using LanraRen.BloodlessGame.StanceNodes;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public abstract class EnemyResponse
    {
        public abstract int Priority { get; }
        
        public abstract bool Check();
        public abstract bool CheckTrigger();
        public abstract Root BuildAction();
    }
    
    public abstract class EnemyResponse<TNode> : EnemyResponse where TNode : ResponseAttackNode
    {
        protected readonly TNode node;

        protected readonly EnemyImpl user;

        bool? lastValue;

        Timer triggerTimer, cooldownTimer;

        float timerBonus;

        /// <summary>
        /// Derived from the node's graph position: a node at y = 120 yields -120, and one at y =
        /// -40 yields 40.
        /// </summary>
        public override int Priority => -Mathf.RoundToInt(node.position.y);

        public EnemyResponse(TNode node, EnemyImpl user)
        {
            this.node = node;
            this.user = user;
            triggerTimer = Timer.CreateStopped();
            // Starting with infinite elapsed time lets the first check pass the cooldown before
            // any action has been built.
            cooldownTimer = Timer.CreateWithInfiniteElapsed();
        }

        public override Root BuildAction()
        {
            cooldownTimer.Restart();
            // Random.value lies in 0..1, so the next cooldown is node.cooldown plus up to
            // cooldownBonusRange seconds.
            timerBonus = node.cooldownBonusRange * UnityEngine.Random.value;
            OnTriggered();
            return node.attack.GenerateBehaviourTree(user);
        }

        protected virtual void OnTriggered()
        {
        }

        public override bool CheckTrigger()
        {
            if (!user.HasAttackedInStance && node.waitForFirstAttack)
                return false;

            if (cooldownTimer.ElapsedSeconds < node.cooldown + timerBonus)
                return false;
            
            bool doAction;
            if (node.triggerOnChangeOnly)
            {
                var val = Check();
                // lastValue starts null, so the first call never fires; only a change from false
                // to true does.
                doAction = lastValue == false && val;
                lastValue = val;
            }
            else if (node.requiredTime > 0)
            {
                var val = Check();

                if (!val)
                    triggerTimer.ClearAndStop();
                else
                {
                    // A stopped or cleared timer must report zero here, so a true value restarts
                    // timing whenever the timer was not already running.
                    if (lastValue == false || triggerTimer.ElapsedSeconds == 0)
                        triggerTimer.Restart();
                }

                lastValue = val;

                doAction = triggerTimer.ElapsedSeconds > node.requiredTime;

                // Restarting after firing means a held condition fires again only after another
                // full requiredTime.
                if (doAction)
                    triggerTimer.Restart();
            }
            else
            {
                doAction = Check();
            }

            return doAction;
        }
    }

    public abstract class EnemyResponse<TTarget, TNode> : EnemyResponse<TNode> where TTarget : MonoBehaviour where TNode : ResponseAttackNode
    {
        TTarget target;

        protected EnemyResponse(TNode description, EnemyImpl user) : base(description, user)
        {
        }

        protected abstract bool Check(TTarget target);

        public sealed override bool Check()
        {
            UpdateTarget();
            if (target == null)
                return false;
            return Check(target);
        }

        private void UpdateTarget()
        {
            var current = user.Target?.transform;
            // Re-fetches the component only when the user's target transform differs from the
            // cached one, so an unchanged target skips another Get call.
            if (current != target?.transform)
                target = user.Target?.Get<TTarget>();
        }
    }
}
