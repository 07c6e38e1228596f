/*
 * A result node in the "actions" layer that carries an enemy action style and an id, and logs the
 * style's name when it is selected or deselected.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using LanraRen.Common.AI;
    using UnityEngine;

    public class ActionStyleResultNode : ResultNode
    {
        public EnemyActionStyle actionStyle;

        public string id;

        public override string layer => "actions";

        public override void OnDeselected() => Debug.Log($"Stopped Action Style {actionStyle?.name}");

        public override void OnSelected() => Debug.Log($"Started Action Style {actionStyle?.name}");
    }
}
