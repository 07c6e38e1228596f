// Plain stand-in of the Unity engine API (Physics 2D module): 2D colliders keep their shape; bounds, point and overlap tests are computed from the transform and the shape (boxes and circles; other shapes as their box).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        // Stand-in only: every collider made, for the trigger contact model (pruned when destroyed).
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        static Collider2D() { ModuleHooks.OnReset(() => all.Clear()); }

        protected Collider2D() { ModuleHooks.Ensure(); all.Add(this); }

        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        /// <summary>
        /// Only kept: the collider still takes part in overlap tests on its own, where in Unity a
        /// collider used by a composite counts only through the composite.
        /// </summary>
        [SerializeField] private bool m_UsedByComposite;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool usedByComposite { get { return m_UsedByComposite; } set { m_UsedByComposite = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // World-space shape: a circle (center, radius) or an axis-aligned box (center, half extents).
        internal abstract void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle);

        internal Vector2 WorldCenter() { return transform.TransformPoint(offset); }

        internal Vector2 AbsScale2D()
        {
            var s = transform.lossyScale;
            return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            GetShape(out var c, out var h, out var r, out var circle);
            if (circle)
            {
                var d = position - c;
                return d.sqrMagnitude <= r * r ? position : c + d.normalized * r;
            }
            return new Vector2(Mathf.Clamp(position.x, c.x - h.x, c.x + h.x), Mathf.Clamp(position.y, c.y - h.y, c.y + h.y));
        }

        // Shape overlap test: circle/circle, box/box, circle/box.
        internal bool Overlaps(Collider2D other)
        {
            GetShape(out var c1, out var h1, out var r1, out var circle1);
            other.GetShape(out var c2, out var h2, out var r2, out var circle2);
            if (circle1 && circle2) return (c1 - c2).sqrMagnitude <= (r1 + r2) * (r1 + r2);
            if (!circle1 && !circle2) return Mathf.Abs(c1.x - c2.x) <= h1.x + h2.x && Mathf.Abs(c1.y - c2.y) <= h1.y + h2.y;
            if (circle1) return CircleBox(c1, r1, c2, h2);
            return CircleBox(c2, r2, c1, h1);
        }

        private static bool CircleBox(Vector2 cc, float r, Vector2 bc, Vector2 h)
        {
            var p = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
            return (p - cc).sqrMagnitude <= r * r;
        }

        // Box of a list of local points (polygon, edge), in world space.
        internal void PointsBox(Vector2[] points, float pad, out Vector2 center, out Vector2 half)
        {
            if (points == null || points.Length == 0) { center = WorldCenter(); half = new Vector2(pad, pad); return; }
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var lp in points)
            {
                Vector2 p = transform.TransformPoint(lp + offset);
                min = Vector2.Min(min, p); max = Vector2.Max(max, p);
            }
            center = (min + max) * 0.5f;
            half = (max - min) * 0.5f + new Vector2(pad, pad);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private float m_EdgeRadius;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            center = WorldCenter();
            var s = AbsScale2D();
            // The box ignores the transform's rotation and stays axis-aligned, where Unity's box
            // turns with its object.
            halfExtents = new Vector2(m_Size.x * s.x * 0.5f + m_EdgeRadius, m_Size.y * s.y * 0.5f + m_EdgeRadius);
            radius = 0f; isCircle = false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            center = WorldCenter();
            var s = AbsScale2D();
            radius = m_Radius * Mathf.Max(s.x, s.y);
            halfExtents = new Vector2(radius, radius); isCircle = true;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        [SerializeField] private float m_EdgeRadius;

        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            // The edge overlaps as the box around its points, padded by the edge radius, where
            // Unity tests the line segments themselves.
            PointsBox(m_Points, m_EdgeRadius, out center, out halfExtents);
            radius = 0f; isCircle = false;
        }
    }
}
