/*
 * Attack graph step that stands in for a preset chosen by id from a step library and delegates
 * building its behaviour tree nodes to that preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NPBehave;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;
using Object = UnityEngine.Object;

namespace LanraRen.BloodlessGame.EnemyLogic {
public class PresetActionStepNode : HitActionStepNodeBase, IIdSetSource {
    public EnemyAttackStepLibraryGraph library;

    [FromIdSet]
    public string id;

    [Input(connectionType = ConnectionType.Multiple)]
    public AttackNodeConnections.AttackPropertyConnection propertyRef;

    public override IEnumerable<NPBehave.Node> BuildStepTreeNodes(HitActionNodeBase parent, EnemyImpl user, IEnumerable<(int startIndex, IEnumerable<HitActionStepComponentBase> components)> extraBehaviours, int startIndex) {
        return library.GetAttackPreset(id).BuildStepTreeNodes(parent, user, extraBehaviours, startIndex);
    }

    /// <summary>
    /// Supplies the id choices, or an empty array when no library is set.
    /// </summary>
    public string[] GetIds() {
        if (library == null) return Array.Empty<string>();
        return library.GetAttackIds();
    }

    public EnemyAttackPreset GetAttackPreset() => library?.GetAttackPreset(id);

    private void _LengthCheck() {
        Debug.Log($"Length of preset is {library.GetAttackPreset(id).GetStepsPath().Count()}");
    }

    /// <summary>
    /// Counts steps by summing the preset's path recursively, and throws if that path contains this
    /// node, which would otherwise recurse without end.
    /// </summary>
    public override int _GetPathLengthDebug() {
        if (GetAttackPreset().GetStepsPath().Contains(this)) throw new Exception("Infinite Loop in Attack Preset");
        return GetAttackPreset().GetStepsPath().Sum(p => p._GetPathLengthDebug());
    }
}
}
