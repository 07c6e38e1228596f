/*
 * Shows a curved-projectile aim indicator for the whole attack step, spawning it in Begin. Each
 * frame the indicator's target follows the live target until the aim-lock time has passed and the
 * blackboard reports "has-aimed". After that it stays on the stored "attack-pos". Its count,
 * range, curve and colour come from the first ThrowCurvedProjectileNode found by walking forward
 * from the owning step. The indicator is cleared on cancel or finish.
 */
using NPBehave;
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class ShowCurvedProjectilePrepStepComponent : HitActionStepComponentBase {
        private readonly ShowCurvedProjectilePrepStepNode node;
        private readonly PrepHitStepNode prepNode;

        private float prepTime;
        private CurvedProjectileIndicator instance;

        private bool gotAim;
        private Vector3 aimTarget;

        public ShowCurvedProjectilePrepStepComponent(ShowCurvedProjectilePrepStepNode node) {
            this.node = node;
            this.prepNode = node.GetPrepNode();
        }

        public override void Begin() {
            // No start offset is subtracted because this component is active from the step's
            // start. For example, a lock at 0.5 in a 3-second step gives 1.5 seconds. With aim
            // lock disabled the time is infinite, so tracking never stops.
            prepTime = prepNode.aimLockEnabled ? prepNode.aimLockTimeNormalized * step.Duration : float.PositiveInfinity;
            SpawnProjectileIndication();
        }

        private void SpawnProjectileIndication() {
            var prefab = step.User.Body.curvedProjectileIndicatorPrefab;
            instance = GameObject.Instantiate(prefab);

            var parameters = BuildIndicatorParameters();
            var pivotSnap = instance.GetComponent<SnapToEnemyPivot>();
            // The indicator snaps to this enemy's pivot.
            pivotSnap.enemy = step.User;

            instance.Run(parameters);
            // Sets an initial target right away, so the indicator is placed correctly before the
            // first Update.
            instance.SetTarget(step.CalculateInstantTargets().targetPos);

            step.Blackboard.Set("projectile-prep-instance", instance);
        }

        public override void Update() {
            if (step.ElapsedSeconds > prepTime && !gotAim &&
                step.Blackboard.Get<bool>("has-aimed")) {
                gotAim = true;
                aimTarget = step.Blackboard.Get<Vector3>("attack-pos");
            }

            // Before the lock, the target is recomputed every frame. After it, the stored point is
            // reused.
            var pos = gotAim ? aimTarget : step.CalculateInstantTargets().targetPos;
            instance.SetTarget(pos);
        }

        public override void Cancel() {
            instance.Clear();
        }

        public override void Finish() {
            instance.Clear();
        }

        private ThrowCurvedProjectileStepComponent.Parameters GetThrowParameters() {
            // Walks step by step through GetNext from the owning step and checks each one's
            // stepComponents output. The loop ends only when a ThrowCurvedProjectileNode is found.
            HitActionStepNodeBase next = node.GetOwner();
            ThrowCurvedProjectileNode throwNode = null;
            while (throwNode == null) {
                next = next.GetNext();
                throwNode = next.GetOutput<ThrowCurvedProjectileNode>("stepComponents");
            }

            return throwNode.parameters;
        }

        private CurvedProjectileIndicator.Parameters BuildIndicatorParameters() {
            ThrowCurvedProjectileStepComponent.Parameters parameters = GetThrowParameters();
            // A throw whose projectile can take a counter gets the Counterable colours. Any other
            // throw gets Avoid.
            CurvedProjectileIndicator.ColorPreset preset =
                parameters.takesCounter ?
                CurvedProjectileIndicator.ColorPreset.Counterable : CurvedProjectileIndicator.ColorPreset.Avoid;

            return new CurvedProjectileIndicator.Parameters() {
                howMany = parameters.howMany,
                range = parameters.range,
                curve = parameters,
                prepTime = prepTime,
                lineWidth = node.lineWidth,
                preset = preset
            };
        }

    }
}
