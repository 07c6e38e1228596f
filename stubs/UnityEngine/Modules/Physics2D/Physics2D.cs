// Plain stand-in of the Unity engine API (Physics 2D module): Physics2D queries find nothing; LayerMask with a stand-in layer table; query structs and enums.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public struct LayerMask
    {
        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        // Stand-in layer table: Unity's built-in layers (0, 1, 2, 4, 5) plus the names the project uses.
        private static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default"; layerNames[1] = "TransparentFX"; layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water"; layerNames[5] = "UI";
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? (layerNames[layer] ?? "") : ""; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (layerNames[i] != null && layerNames[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }

        // Stand-in only: names a user layer (as the project's tag manager would).
        public static void SetLayerName(int layer, string name) { if (layer >= 0 && layer < 32) layerNames[layer] = name; }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public bool useDepth;
        public bool useOutsideDepth;
        public bool useNormalAngle;
        public bool useOutsideNormalAngle;
        public LayerMask layerMask;
        public float minDepth, maxDepth, minNormalAngle, maxNormalAngle;

        public bool isFiltering { get { return !useTriggers || useLayerMask || useDepth || useNormalAngle; } }

        public ContactFilter2D NoFilter() { return new ContactFilter2D { useTriggers = true, layerMask = -1, minDepth = float.NegativeInfinity, maxDepth = float.PositiveInfinity }; }

        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        public void ClearLayerMask() { useLayerMask = false; }
        public void SetDepth(float minDepth, float maxDepth) { this.minDepth = minDepth; this.maxDepth = maxDepth; useDepth = true; }
        public bool IsFilteringTrigger(Collider2D collider) { return !useTriggers && collider != null && collider.isTrigger; }
        public bool IsFilteringLayerMask(GameObject obj) { return useLayerMask && obj != null && (layerMask.value & (1 << obj.layer)) == 0; }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float separation { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
        public bool enabled { get { return true; } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public bool enabled { get; set; } = true;
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint2D GetContact(int index) { return contacts[index]; }
        public int GetContacts(ContactPoint2D[] contacts) { int n = System.Math.Min(contacts.Length, this.contacts.Length); System.Array.Copy(this.contacts, contacts, n); return n; }
    }

    public struct ColliderDistance2D
    {
        public Vector2 pointA { get; set; }
        public Vector2 pointB { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public bool isOverlapped { get { return distance < 0f; } }
        public bool isValid { get; set; }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static Vector2 s_gravity = new Vector2(0f, -9.81f);
        private static bool s_queriesHitTriggers = true;
        private static readonly HashSet<long> ignoredLayerPairs = new HashSet<long>();

        static Physics2D() { ModuleHooks.OnReset(() => { ignoredLayerPairs.Clear(); s_gravity = new Vector2(0f, -9.81f); s_queriesHitTriggers = true; }); }

        // Kept and given back; the stand-in's bodies do not fall (see Rigidbody2D).
        public static Vector2 gravity { get { return s_gravity; } set { ModuleHooks.Ensure(); s_gravity = value; } }
        public static bool queriesHitTriggers { get { return s_queriesHitTriggers; } set { ModuleHooks.Ensure(); s_queriesHitTriggers = value; } }
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool callbacksOnDisable { get; set; } = true;
        public static bool autoSyncTransforms { get; set; }

        private static long PairKey(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ModuleHooks.Ensure();
            if (ignore) ignoredLayerPairs.Add(PairKey(layer1, layer2)); else ignoredLayerPairs.Remove(PairKey(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayerPairs.Contains(PairKey(layer1, layer2)); }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
        public static void SyncTransforms() { }
        public static bool Simulate(float step) { return true; }

        // Queries: the stand-in has no physics world, so they find nothing.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) { return 0; }
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity) { results.Clear(); return 0; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D[0]; }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return default(RaycastHit2D); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return default(RaycastHit2D); }
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return default(RaycastHit2D); }
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return default(RaycastHit2D); }

        public static Collider2D OverlapPoint(Vector2 point) { return null; }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return null; }
        public static int OverlapPoint(Vector2 point, ContactFilter2D contactFilter, Collider2D[] results) { return 0; }
        public static int OverlapPoint(Vector2 point, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static Collider2D OverlapCircle(Vector2 point, float radius) { return null; }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { return null; }
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results) { return 0; }
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) { return 0; }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle) { return null; }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) { return null; }
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, Collider2D[] results) { return 0; }
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return null; }
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results) { return 0; }

        public static bool IsTouching(Collider2D collider1, Collider2D collider2) { return collider1 != null && collider1.IsTouching(collider2); }
        public static ColliderDistance2D Distance(Collider2D colliderA, Collider2D colliderB) { return colliderA.Distance(colliderB); }
        public static Vector2 ClosestPoint(Vector2 position, Collider2D collider) { return collider.ClosestPoint(position); }
    }
}
