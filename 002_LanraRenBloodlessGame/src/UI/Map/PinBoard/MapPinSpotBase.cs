/*
 * Base for map pin spots. In Awake each spot registers with the parent pin board under its Id,
 * records the parent MapNode, then calls OnAwake. A pin sits at the spot once the node is
 * discovered, and at the node otherwise.
 */
using LanraRen.BloodlessGame.UI.Map.Nodes;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI.Map.PinBoard
{
    public abstract class MapPinSpotBase : MonoBehaviour
    {
        public MapNode Node { get; private set; }
        public abstract string Id { get; }
        public virtual Vector3 PinPosition => Node.IsDiscovered ? transform.position : Node.transform.position;

        private void Awake()
        {
            GetComponentInParent<MapPinBoard>().RegisterPinSpot(this);
            Node = GetComponentInParent<MapNode>();
            OnAwake();
        }

        protected virtual void OnAwake() { }
    }
}
