// Plain stand-in of the Unity engine API (particles): ParticleSystem plays and stops and keeps its module settings (modules are views that write through to the system); no particles are simulated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1 }

    public sealed class ParticleSystem : Component
    {
        [System.Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMax = constant; m_CurveMultiplier = 1f; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Gradient m_GradientMax;
            [SerializeField] private Color m_ColorMax;

            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        [System.Serializable]
        public struct Burst
        {
            [SerializeField] private MinMaxCurve m_Count;
            public MinMaxCurve count { get { return m_Count; } set { m_Count = value; } }
        }

        // Module settings live on the system, so that copies of a module write through as in Unity.
        [System.Serializable]
        internal sealed class MainData
        {
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public bool playOnAwake = true;
        }

        [System.Serializable]
        internal sealed class EmissionData
        {
            public bool enabled = true;
            public Burst[] bursts = new Burst[0];
        }

        [System.Serializable]
        internal sealed class ShapeData
        {
            public Vector3 scale = Vector3.one;
        }

        [System.Serializable]
        internal sealed class ColorOverLifetimeData
        {
            public bool enabled; public MinMaxGradient color = Color.white;
        }

        [SerializeField] internal MainData m_Main = new MainData();
        [SerializeField] internal EmissionData m_Emission = new EmissionData();
        [SerializeField] internal ShapeData m_Shape = new ShapeData();
        [SerializeField] internal ColorOverLifetimeData m_ColorOverLifetime = new ColorOverLifetimeData();
        private bool m_Playing, m_Paused, m_Emitting;
        /// <summary>
        /// Set to zero when a stopped system starts playing and never advanced, since nothing is
        /// simulated; in Unity the time of a playing system grows each frame.
        /// </summary>
        private float m_Time;
        private int m_ParticleCount;

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            private MainData d { get { return ps.m_Main; } }
            public MinMaxCurve startDelay { get { return d.startDelay; } set { d.startDelay = value; } }
            public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            private EmissionData d { get { return ps.m_Emission; } }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public Burst GetBurst(int index) { return d.bursts[index]; }
            public void SetBurst(int index, Burst burst) { d.bursts[index] = burst; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            private ShapeData d { get { return ps.m_Shape; } }
            public Vector3 scale { get { return d.scale; } set { d.scale = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_ColorOverLifetime.enabled; } set { ps.m_ColorOverLifetime.enabled = value; } }
            public MinMaxGradient color { get { return ps.m_ColorOverLifetime.color; } set { ps.m_ColorOverLifetime.color = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        private IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Targets(withChildren)) { if (!p.m_Playing) p.m_Time = 0f; p.m_Playing = true; p.m_Paused = false; p.m_Emitting = true; } }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }

        // Stopped at once: the stand-in has no live particles to wait for.
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Targets(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Emitting = false; p.m_ParticleCount = 0; }
        }
        public void Clear(bool withChildren = true) { foreach (var p in Targets(withChildren)) p.m_ParticleCount = 0; }

        // Systems set to play on awake start playing when their object starts, as in Unity.
        private void Awake() { if (m_Main.playOnAwake) { m_Playing = true; m_Emitting = true; } }
    }
}
