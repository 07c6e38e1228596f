/*
 * Extension methods that build NPBehave subtrees for enemy attacks. `SimpleHitBTNode` builds a
 * prep, callback, hit and recover sequence and passes it to `WrapWithStandardBehaviour`. That
 * wrapper first approaches the target to the attack range (optionally), then runs the attack with
 * `IsAnimationLocked` held true while it is active, and then runs `FinishAction` or a no-op.
 * `ShoveAttack` triggers a shove before running the shove graph's first hit without the approach
 * step. `WrapWithBlackboardCondition` gates a node on a blackboard bool.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using NPBehave;
    using LanraRen.Common.Movement;
    using UnityEngine;
    using Node = NPBehave.Node;

    public static class EnemyAttackBTNodes
    {
        public static Node GetInTargetRange(this EnemyImpl enemy, float range, float tolerance = .2f,
            float maxTime = 2f)
        {
            // Captured by both lambdas below; it is assigned in the observer's start callback, so
            // the range condition reads a target that is already set.
            Transform target = null;

            // The start callback points the seeker at the target in approach mode, and the stop
            // callback clears the target and leaves approach mode, so the seeker is released
            // however the subtree ends.
            var obs = new Observer(() =>
            {
                target = enemy.LastValidTarget.transform;
                enemy.Body.seeker.Target = target.ToFlockingTarget();
                enemy.Body.seeker.SetToApproachMode(range);
            }, t =>
            {
                enemy.Body.seeker.Target = null;
                enemy.Body.seeker.StopApproachMode();
            }, WithName(new Parallel(Parallel.Policy.ONE, Parallel.Policy.ALL,
                new Wait(maxTime),
                new WaitForCondition(() => IsInRange(enemy, target, range, tolerance), new Action(() => { }))),
                "Get In Range"));
            return obs;
        }

        private static bool IsInRange(EnemyImpl enemy, Transform target, float range, float tolerance = .2f)
        {
            // The check is two-sided. For example, with range 3 and tolerance 0.2, a distance of
            // 2.85 passes but 2.7 (too close) and 3.3 (too far) both fail.
            return Mathf.Abs(Vector3.Distance(enemy.Body.transform.position, target.position) - range) < tolerance;
        }

        public static Node ShoveAttack(this EnemyImpl me, bool finishAction = true)
        {
            // `TryShove` runs first, then the shove graph's first hit runs with no hit callback
            // and without approaching the target.
            return new Sequence(new Action(() => { me.TryShove(); }),
                me.SimpleHitBTNode(me.Configs.shoveAttackGraph.firsHit as LegacyHitNode, null, finishAction, false));
        }

        public static Node SimpleHitBTNode(this EnemyImpl me, LegacyHitNode attack, System.Action hitCallback = null,
            bool insertFinishAction = true, bool getInRange = true)
        {
            // The range and tolerance for the approach step come from the attack node itself.
            return WrapWithStandardBehaviour(
                SimpleHitNodeAttackSequence(me, attack, hitCallback),
                me, insertFinishAction, getInRange,
                attack.attackRange, attack.rangeTolerance);
        }

        public static Node WrapWithStandardBehaviour(this Node attackNode, EnemyImpl user, bool doFinishAction,
            bool getInRange, float range, float rangeTolerance)
        {
            // A no-op action stands in when `doFinishAction` is false, so the sequence keeps the
            // same three steps.
            Node finishNode = new Action(() => { });
            if (doFinishAction)
                finishNode = new FinishAction(user);

            // Order matters: approach, then the animation-locked attack, then finish. If the
            // attack fails, the sequence ends and the finish step is skipped.
            var _sequence = new Sequence(getInRange ? user.GetInTargetRange(range, rangeTolerance) : GenerateEmpty(),
                new Observer(() =>
                {
                    Debug.LogFormat(user.Body.gameObject, "Enabled Animation Lock for: {0}", user.Body.GetInstanceID());
                    user.IsAnimationLocked = true;
                }, t =>
                {
                    Debug.LogFormat(user.Body.gameObject, "Disabled Animation Lock: {0}", user.Body.GetInstanceID());
                    user.IsAnimationLocked = false;
                }, attackNode), finishNode);

            return new NameDecorator("Standard Attack", _sequence);
        }


        private static Node GenerateEmpty()
        {
            return new Action(() => { }).WithName("Empty");
        }

        public static Node WrapWithBlackboardCondition(this Node node, string conditionId,
            Stops stops = Stops.SELF, bool invert = false, bool alwaysSucceed = true)
        {
            // XOR with `invert` flips the blackboard bool when `invert` is true. The bool is read
            // from the node's blackboard each time the condition is evaluated.
            Node condition = new Condition(() => node.Blackboard.Get<bool>(conditionId) ^ invert, stops, node);

            // A `Succeeder` makes a false condition report success, so the parent continues
            // instead of failing.
            if (alwaysSucceed)
                condition = new Succeeder(condition);
            return condition;
        }


        private static Sequence SimpleHitNodeAttackSequence(EnemyImpl me, LegacyHitNode attack, System.Action hitCallback)
        {
            // The hit callback runs between prep and hit; a null callback is skipped.
            return new Sequence(new AttackPrepBTNode(me, attack),
                new Action(() => { hitCallback?.Invoke(); }),
                new AttackHitBTNode(me, attack),
                new AttackRecoverBTNode(me, attack));
        }

        public static Node WithName(this Node decoratee, string name)
        {
            return new NameDecorator(name, decoratee);
        }
    }
}
