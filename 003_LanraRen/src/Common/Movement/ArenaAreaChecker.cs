/*
 * Records the arena of the first ArenaArea reported through OnTriggered. Later areas are ignored
 * once Arena is set.
 */
using LanraRen.Common.Interactables;
using LanraRen.Common.Movement.Markers;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    public class ArenaAreaChecker : ObjectCheck<ArenaArea>
    {
        public MovementArena Arena { get; private set; }
        public override void OnAwake()
        {
        }

        protected override void OnTriggered(ArenaArea obj)
        {
            if (Arena == null)
                Arena = obj.Arena;
        }
    }
}
