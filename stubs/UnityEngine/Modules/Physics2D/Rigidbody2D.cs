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
        private Vector2 m_Velocity;
        private float m_AngularVelocity;
        private Vector2 m_Force;
        private float m_Torque;
        private Vector2 m_CenterOfMass;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_AngularVelocity = 0f; } } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector2 worldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }
        public float inertia { get; set; } = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            // Moves the transform at once; Unity applies a set position on the next physics step.
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        // Force: applied over the next step (velocity += force / mass * dt); Impulse: velocity += force / mass now.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += force / m_Mass; else m_Force += force;
        }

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

        /// <summary>
        /// Runs once per frame with that frame's delta, where Unity steps physics in fixed
        /// increments of Time.fixedDeltaTime.
        /// </summary>
        internal static void StepAll(float dt)
        {
            all.RemoveAll(b => b == null);
            foreach (var b in all.ToArray())
                if (b != null && b.gameObject != null && !b.gameObject.isAsset && b.gameObject.activeInHierarchy) b.Step(dt);
        }
    }
}
