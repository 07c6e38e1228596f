/*
 * A result node in the "movement" layer that carries a movement style and an id; selecting or
 * deselecting it has no effect of its own.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using LanraRen.Common.AI;
    using LanraRen.Common.Movement;

    public class MovementStyleResultNode : ResultNode
    {
        public MovementStyle movementStyle;

        public string id;

        public override string layer => "movement";

        public override void OnDeselected() { }

        public override void OnSelected() { }
    }
}
