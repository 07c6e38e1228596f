/*
 * Step component nodes for the chain ball. Each node passes its serialized parameters into a new
 * step component of its kind every time BuildComponent runs, so each built tree gets its own
 * component instances. Most nodes map one to one onto a component type, while
 * TrackBallForCancelNode is a preset of the pull component.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Chain Ball")]
    public class DashToBallComponentNode : SingleStepComponentNode
    {
        public DashToBallStepComponent.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new DashToBallStepComponent(parameters);
        }
    }

    [NodeSubcategory("Chain Ball")]
    public class PullBallComponentNode : SingleStepComponentNode
    {
        public PullBallStepComponent.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new PullBallStepComponent(parameters);
        }
    }

    [NodeSubcategory("Chain Ball")]
    public class SpinBallComponentNode : SingleStepComponentNode
    {
        public SpinBallStepComponent.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new SpinBallStepComponent(parameters);
        }
    }

    [NodeSubcategory("Chain Ball")]
    public class ThrowBallComponentNode : SingleStepComponentNode
    {
        public ThrowBallStepComponent.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new ThrowBallStepComponent(parameters);
        }
    }

    [NodeSubcategory("Chain Ball")]
    public class TrackBallForCancelNode : SingleStepComponentNode
    {
        public bool cancelOnHit;

        protected override HitActionStepComponentBase BuildComponent()
        {
            // Reuses the pull component in cancelPullsOnlyMode. Only cancelOnHit comes from this
            // node; every other parameter keeps the default value of a new Parameters object.
            return new PullBallStepComponent(new PullBallStepComponent.Parameters()
            {
                cancelPullsOnlyMode = true,
                cancelOnHit = cancelOnHit
            });
        }
    }

    [NodeSubcategory("Chain Ball")]
    public class UpdateBallHitbox : SingleStepComponentNode
    {
        public ChangeBallHitboxParameters.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            // The hitbox change is applied through a ChangeBallHitboxParameters component built
            // from these parameters.
            return new ChangeBallHitboxParameters(parameters);
        }
    }

    [NodeSubcategory("Chain Ball")]
    public class WaitForBallReturnNode : SingleStepComponentNode
    {
        protected override HitActionStepComponentBase BuildComponent()
        {
            // This node takes no settings.
            return new WaitForBallReturnStepComponent();
        }
    }
}
