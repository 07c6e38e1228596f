/*
 * Moves targets to a reference position while the quest condition holds, and back to the positions
 * they had at initialization when it does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraRen.Common.Quests
{
    public class AlterPositionByQuest : QuestToggleBase
    {
        public Target targetMode;

        public UnityEngine.GameObject[] targets;
        
        public UnityEngine.Transform targetPositionRef;
        
        Dictionary<UnityEngine.GameObject, UnityEngine.Vector3> basePositions;

        /// <summary>
        /// Runs before the first OnToggled, so positions are captured before anything moves;
        /// ToDictionary needs each target to appear once.
        /// </summary>
        protected override void BeforeInitialize()
            => basePositions = GetTargets().ToDictionary(t => t, t => t.transform.position);

        protected override void OnToggled(bool value)
        {
            foreach (UnityEngine.GameObject target in GetTargets()) 
                SetPlaced(target, value);
        }

        IEnumerable<UnityEngine.GameObject> GetTargets()
        {
            switch (targetMode)
            {
                case Target.Self:
                    return new[] {gameObject};
                case Target.Custom:
                    return targets;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void SetPlaced(UnityEngine.GameObject target, bool place)
        {
            // Reads targetPositionRef at each toggle, so moving the reference between toggles
            // changes where the targets go.
            target.transform.position = place ? targetPositionRef.position : basePositions[target];
        }
        
        public enum Target
        {
            Self,
            Custom
        }
    }
}
