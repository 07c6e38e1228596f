/*
 * Base for attack step nodes in an xNode graph, chained through the attack input and nextStep
 * output; BuildStepTreeNodes turns each step into NPBehave nodes.
 */
using System.Collections.Generic;
using NPBehave;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
public abstract class HitActionStepNodeBase : global::XNode.Node {

    [Input(connectionType = ConnectionType.Override)]
    public AttackNodeConnections.AttackStepConnection attack;
    [Output(connectionType = ConnectionType.Override)]
    public AttackNodeConnections.AttackStepConnection nextStep;

    public abstract IEnumerable<NPBehave.Node> BuildStepTreeNodes(HitActionNodeBase parent, EnemyImpl user, IEnumerable<(int startIndex, IEnumerable<HitActionStepComponentBase> components)> extraBehaviours, int startIndex);

    /// <summary>
    /// Follows the first nextStep connection; Override allows at most one.
    /// </summary>
    public HitActionStepNodeBase GetNext() {
        return GetOutputPort("nextStep").GetConnection(0).node as HitActionStepNodeBase;
    }

    public virtual int _GetPathLengthDebug() {
        return 1;
    }
}
}
