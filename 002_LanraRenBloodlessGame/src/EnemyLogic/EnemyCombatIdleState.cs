/*
 * Runs the enemy's idle combat loop. Each Update checks that the target is still valid, refreshes
 * the movement style from the stance and tries to pick the next action. A response action is tried
 * first when the target is within response range, and otherwise a planned action within plan
 * range. For stances that wait for a turn, a planned action goes through the action queue: the
 * enemy requests a turn and takes the action only when the queue says it is its turn. A found
 * action hands off to EnemyCombatActionState with the tree, the turn flag and the planned flag.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;

using LanraRen.Common.AI;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyCombatIdleState : EnemyState
    {
        private bool isPlanned;
        private EnemyStanceInstance stance;
        private NPBehave.Root action;
        private bool isInTurn;

        private FrameIntervalChecker checkInterval;

        protected override void Begin()
        {
            Context.SetIsInCombat(true);
            OnMoveStateChanged();

            checkInterval = new FrameIntervalChecker(3, 3);
            Context.CurrentStance?.UpdateResponseChecks();
            Context.Body.IdTriggerContext.FireTrigger("combat-idle");
            Context.Body.seeker.SetTarget(Context.Target?.transform);
        }

        public override void Update()
        {
            // A missing, dead or disabled target sends the enemy back to patrol before any
            // movement or action choice.
            if (Context.Target == null || !Context.Target.IsAlive || !Context.Target.IsEnabled)
            {
                ExitTo(new EnemyPatrolState());
                return;
            }
            else
            {
                RefreshMovement();
            }

            TryGetNextAction();
        }

        private void RefreshMovement()
        {
            Context.Body.seeker.SetMovementStyle(Context.CurrentStance.styleSelector.MovementStyle);
        }

        protected override void End()
        {
            // A pending turn request is kept when leaving with a planned action, so the queue
            // request stays open for that action; otherwise it is dropped.
            if (Context.ActionQueueActor.ActionRequested && !isPlanned)
            {
                Context.ActionQueueActor.StopActionRequest();
            }
        }

        public override void OnTargetUpdated()
        {
            if (Context.Target == null)
            {
                ExitTo(new EnemyPatrolState());
            }
        }

        private void TryGetNextAction()
        {
            // All picks are reset on each call so results from an earlier frame never carry into
            // this one.
            stance = Context.CurrentStance;
            action = null;
            isInTurn = false;
            isPlanned = false;

            if (IsInResponseRange)
            {
                TryGetResponseAction();
            }

            if (action == null)
            {
                TryGetPlannedAction();
            }

            // Runs even after an action is found, so a request made while the target was close is
            // withdrawn once the target moves out of plan range.
            if (Context.ActionQueueActor.ActionRequested && !IsInPlanRange)
            {
                Context.ActionQueueActor.StopActionRequest();
            }

            if (action != null)
            {
                ExitTo(new EnemyCombatActionState(action, isInTurn, isPlanned));
            }
        }

        private void TryGetResponseAction()
        {
            action = stance.GetResponseAction();

            if (action != null)
            {
                Context.Body.callbacks.responseTriggered.Invoke();
            }
        }

        private void TryGetPlannedAction()
        {
            // When the style selector reports a change, the actor switches to the queue named by
            // the new action style.
            if (stance.styleSelector.Refresh())
            {
                ActionQueue actionQueue = Context.combatManager.GetQueue(stance.styleSelector.ActionStyle.actionQueue);
                Context.ActionQueueActor.SetActionQueue(actionQueue);
            }

            if (IsInPlanRange && stance.CanAct)
            {
                if (stance.WaitsForTurn)
                {
                    // Requests a turn only once; later frames poll IsMyTurnToAttack until the
                    // queue grants it.
                    if (!Context.ActionQueueActor.ActionRequested)
                    {
                        Context.ActionQueueActor.RequestAction();
                    }

                    if (Context.ActionQueueActor.ActionRequested && Context.ActionQueueActor.IsMyTurnToAttack)
                    {
                        action = stance.GetPlannedAction();
                        if (action != null)
                        {
                            isInTurn = true;
                        }
                    }
                }
                else
                {
                    action = stance.GetPlannedAction();
                }
            }

            // Set only when a planned action is found; End reads it to decide whether to keep the
            // turn request.
            isPlanned = action != null;
        }

        /// <summary>
        /// Both ranges compare the 2D distance between target and body using a strict less-than, so
        /// a target exactly at the configured range is out of range.
        /// </summary>
        private bool IsInPlanRange => Context.Target != null &&
            Vector2.Distance(Context.Target.transform.position, Body.transform.position) < Context.Configs.minPlanAttackRange;
        private bool IsInResponseRange => Context.Target != null &&
            Vector2.Distance(Context.Target.transform.position, Body.transform.position) < Context.Configs.minResponseRange;
    }
}
