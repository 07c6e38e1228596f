/*
 * Runs one enemy attack as an NPBehave behaviour tree and reports how it ended to the turn queue
 * and the stance. Begin marks the stance as having attacked and raises the target flag. If a turn
 * granted the action, it tells the queue the action started, then starts the tree and shows it in
 * the debugger. Hits and counters reach the tree through blackboard keys. The action counts as
 * finished only when OnCombatActionFinished runs before the state ends, and End uses that flag to
 * report the action as over or canceled.
 */
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Animation;
using LanraRen.Common.Audio;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyCombatActionState : EnemyState
    {
        private Root root;
        private bool inTurn;
        private bool isPlanned;

        private bool finishedAction = false;

        /// <summary>
        /// While the counter-hit blackboard flag is set, which OnCounteredBy does, shoving and
        /// attack hitboxes are both turned off.
        /// </summary>
        public override bool ShoveDisabled => Context.Blackboard.Get<bool>("counter-hit");

        public override bool AttackHitboxesDisabled => Context.Blackboard.Get<bool>("counter-hit");

        public EnemyCombatActionState(Root root, bool inTurn, bool isPlanned)
        {
            this.root = root;
            this.inTurn = inTurn;
            this.isPlanned = isPlanned;
        }

        protected override void Begin()
        {
            Context.HasAttackedInStance = true;
            Context.Body.hasTargetVariable.Raise();
            if (inTurn)
            {
                Context.ActionQueueActor.OnActionStart();
            }

            root.Start();
            Context.BTdebugger.BehaviorTree = root;
        }

        public override void OnAttackHit(ICountererUnit target)
        {
            // Records the hit on the tree's own blackboard so tree nodes can branch on it; the
            // target itself is not used.
            root.Blackboard.Set("attack-has-hit", true);
        }

        public override CounterContext OnCounteredBy(ICountererUnit target, bool isCritical)
        {
            bool hasProtection = Context.Blackboard.Get<bool>("has-counter-protection");
            Context.Blackboard.Set("counter-hit", true);

            Vector3 direction = CalculateHitDirection(target);
            // With counter protection the counter is partial, and when it finishes the tree gets
            // attack-interrupt plus the counter direction as a 2D vector, so the action can react
            // instead of ending. Without protection the normal counter-hit completion runs.
            var context = hasProtection
                ? CounterContext.Partial()
                : CounterContext.Common(isCritical);

            context.direction = direction;
            context.OnCounterFinished += () =>
            {
                if (hasProtection)
                {
                    Context.Blackboard.Set("attack-interrupt", true);
                    Context.Blackboard.Set("counter-dir", (Vector2)context.direction);
                }
                else
                {
                    OnCounterHitComplete(isCritical, direction);
                }
            };

            return context;
        }

        protected override void End()
        {
            Context.Body.hasTargetVariable.Lower();
            if (inTurn)
            {
                if (finishedAction)
                {
                    Context.ActionQueueActor.OnActionOver();
                }
                else
                {
                    Context.ActionQueueActor.OnActionCanceled();
                }
            }

            Context.CurrentStance?.OnActionOver(isPlanned);
            // The tree is stopped here only if no stop was requested yet.
            if (!root.IsStopRequested)
            {
                root.Stop();
            }
            else
            {
                Debug.Break();
            }

            // Any exit that happens before OnCombatActionFinished is reported to the context as a
            // canceled attack.
            if (!finishedAction)
            {
                Context.OnAttackCanceled();
            }
        }

        public override void OnCombatActionFinished()
        {
            // Set before DoStateReset so End reports the action as over rather than canceled.
            finishedAction = true;
            DoStateReset();
        }
    }
}
