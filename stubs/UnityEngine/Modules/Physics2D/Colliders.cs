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
        [SerializeField] private PhysicsMaterial2D m_Material;
        [SerializeField] private bool m_UsedByEffector;
        [SerializeField] private bool m_UsedByComposite;
        [SerializeField] private float m_Density = 1f;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public bool usedByEffector { get { return m_UsedByEffector; } set { m_UsedByEffector = value; } }
        public bool usedByComposite { get { return m_UsedByComposite; } set { m_UsedByComposite = value; } }
        public float density { get { return m_Density; } set { m_Density = value; } }
        public float friction { get { return m_Material != null ? m_Material.friction : 0.4f; } }
        public float bounciness { get { return m_Material != null ? m_Material.bounciness : 0f; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public int shapeCount { get { return 1; } }

        // World-space shape: a circle (center, radius) or an axis-aligned box (center, half extents).
        internal abstract void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle);

        internal Vector2 WorldCenter() { return transform.TransformPoint(offset); }

        internal Vector2 AbsScale2D()
        {
            var s = transform.lossyScale;
            return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        public Bounds bounds
        {
            get
            {
                GetShape(out var c, out var h, out var r, out var circle);
                var ext = circle ? new Vector2(r, r) : h;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(ext.x * 2f, ext.y * 2f, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            GetShape(out var c, out var h, out var r, out var circle);
            if (circle) return (point - c).sqrMagnitude <= r * r;
            return Mathf.Abs(point.x - c.x) <= h.x && Mathf.Abs(point.y - c.y) <= h.y;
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

        public ColliderDistance2D Distance(Collider2D collider)
        {
            var result = new ColliderDistance2D { isValid = collider != null };
            if (collider == null) return result;
            GetShape(out var c, out _, out _, out _);
            collider.GetShape(out var oc, out _, out _, out _);
            var a = ClosestPoint(oc);
            var b = collider.ClosestPoint(a);
            result.pointA = a; result.pointB = b;
            float dist = (b - a).magnitude;
            if (Overlaps(collider)) dist = -dist;
            result.distance = dist;
            result.normal = (b - a).sqrMagnitude > 0f ? (b - a).normalized : (oc - c).normalized;
            return result;
        }

        public bool IsTouching(Collider2D collider)
        {
            return collider != null && isActiveAndEnabled && collider.isActiveAndEnabled && Overlaps(collider);
        }

        public bool IsTouching(ContactFilter2D contactFilter) { return false; }
        public bool IsTouchingLayers(int layerMask = -1) { return false; }
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results) { return 0; }
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public int GetContacts(ContactPoint2D[] contacts) { return 0; }
        public int GetContacts(List<ContactPoint2D> contacts) { contacts.Clear(); return 0; }
        public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity) { return 0; }
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true) { return 0; }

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
        [SerializeField] private bool m_AutoTiling;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }
        public bool autoTiling { get { return m_AutoTiling; } set { m_AutoTiling = value; } }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            center = WorldCenter();
            var s = AbsScale2D();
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

    public class CapsuleCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private CapsuleDirection2D m_Direction;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public CapsuleDirection2D direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            center = WorldCenter();
            var s = AbsScale2D();
            halfExtents = new Vector2(m_Size.x * s.x * 0.5f, m_Size.y * s.y * 0.5f);
            radius = 0f; isCircle = false;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[][] m_Paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        public Vector2[] points { get { return m_Paths.Length > 0 ? m_Paths[0] : new Vector2[0]; } set { if (m_Paths.Length == 0) m_Paths = new Vector2[1][]; m_Paths[0] = value; } }
        public int pathCount { get { return m_Paths.Length; } set { System.Array.Resize(ref m_Paths, value); for (int i = 0; i < value; i++) if (m_Paths[i] == null) m_Paths[i] = new Vector2[0]; } }
        public Vector2[] GetPath(int index) { return m_Paths[index]; }
        public void SetPath(int index, Vector2[] points) { m_Paths[index] = points; }
        public int GetTotalPointCount() { int n = 0; foreach (var p in m_Paths) n += p.Length; return n; }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            var allPoints = new List<Vector2>();
            foreach (var p in m_Paths) if (p != null) allPoints.AddRange(p);
            PointsBox(allPoints.ToArray(), 0f, out center, out halfExtents);
            radius = 0f; isCircle = false;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        [SerializeField] private float m_EdgeRadius;

        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }
        public int pointCount { get { return m_Points.Length; } }
        public int edgeCount { get { return System.Math.Max(0, m_Points.Length - 1); } }
        public int GetPoints(List<Vector2> points) { points.Clear(); points.AddRange(m_Points); return m_Points.Length; }
        public bool SetPoints(List<Vector2> points) { m_Points = points.ToArray(); return true; }
        public void Reset() { m_Points = new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) }; }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            PointsBox(m_Points, m_EdgeRadius, out center, out halfExtents);
            radius = 0f; isCircle = false;
        }
    }

    public class CompositeCollider2D : Collider2D
    {
        public enum GeometryType { Outlines = 0, Polygons = 1 }
        public enum GenerationType { Synchronous = 0, Manual = 1 }

        public GeometryType geometryType { get; set; }
        public GenerationType generationType { get; set; }
        public float edgeRadius { get; set; }
        public int pathCount { get { return 0; } }
        public void GenerateGeometry() { }

        internal override void GetShape(out Vector2 center, out Vector2 halfExtents, out float radius, out bool isCircle)
        {
            center = WorldCenter(); halfExtents = Vector2.zero; radius = 0f; isCircle = false;
        }
    }
}
