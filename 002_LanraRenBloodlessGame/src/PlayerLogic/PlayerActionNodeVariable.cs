/*
 * Blackboard variable that stores a player action node, with a status check that passes when the
 * stored node is the check's target.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [CreateAssetMenu(menuName = "Bloodless/Combat/Variables/Player Action Node")]
    public class PlayerActionNodeVariable : BlackboardVariable<PlayerActionNodeBase>
    {
        public new PlayerActionNodeBase Value
        {
            get => base.TypedValue;
            set => base.TypedValue = value;
        }

        public override System.Type CheckType => typeof(Check);
        public override StatusCheckBase GenerateCheck() => new Check();

        public class Check : StatusCheckBase<PlayerActionNodeBase>
        {
            public PlayerActionNodeBase target;

            protected override bool Perform(PlayerActionNodeBase value)
            {
                // Uses Unity object equality, so a fresh Check with no target matches only an
                // empty or destroyed value.
                return value == target;
            }
        }
    }
}
