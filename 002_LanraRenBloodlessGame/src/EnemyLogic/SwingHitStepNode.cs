/*
 * Swing step whose default components fire swing callbacks, play the animation, and dash or stand
 * still. An editor helper stores the dash curve's derivative in derivDebug for inspection.
 */
using NPBehave;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
[System.Serializable]
public class SwingHitStepNode : ConcreteStepNodeBase {

    [Header("Dash")]
    public bool dashEnabled = true;
    public DashDirectionMode dashDirectionMode = DashDirectionMode.FromLockIn;
    public DashParameters dash;
    public AnimationStepComponent.Parameters animation;

    public AnimationCurve derivDebug;

    protected override HitActionStepComponentBase[] BuildDefaultComponents() {
        return new HitActionStepComponentBase[] {
            new FireSwingCallbacksStepComponent(),
            new AnimationStepComponent(animation),
            dash.ToHitsStepComponent(dashEnabled, dashDirectionMode)
        };
    }

    public void GenerateDebugDerivative() {
        derivDebug = dash.Curve.Derivative(400, 0.2f);
    }

    public void BuildFromDerivative() {

    }

}
}
