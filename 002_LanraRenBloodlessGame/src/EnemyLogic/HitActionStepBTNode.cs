/*
 * Runs one attack step made of components. On start it registers a per-tick update with the root
 * clock, starts a timer, resolves target direction, distance and position, initializes the
 * components, computes the step's duration and then begins each component. Each tick, a set
 * "counter-hit" flag freezes the components once, and frozen components get no further updates.
 * Otherwise the components update and the finish check runs. Ending by the finish check counts as
 * success; an outside stop counts as failure, which cancels the components first. Either way the
 * update is unregistered and every component is finished.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System.Linq;
    using JammerTools.Common;
    using NPBehave;
    using UnityEngine;

    public class HitActionStepBTNode : Task
    {
        private readonly HitActionStepComponentBase[] components;
        private readonly AttackHitStepParameters basicParameters;

        /// <summary>
        /// A new timer is created on every start, so elapsed time counts from the current run.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Once set, this stays true until the next start, and the finish check no longer runs, so
        /// a frozen step ends only through an outside stop.
        /// </summary>
        private bool frozen;

        public HitActionStepBTNode(string name, EnemyImpl user, AttackHitStepParameters basicParameters,
            params HitActionStepComponentBase[] components)
            : base(BuildName(name))
        {
            this.basicParameters = basicParameters;
            User = user;
            this.components = components;
        }

        protected override void DoStart()
        {
            Initialize();
            foreach (var c in components)
            {
                c.Begin();
            }
        }

        /// <summary>
        /// The target position is the last valid target's position. Without one, it is a point one
        /// unit from the body in a random direction in the XY plane. The direction runs from the
        /// body to that point.
        /// </summary>
        public (Vector3 direction, Vector3 targetPos) CalculateInstantTargets(
            bool normalizeDirection = true)
        {
            var direction = Vector3.zero;
            var targetPos = Vector3.zero;

            direction = User.Body.rb.velocity;
            if (User.LastValidTarget != null)
                targetPos = User.LastValidTarget.transform.position;
            else
                targetPos = User.Body.transform.position + (Vector3) UnityEngine.Random.insideUnitCircle.normalized;

            direction = targetPos - User.Body.transform.position;
            if (normalizeDirection)
                direction = direction.normalized;
            return (direction, targetPos);
        }


        /// <summary>
        /// Cancelling happens before finishing, so components see `Cancel` and then `Finish` on
        /// failure.
        /// </summary>
        protected override void Stopped(bool success)
        {
            if (!success)
                OnCanceled();
            OnFinish();
            base.Stopped(success);
        }

        private void OnCanceled()
        {
            foreach (var comp in components)
                comp.Cancel();
        }

        /// <summary>
        /// An outside stop always counts as failure.
        /// </summary>
        protected override void DoStop()
        {
            Stopped(false);
        }

        private void Update()
        {
            // Checked before the updates, so the tick on which the flag appears already skips the
            // component updates.
            if (!frozen && Blackboard.Get<bool>("counter-hit"))
                Freeze();
            if (!frozen)
            {
                foreach (var comp in components)
                {
                    comp.Update();
                }

                CheckFinishTrigger();
            }
        }

        private void Freeze()
        {
            frozen = true;
            foreach (var comp in components)
            {
                comp.Freeze();
            }
        }

        private void Initialize()
        {
            frozen = false;
            // Must be paired with the removal in `OnFinish`; otherwise `Update` would keep running
            // after the step ends.
            RootNode.Clock.AddUpdateObserver(Update);
            timer = Timer.CreateAndStart(false);
            // Targets are resolved before components initialize, so the components can read them
            // from this node.
            InitializeTargets();
            foreach (var c in components)
            {
                c.Initialize(this);
            }

            CalculateDuration();
        }

        private void InitializeTargets()
        {
            // A zero vector or distance counts as unset and is recomputed, so a stored value that
            // really is zero gets replaced.
            TargetDirection = Blackboard.Get<Vector2>("attack-dir");
            if (TargetDirection == Vector2.zero)
                TargetDirection = DashUtils.CalculateAttackVector(User);

            TargetDistance = Blackboard.Get<float>("attack-dist");
            if (TargetDistance == 0)
                TargetDistance = DashUtils.CalculateAttackVector(User, false).magnitude;

            TargetPosition = Blackboard.Get<Vector3>("attack-pos");
            if (TargetPosition == Vector3.zero)
                TargetPosition = CalculateInstantTargets().targetPos;
        }

        public void ClearDirection()
        {
            // Only the blackboard entry is changed; this step's already resolved `TargetDirection`
            // keeps its value.
            Blackboard.Set("attack-dir", null);
        }

        private void CheckFinishTrigger()
        {
            // The step finishes once the duration has passed with no component locking it, or at
            // once when any component requests a stop. For example, with a duration of 1 s and a
            // locking component, the step runs past 1 s until the lock clears.
            if ((timer.ElapsedSeconds >= Duration && components.All(c => !c.LockingStep))
                || components.Any(c => c.RequireStop))
                Stopped(true);
        }

        private void OnFinish()
        {
            RootNode.Clock.RemoveUpdateObserver(Update);
            foreach (var c in components)
            {
                c.Finish();
            }
        }

        private void CalculateDuration()
        {
            // Without components, the duration is just the minimum.
            Duration = basicParameters.minDuration;
            if (components.Length == 0)
                return;

            // Worked example: with a minimum of 0.5, component estimates of 0.8 and null, and
            // overrides of null and 0.6, the duration becomes min(max(0.5, 0.8), 0.6) = 0.6. An
            // override can therefore cut the duration below the minimum.
            var highestCalcDuration = components.Max(c => c.CalculateDuration() ?? 0);
            var preferredDuration =
                components.Min(c => c.CalculateDurationOverride() ?? float.PositiveInfinity);
            Duration = Mathf.Min(
                Mathf.Max(basicParameters.minDuration, highestCalcDuration)
                , preferredDuration);
        }

        private float MinDuration => basicParameters.minDuration;

        public EnemyImpl User { get; private set; }

        public float Duration { get; private set; }

        public float ElapsedSeconds => timer.ElapsedSeconds;

        /// <summary>
        /// Goes negative when a locking component holds the step past its duration.
        /// </summary>
        public float EstimatedRemainingTime => Duration - timer.ElapsedSeconds;

        public Vector2 TargetDirection { get; private set; }

        public float TargetDistance { get; private set; }

        public Vector3 TargetPosition { get; private set; }

        private static string BuildName(string name)
        {
            return $"{nameof(HitActionStepBTNode)}: {name}";
        }
    }
}
