// Plain stand-in of the Unity engine API (Playables): graphs of playables with inputs, weights, speed and script behaviours; nothing is evaluated by itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Names an exposed reference; a string here.
    [Serializable]
    public struct PropertyName : IEquatable<PropertyName>
    {
        [SerializeField] string m_Name;
        public bool Equals(PropertyName other) => (m_Name ?? string.Empty) == (other.m_Name ?? string.Empty);
        public override bool Equals(object obj) => obj is PropertyName p && Equals(p);
        public override int GetHashCode() => (m_Name ?? string.Empty).GetHashCode();
        public override string ToString() => m_Name ?? string.Empty;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        [SerializeField] public PropertyName exposedName;
        [SerializeField] public Object defaultValue;

        // The resolver's value when it knows the name, otherwise the default value.
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                var v = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return v as T;
            }
            return defaultValue as T;
        }
    }

    public struct FrameData
    {
        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveWeight { get; internal set; }
        public float effectiveSpeed { get; internal set; }
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() => MemberwiseClone();
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => double.PositiveInfinity;
    }

    internal sealed class PlayableNode
    {
        public GraphData graph;
        public IPlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public int outputCount;
        public double speed = 1;
        public bool destroyed;

        // The behaviour hears OnPlayableDestroy while the playable is still valid.
        public void Destroy()
        {
            if (destroyed) return;
            behaviour?.OnPlayableDestroy(new Playable(this));
            destroyed = true;
            if (graph != null)
            {
                graph.nodes.Remove(this);
                foreach (var o in graph.nodes)
                    for (int i = 0; i < o.inputs.Count; i++)
                        if (o.inputs[i] == this) o.inputs[i] = null;
            }
            foreach (var i in inputs) if (i != null) i.outputCount--;
        }
    }

    internal sealed class GraphData
    {
        public string name;
        public IExposedPropertyTable resolver;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public bool destroyed;
    }

    public struct PlayableHandle : IEquatable<PlayableHandle>
    {
        internal PlayableNode node;
        internal PlayableHandle(PlayableNode n) { node = n; }
        public bool IsValid() => node != null && !node.destroyed;
        public Type GetPlayableType() => IsValid() ? (node.behaviour != null ? node.behaviour.GetType() : typeof(Playable)) : null;
        public bool Equals(PlayableHandle other) => node == other.node;
        public override bool Equals(object obj) => obj is PlayableHandle h && Equals(h);
        public override int GetHashCode() => node != null ? node.GetHashCode() : 0;
        public static bool operator ==(PlayableHandle a, PlayableHandle b) => a.node == b.node;
        public static bool operator !=(PlayableHandle a, PlayableHandle b) => a.node != b.node;
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        readonly PlayableHandle m_Handle;
        internal Playable(PlayableHandle handle) { m_Handle = handle; }
        internal Playable(PlayableNode node) { m_Handle = new PlayableHandle(node); }

        public static Playable Null => default;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.AddNode(null, inputCount));

        public PlayableHandle GetHandle() => m_Handle;
        public bool Equals(Playable other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_Handle.GetHashCode();
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableHandle m_Handle;
        internal ScriptPlayable(PlayableHandle handle)
        {
            if (handle.IsValid() && !(handle.node.behaviour is T))
                throw new InvalidCastException($"Incompatible handle: {typeof(T)} is not assignable from {handle.GetPlayableType()}");
            m_Handle = handle;
        }

        // Creates the playable with a new behaviour, which then gets OnPlayableCreate.
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var behaviour = new T();
            var p = new ScriptPlayable<T>(new PlayableHandle(graph.AddNode(behaviour, inputCount)));
            behaviour.OnPlayableCreate(p);
            return p;
        }

        public PlayableHandle GetHandle() => m_Handle;
        public T GetBehaviour() => m_Handle.IsValid() ? m_Handle.node.behaviour as T : null;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Handle);
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T>(playable.GetHandle());
        public bool Equals(ScriptPlayable<T> other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is ScriptPlayable<T> p && Equals(p);
        public override int GetHashCode() => m_Handle.GetHashCode();
    }

    public static class PlayableExtensions
    {
        static PlayableNode N<U>(U p) where U : struct, IPlayable { var h = p.GetHandle(); return h.IsValid() ? h.node : null; }

        public static bool IsValid<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().IsValid();
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable => new PlayableGraph(N(playable)?.graph);
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => N(playable)?.inputs.Count ?? 0;
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable
        {
            var n = N(playable);
            return n != null && inputPort >= 0 && inputPort < n.inputs.Count && n.inputs[inputPort] != null && !n.inputs[inputPort].destroyed ? new Playable(n.inputs[inputPort]) : Playable.Null;
        }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            var n = N(playable);
            return n != null && inputIndex >= 0 && inputIndex < n.weights.Count ? n.weights[inputIndex] : 0f;
        }
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable => N(playable)?.speed ?? 0;
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.speed = value; }
    }

    public struct PlayableGraph
    {
        readonly GraphData m_Data;
        internal PlayableGraph(GraphData data) { m_Data = data; }
        internal GraphData Data => m_Data;
        public static PlayableGraph Create(string name) => new PlayableGraph(new GraphData { name = name });

        public bool IsValid() => m_Data != null && !m_Data.destroyed;
        public IExposedPropertyTable GetResolver() => m_Data?.resolver;
        public void SetResolver(IExposedPropertyTable resolver) { if (m_Data != null) m_Data.resolver = resolver; }
        public Playable GetRootPlayable(int index)
        {
            var r = Roots().ElementAtOrDefault(index);
            return r != null ? new Playable(r) : Playable.Null;
        }
        IEnumerable<PlayableNode> Roots() => IsValid() ? m_Data.nodes.Where(n => n.outputCount == 0) : Enumerable.Empty<PlayableNode>();

        // Destroys every playable of the graph; their behaviours get OnPlayableDestroy.
        public void Destroy()
        {
            if (!IsValid()) return;
            foreach (var n in m_Data.nodes.ToList()) n.Destroy();
            m_Data.destroyed = true;
        }

        /// <summary>
        /// On an invalid graph this stub still gives a valid playable that belongs to no graph,
        /// unlike Unity, which will not create a playable on an invalid graph.
        /// </summary>
        internal PlayableNode AddNode(IPlayableBehaviour behaviour, int inputCount)
        {
            var n = new PlayableNode { graph = IsValid() ? m_Data : null, behaviour = behaviour };
            for (int i = 0; i < inputCount; i++) { n.inputs.Add(null); n.weights.Add(0f); }
            n.graph?.nodes.Add(n);
            return n;
        }

    }
}
