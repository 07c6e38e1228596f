/*
 * Switches a bridge between walkable and passable-under, using the player's floor held in a
 * blackboard integer. On the bridge's floor its own colliders are on and those under it are off,
 * and on any other floor the reverse holds. The listener added in Start is removed in OnDestroy.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Common.Floors2D
{
    public class FloorBridge : MonoBehaviour
    {
        public IntegerVariable playerFloorVariable;
        
        public Collider2D[] bridgeColliders;        
        
        public Collider2D[] collidersUnderBridge;
        
        public int floor = 1;

        public bool findExtraColliders = true;
        
        private BlackboardManager blackboardManager;
        private TrackedVariable<bool> isWalkableVar;

        private Vector3 startPos;

        private void Start()
        {
            blackboardManager = BlackboardManager.Instance;
            blackboardManager.AddListener(playerFloorVariable, OnPlayerFloorChanged);

            startPos = transform.position;
            // Child colliders are found before the setup and the first toggle, so they are set with
            // the rest.
            if (findExtraColliders)
                collidersUnderBridge = collidersUnderBridge.SelectMany(c => c.gameObject.GetComponentsInChildren<Collider2D>()).ToArray();
            SetupColliders();
            // Built as true and then set to false, so the change runs OnWalkableChanged for the
            // off-bridge state before the player's actual floor is applied.
            isWalkableVar = new TrackedVariable<bool>(true, OnWalkableChanged);
            isWalkableVar.Value = false;

            OnPlayerFloorChanged(playerFloorVariable.Value);
        }

        private void OnDestroy()
        {
            if (blackboardManager != null)
                blackboardManager.RemoveListener(playerFloorVariable, OnPlayerFloorChanged);
        }

        private void SetupColliders()
        {
            foreach (var c in collidersUnderBridge)
                c.usedByComposite = false;
        }

        private void OnPlayerFloorChanged(object floorObj)
        {
            // A value that is not an int, or null, counts as floor 0. For example, bridge floor 1
            // with player floor 1 makes the bridge walkable.
            var playerFloor = (floorObj as int?).GetValueOrDefault();
            isWalkableVar.Value = floor == playerFloor;
        }

        private void OnWalkableChanged(bool prev, bool isWalkable)
        {
            foreach (var c in bridgeColliders)
                c.enabled = isWalkable;
            foreach (var c in collidersUnderBridge)
                c.enabled = !isWalkable;
        }
    }
}
