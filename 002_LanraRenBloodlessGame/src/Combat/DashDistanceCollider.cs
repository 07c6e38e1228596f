/*
 * Keeps a two-point EdgeCollider2D stretched from a start point to this object's current position,
 * covering the path travelled since enable. The start is the position at OnEnable unless
 * firstPosOverride supplies a live one. The collider is enabled on the first Update after enable,
 * and its points are then rebuilt whenever the object moves more than the tolerance or an override
 * exists.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(EdgeCollider2D))]
    public class DashDistanceCollider : MonoBehaviour
    {
        public Transform firstPosOverride;
        
        private const float MOVE_TOLERANCE = 0.1f;
        Vector3 startingPos;
        Quaternion startingRot;
        Vector3? lastPos;
        
        /// <summary>
        /// True while lastPos is null, which is the first Update after enable; after that, true
        /// only once the object has moved more than 0.1 units.
        /// </summary>
        public bool Moved => !lastPos.HasValue || Vector3.Distance(lastPos.Value, transform.position) > MOVE_TOLERANCE;

        private EdgeCollider2D edgeCollider;
        
        private void Awake()
        {
            edgeCollider = GetComponent<EdgeCollider2D>();
        }

        private void OnEnable()
        {
            startingPos = transform.position;
            edgeCollider.enabled = false;
        }

        private void OnDisable()
        {
            lastPos = null;
            edgeCollider.points = new Vector2[0];
        }

        private void Update()
        {
            if (Moved || this.firstPosOverride != null)
            {
                edgeCollider.enabled = true;
                Vector3 firstLocalPos = transform.InverseTransformPoint(FirstPosition);
                
                // The points are local: the first is the start point converted into this
                // transform's space, and the second is this object at its local origin.
                edgeCollider.points = new Vector2[] {firstLocalPos, Vector2.zero};
                lastPos = transform.position;
            }
        }

        private Vector3 FirstPosition => firstPosOverride != null? firstPosOverride.position: startingPos;
    }
}
