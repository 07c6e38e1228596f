// Plain stand-in of the Unity engine API (Physics 2D module): Rigidbody2D keeps its state; each frame, before Update, simulated non-static bodies apply added forces and drag and move their transform by their velocity (no gravity, no collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();

        static Rigidbody2D() { ModuleHooks.OnReset(() => all.Clear()); }

        public Rigidbody2D() { ModuleHooks.Ensure(); all.Add(this); }

        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        [SerializeField] private RigidbodyInterpolation2D m_Interpolate;
        [SerializeField] private CollisionDetectionMode2D m_CollisionDetection;
        [SerializeField] private PhysicsMaterial2D m_Material;
        [SerializeField] private bool m_UseAutoMass;
        private Vector2 m_Velocity;
        private float m_AngularVelocity;
        private Vector2 m_Force;
        private float m_Torque;
        private Vector2 m_CenterOfMass;
        private bool m_Sleeping;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_AngularVelocity = 0f; } } }
        public bool isKinematic { get { return m_BodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(0.0001f, value); } }
        public bool useAutoMass { get { return m_UseAutoMass; } set { m_UseAutoMass = value; } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = Mathf.Max(0f, value); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Mathf.Max(0f, value); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public bool freezeRotation { get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation; } }
        public RigidbodyInterpolation2D interpolation { get { return m_Interpolate; } set { m_Interpolate = value; } }
        public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetection; } set { m_CollisionDetection = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public Vector2 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
        public Vector2 worldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }
        public float inertia { get; set; } = 1f;
        public int attachedColliderCount { get { return GetComponentsInChildren<Collider2D>().Length; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void MovePosition(Vector2 position) { this.position = position; }
        public void MoveRotation(float angle) { rotation = angle; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

        // Force: applied over the next step (velocity += force / mass * dt); Impulse: velocity += force / mass now.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += force / m_Mass; else m_Force += force;
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) { AddForce(transform.TransformDirection(relativeForce), mode); }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { AddForce(force, mode); }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_AngularVelocity += torque / inertia; else m_Torque += torque;
        }

        public Vector2 GetPoint(Vector2 point) { return transform.InverseTransformPoint(point); }
        public Vector2 GetRelativePoint(Vector2 relativePoint) { return transform.TransformPoint(relativePoint); }
        public Vector2 GetPointVelocity(Vector2 point) { return m_Velocity; }
        public bool IsSleeping() { return m_Sleeping; }
        public bool IsAwake() { return !m_Sleeping; }
        public void Sleep() { m_Sleeping = true; }
        public void WakeUp() { m_Sleeping = false; }
        public bool IsTouching(Collider2D collider) { foreach (var c in GetComponentsInChildren<Collider2D>()) if (c.IsTouching(collider)) return true; return false; }
        public bool OverlapPoint(Vector2 point) { foreach (var c in GetComponentsInChildren<Collider2D>()) if (c.OverlapPoint(point)) return true; return false; }
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public int GetContacts(ContactPoint2D[] contacts) { return 0; }
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity) { return 0; }

        // One physics step for this body.
        internal void Step(float dt)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static || dt <= 0f) { m_Force = Vector2.zero; m_Torque = 0f; return; }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                m_Velocity += m_Force / m_Mass * dt;
                m_AngularVelocity += m_Torque / inertia * dt;
                m_Velocity *= 1f / (1f + dt * m_LinearDrag);
                m_AngularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }
            m_Force = Vector2.zero; m_Torque = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0) m_AngularVelocity = 0f;
            if (m_Velocity != Vector2.zero) position = position + m_Velocity * dt;
            if (m_AngularVelocity != 0f) rotation = rotation + m_AngularVelocity * dt;
        }

        internal static void StepAll(float dt)
        {
            all.RemoveAll(b => b == null);
            foreach (var b in all.ToArray())
                if (b != null && b.gameObject != null && !b.gameObject.isAsset && b.gameObject.activeInHierarchy) b.Step(dt);
        }
    }
}
