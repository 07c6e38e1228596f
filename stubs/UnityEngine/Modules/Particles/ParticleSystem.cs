// Plain stand-in of the Unity engine API (particles): ParticleSystem plays and stops and keeps its module settings (modules are views that write through to the system); no particles are simulated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, SingleSidedEdge = 12, Rectangle = 18, Sprite = 20 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public sealed class ParticleSystem : Component
    {
        [System.Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private AnimationCurve m_CurveMin;
            [SerializeField] private AnimationCurve m_CurveMax;
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMax = constant; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { m_Mode = ParticleSystemCurveMode.TwoCurves; m_CurveMultiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
            public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }

            public float Evaluate(float time) { return Evaluate(time, 1f); }
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_CurveMultiplier : 0f;
                    default:
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f, b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Gradient m_GradientMin;
            [SerializeField] private Gradient m_GradientMax;
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;

            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }
            public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { m_Mode = ParticleSystemGradientMode.TwoGradients; m_GradientMin = min; m_GradientMax = max; }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Gradient gradient { get { return m_GradientMax; } set { m_GradientMax = value; } }
            public Gradient gradientMin { get { return m_GradientMin; } set { m_GradientMin = value; } }
            public Gradient gradientMax { get { return m_GradientMax; } set { m_GradientMax = value; } }

            public Color Evaluate(float time) { return Evaluate(time, 1f); }
            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Color: return m_ColorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient: return m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
                    default:
                        var a = m_GradientMin != null ? m_GradientMin.Evaluate(time) : Color.white; var b = m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
                        return Color.Lerp(a, b, lerpFactor);
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        [System.Serializable]
        public struct Burst
        {
            [SerializeField] private float m_Time;
            [SerializeField] private MinMaxCurve m_Count;
            [SerializeField] private int m_RepetitionCount;
            [SerializeField] private float m_RepetitionInterval;
            [SerializeField] private float m_Probability;

            public Burst(float time, short count) : this(time, (float)count) { }
            public Burst(float time, float count) : this() { m_Time = time; m_Count = count; m_RepetitionCount = 1; m_RepetitionInterval = 0.01f; m_Probability = 1f; }
            public Burst(float time, MinMaxCurve count) : this() { m_Time = time; m_Count = count; m_RepetitionCount = 1; m_RepetitionInterval = 0.01f; m_Probability = 1f; }
            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount)) { }

            public float time { get { return m_Time; } set { m_Time = value; } }
            public MinMaxCurve count { get { return m_Count; } set { m_Count = value; } }
            public short minCount { get { return (short)m_Count.constantMin; } set { m_Count.constantMin = value; } }
            public short maxCount { get { return (short)m_Count.constantMax; } set { m_Count.constantMax = value; } }
            public int cycleCount { get { return m_RepetitionCount; } set { m_RepetitionCount = value; } }
            public float repeatInterval { get { return m_RepetitionInterval; } set { m_RepetitionInterval = value; } }
            public float probability { get { return m_Probability; } set { m_Probability = value; } }
        }

        // Module settings live on the system, so that copies of a module write through as in Unity.
        [System.Serializable]
        internal sealed class MainData
        {
            public float duration = 5f; public bool loop = true; public bool prewarm; public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f; public MinMaxCurve startSpeed = 5f; public MinMaxCurve startSize = 1f;
            public MinMaxCurve startRotation = 0f; public MinMaxGradient startColor = Color.white; public MinMaxCurve gravityModifier = 0f;
            public ParticleSystemSimulationSpace simulationSpace; public float simulationSpeed = 1f; public bool useUnscaledTime;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local; public bool playOnAwake = true; public int maxParticles = 1000;
            public ParticleSystemStopAction stopAction; public float flipRotation;
        }

        [System.Serializable]
        internal sealed class EmissionData
        {
            public bool enabled = true; public MinMaxCurve rateOverTime = 10f; public MinMaxCurve rateOverDistance = 0f;
            public Burst[] bursts = new Burst[0];
        }

        [System.Serializable]
        internal sealed class ShapeData
        {
            public bool enabled = true; public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone; public float radius = 1f;
            public float radiusThickness = 1f; public float angle = 25f; public float arc = 360f; public Vector3 position; public Vector3 rotation;
            public Vector3 scale = Vector3.one; public Sprite sprite; public SpriteRenderer spriteRenderer;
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
        private float m_Time;
        private int m_ParticleCount;

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            private MainData d { get { return ps.m_Main; } }
            public float duration { get { return d.duration; } set { d.duration = value; } }
            public bool loop { get { return d.loop; } set { d.loop = value; } }
            public bool prewarm { get { return d.prewarm; } set { d.prewarm = value; } }
            public MinMaxCurve startDelay { get { return d.startDelay; } set { d.startDelay = value; } }
            public float startDelayMultiplier { get { return d.startDelay.constant; } set { var c = d.startDelay; c.constant = value; d.startDelay = c; } }
            public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return d.startLifetime.constant; } set { var c = d.startLifetime; c.constant = value; d.startLifetime = c; } }
            public MinMaxCurve startSpeed { get { return d.startSpeed; } set { d.startSpeed = value; } }
            public float startSpeedMultiplier { get { return d.startSpeed.constant; } set { var c = d.startSpeed; c.constant = value; d.startSpeed = c; } }
            public MinMaxCurve startSize { get { return d.startSize; } set { d.startSize = value; } }
            public float startSizeMultiplier { get { return d.startSize.constant; } set { var c = d.startSize; c.constant = value; d.startSize = c; } }
            public MinMaxCurve startRotation { get { return d.startRotation; } set { d.startRotation = value; } }
            public MinMaxGradient startColor { get { return d.startColor; } set { d.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return d.gravityModifier; } set { d.gravityModifier = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return d.simulationSpace; } set { d.simulationSpace = value; } }
            public float simulationSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }
            public bool useUnscaledTime { get { return d.useUnscaledTime; } set { d.useUnscaledTime = value; } }
            public ParticleSystemScalingMode scalingMode { get { return d.scalingMode; } set { d.scalingMode = value; } }
            public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
            public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
            public ParticleSystemStopAction stopAction { get { return d.stopAction; } set { d.stopAction = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            private EmissionData d { get { return ps.m_Emission; } }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public MinMaxCurve rateOverTime { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return d.rateOverTime.constant; } set { var c = d.rateOverTime; c.constant = value; d.rateOverTime = c; } }
            public MinMaxCurve rateOverDistance { get { return d.rateOverDistance; } set { d.rateOverDistance = value; } }
            public int burstCount { get { return d.bursts.Length; } set { var b = d.bursts; System.Array.Resize(ref b, value); d.bursts = b; } }
            public Burst GetBurst(int index) { return d.bursts[index]; }
            public void SetBurst(int index, Burst burst) { d.bursts[index] = burst; }
            public int GetBursts(Burst[] bursts) { int n = Mathf.Min(bursts.Length, d.bursts.Length); System.Array.Copy(d.bursts, bursts, n); return n; }
            public void SetBursts(Burst[] bursts) { d.bursts = (Burst[])bursts.Clone(); }
            public void SetBursts(Burst[] bursts, int size) { var b = new Burst[size]; System.Array.Copy(bursts, b, size); d.bursts = b; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            private ShapeData d { get { return ps.m_Shape; } }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public ParticleSystemShapeType shapeType { get { return d.shapeType; } set { d.shapeType = value; } }
            public float radius { get { return d.radius; } set { d.radius = value; } }
            public float radiusThickness { get { return d.radiusThickness; } set { d.radiusThickness = value; } }
            public float angle { get { return d.angle; } set { d.angle = value; } }
            public float arc { get { return d.arc; } set { d.arc = value; } }
            public Vector3 position { get { return d.position; } set { d.position = value; } }
            public Vector3 rotation { get { return d.rotation; } set { d.rotation = value; } }
            public Vector3 scale { get { return d.scale; } set { d.scale = value; } }
            public Sprite sprite { get { return d.sprite; } set { d.sprite = value; } }
            public SpriteRenderer spriteRenderer { get { return d.spriteRenderer; } set { d.spriteRenderer = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_ColorOverLifetime.enabled; } set { ps.m_ColorOverLifetime.enabled = value; } }
            public MinMaxGradient color { get { return ps.m_ColorOverLifetime.color; } set { ps.m_ColorOverLifetime.color = value; } }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public bool isEmitting { get { return m_Emitting && !m_Paused; } }
        public bool IsAlive(bool withChildren = true) { return m_Playing; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public int particleCount { get { return m_ParticleCount; } }
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        private IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Targets(withChildren)) { if (!p.m_Playing) p.m_Time = 0f; p.m_Playing = true; p.m_Paused = false; p.m_Emitting = true; } }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        // Stopped at once: the stand-in has no live particles to wait for.
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Targets(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Emitting = false; p.m_ParticleCount = 0; }
        }

        public void Pause(bool withChildren = true) { foreach (var p in Targets(withChildren)) if (p.m_Playing) p.m_Paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Targets(withChildren)) p.m_ParticleCount = 0; }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { foreach (var p in Targets(withChildren)) p.m_Time = restart ? t : p.m_Time + t; }
        public void Emit(int count) { m_ParticleCount = Mathf.Min(m_Main.maxParticles, m_ParticleCount + Mathf.Max(0, count)); }
        public void Emit(EmitParams emitParams, int count) { Emit(count); }
        public void TriggerSubEmitter(int subEmitterIndex) { }

        // Systems set to play on awake start playing when their object starts, as in Unity.
        private void Awake() { if (m_Main.playOnAwake) { m_Playing = true; m_Emitting = true; } }
    }
}
