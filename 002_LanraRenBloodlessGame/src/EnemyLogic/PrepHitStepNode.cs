/*
 * Attack graph step for the prep phase that builds its default components from inspector settings:
 * tell effects, animation, aim lock and dash, added in that order.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
[CanBeNull]
[System.Serializable]
public class AttackHitStepParameters {

    public float minDuration = 1f;
}

[System.Serializable]
public class PrepHitStepNode : ConcreteStepNodeBase {

    [Header("Lock")]
    public bool aimLockEnabled = true;
    [Range(0, 1)]
    public float aimLockTimeNormalized = 0.5f;

    [Header("Dash")]
    public bool dashEnabled = true;
    public bool dashReplaced = false;
    public DashDirectionMode dashDirectionMode;
    public DashParameters dash;

    [Header("Prep")]
    public bool prepVisualsEnabled = true;
    public bool isHeavy = false;
    public bool disableCritical = false;
    public AnimationStepComponent.Parameters animation;

    [Input(connectionType = ConnectionType.Multiple)]
    public AttackNodeConnections.AttackPropertyConnection propertyRef;


    // --------------------------

    protected override HitActionStepComponentBase[] BuildDefaultComponents() {
        // With disableCritical the tell component receives false; otherwise it receives null and
        // keeps its default.
        var components = new List<HitActionStepComponentBase>();

        // ----------- preps
        if (prepVisualsEnabled) components.Add(FirePrepEffectsStepComponent.Default(isHeavy, disableCritical ? false : null));
        components.Add(new AnimationStepComponent(animation));

        // ----------- movements
        components.Add(new AttackAimStepComponent(aimLockTimeNormalized, aimLockEnabled));
        // dashReplaced leaves the dash out entirely, while dashEnabled false still adds a
        // stand-still component.
        if (!dashReplaced) components.Add(dash.ToHitsStepComponent(dashEnabled, dashDirectionMode));

        return components.ToArray();
    }
}
}
