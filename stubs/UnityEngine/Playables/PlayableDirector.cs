// Plain stand-in of the Unity engine API (Playables): PlayableDirector whose time is moved by the frame loop; it plays, stops and raises its events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        // Directors that hold a graph; the frame loop moves the playing ones.
        static readonly List<PlayableDirector> withGraph = new List<PlayableDirector>();
        static PlayableDirector()
        {
            Engine.FrameStarted += Tick;
            Engine.Resetting += () => withGraph.Clear();
        }

        [SerializeField] PlayableAsset m_PlayableAsset;
        [SerializeField] DirectorWrapMode m_WrapMode = DirectorWrapMode.Hold;
        readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();
        PlayableGraph graph;
        double m_Time;
        PlayState m_State = PlayState.Paused;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get => m_PlayableAsset;
            set
            {
                if (m_PlayableAsset == value) return;
                DestroyGraph();
                m_PlayableAsset = value;
                m_State = PlayState.Paused;
                m_Time = 0;
            }
        }
        public DirectorWrapMode extrapolationMode { get => m_WrapMode; set => m_WrapMode = value; }
        public PlayState state => m_State;
        public double time { get => m_Time; set => m_Time = value; }
        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0;
        public PlayableGraph playableGraph => graph;

        // Without an asset nothing plays, as in Unity.
        public void Play()
        {
            if (m_PlayableAsset == null || m_State == PlayState.Playing) return;
            if (!graph.IsValid()) BuildGraph();
            m_State = PlayState.Playing;
            ForEachBehaviour((b, p) => b.OnBehaviourPlay(p, Frame()));
            played?.Invoke(this);
        }

        // Stops and rewinds; raises stopped only when there was something to stop.
        public void Stop()
        {
            bool had = graph.IsValid();
            if (m_State == PlayState.Playing) ForEachBehaviour((b, p) => b.OnBehaviourPause(p, Frame()));
            m_State = PlayState.Paused;
            DestroyGraph();
            m_Time = 0;
            if (had) stopped?.Invoke(this);
        }

        // Applies the current time: nothing to apply in this stand-in.
        public void Evaluate() { }
        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = references.TryGetValue(id, out var v);
            return v;
        }

        void BuildGraph()
        {
            graph = PlayableGraph.Create(name);
            graph.SetResolver(this);
            var root = m_PlayableAsset.CreatePlayable(graph, gameObject);
            if (!root.IsValid() || root.GetGraph().Data != graph.Data) Playable.Create(graph);
            withGraph.Add(this);
            ForEachBehaviour((b, p) => b.OnGraphStart(p));
        }

        void DestroyGraph()
        {
            withGraph.Remove(this);
            if (!graph.IsValid()) return;
            ForEachBehaviour((b, p) => b.OnGraphStop(p));
            graph.Destroy();
            graph = default;
        }

        void ForEachBehaviour(Action<IPlayableBehaviour, Playable> action)
        {
            if (!graph.IsValid()) return;
            foreach (var n in graph.Data.nodes.ToList())
                if (n.behaviour != null && !n.destroyed) action(n.behaviour, new Playable(n));
        }

        FrameData Frame() => new FrameData { frameId = (ulong)Time.frameCount, deltaTime = Time.deltaTime, weight = 1f, effectiveWeight = 1f, effectiveSpeed = (float)graph.GetRootPlayable(0).GetSpeed() };

        static void Tick()
        {
            foreach (var d in withGraph.ToList())
            {
                if (d == null) { d.DestroyGraph(); continue; }
                // Only the time moves here: no behaviour gets ProcessFrame, whereas in Unity a
                // playing director evaluates its graph each frame.
                if (d.m_State == PlayState.Playing && d.isActiveAndEnabled) d.Advance(Time.deltaTime);
            }
        }

        // Moves time by the root playable's speed; at the end it holds, loops or stops by the wrap mode.
        void Advance(float deltaTime)
        {
            m_Time += deltaTime * graph.GetRootPlayable(0).GetSpeed();
            double end = duration;
            if (m_Time < end) return;
            switch (m_WrapMode)
            {
                case DirectorWrapMode.Hold: m_Time = end; break;
                case DirectorWrapMode.Loop: m_Time = end > 0 ? m_Time % end : 0; break;
                default: Stop(); break;
            }
        }
    }
}
