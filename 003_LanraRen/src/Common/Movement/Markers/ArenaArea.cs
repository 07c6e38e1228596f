/*
 * Marks a 2D collider as one kind of area (avoid, desired or required) and on Awake registers it
 * with the MovementArena in its own object or a parent.
 */
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.Movement.Markers
{
    [RequireComponent(typeof(Collider2D))]
    public class ArenaArea : MonoBehaviour
    {
        public enum AreaType
        {
            AvoidArea,
            DesiredArea,
            RequiredArea,
        }

        public AreaType type;
        public Collider2D Collider { get; private set; }

        public MovementArena Arena { get; private set; }

        private void Awake()
        {
            Collider = GetComponent<Collider2D>();
            // GetComponentInParent also checks this object, and a missing arena leaves Arena null,
            // so RegisterArea would throw.
            Arena = GetComponentInParent<MovementArena>();
            Arena.RegisterArea(this);
        }
    }
}
