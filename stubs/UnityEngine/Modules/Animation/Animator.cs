// Plain stand-in of the Unity engine API (animation): Animator keeps its parameters, fired triggers and the current state per layer (set by Play, its normalized time advanced each frame from the clip length); no curves are sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_Name;
        internal float m_NormalizedTime, m_Speed;
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float speed { get { return m_Speed; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_FullPath; }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        public AnimationClip clip { get { return m_Clip; } }
    }

    public class Animator : Behaviour
    {
        internal static readonly List<Animator> all = new List<Animator>();
        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        private static uint[] crcTable;

        static Animator() { ModuleHooks.OnReset(() => all.Clear()); }

        public Animator() { ModuleHooks.Ensure(); all.Add(this); }

        private sealed class LayerState
        {
            public string name;
            public int hash;
            public float normalizedTime;
            public AnimationClip clip;
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode;

        /// <summary>
        /// Values are stored under any hash, declared by the controller or not, and an unset one
        /// reads as 0 or false; Unity ignores parameters its controller lacks and logs a warning.
        /// </summary>
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private readonly Dictionary<string, AnimationClip> standInClips = new Dictionary<string, AnimationClip>();

        // Stand-in only: the names of the triggers set (SetTrigger), in order.
        public readonly List<string> firedTriggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        // CRC-32 of the string: stable, the same for the same string.
        public static int StringToHash(string name)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (char ch in name ?? "") crc = crcTable[(crc ^ (byte)ch) & 0xFF] ^ (crc >> 8);
            int hash = unchecked((int)(crc ^ 0xFFFFFFFFu));
            lock (hashNames) hashNames[hash] = name ?? "";
            return hash;
        }

        private static string NameOf(int hash) { lock (hashNames) return hashNames.TryGetValue(hash, out var n) ? n : null; }

        // ----- parameters -----
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        // A trigger reads as true from the time it is set until it is reset.
        public bool GetBool(int id) { return bools.TryGetValue(id, out var v) && v; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            bools[id] = true;
            triggers.Add(id);
            firedTriggers.Add(NameOf(id) ?? id.ToString());
        }

        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { bools[id] = false; triggers.Add(id); }

        // ----- states -----
        private AnimationClip ClipFor(string stateName)
        {
            if (stateName == null) return null;
            if (m_Controller is AnimatorOverrideController aoc && aoc[stateName] != null) return aoc[stateName];
            if (m_Controller != null)
                foreach (var c in m_Controller.animationClips)
                    if (c != null && c.name == stateName) return c;
            // A state name that matches no clip gets a made-up one-second clip, so Play always
            // enters a state; Unity plays the controller's states, not clips looked up by name,
            // and warns when the state is missing.
            if (!standInClips.TryGetValue(stateName, out var clip))
            {
                clip = new AnimationClip { name = stateName, length = 1f };
                standInClips[stateName] = clip;
            }
            return clip;
        }

        private void Enter(int hash, string name, int layer, float normalizedTime)
        {
            // Layer -1 becomes layer 0 here; in Unity it plays the first state with that name on
            // any layer.
            if (layer < 0) layer = 0;
            layers.TryGetValue(layer, out var current);
            if (current != null && current.hash == hash && float.IsNegativeInfinity(normalizedTime)) return;
            layers[layer] = new LayerState { name = name, hash = hash, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, clip = ClipFor(name) };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(StringToHash(stateName), stateName, layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo { m_Speed = 1f };
            if (layers.TryGetValue(layerIndex, out var s))
            {
                info.m_Name = s.hash;
                // The full path always uses the base layer's name, even for other layers, where
                // Unity's uses the name of the layer the state is on.
                info.m_FullPath = s.name != null ? StringToHash("Base Layer." + s.name) : s.hash;
                info.m_NormalizedTime = s.normalizedTime;
            }
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (layers.TryGetValue(layerIndex, out var s) && s.clip != null) return new[] { new AnimatorClipInfo { m_Clip = s.clip } };
            return new AnimatorClipInfo[0];
        }

        // Advances the current states' normalized time by deltaTime * speed / clip length.
        public void Update(float deltaTime)
        {
            foreach (var s in layers.Values)
            {
                float length = s.clip != null && s.clip.length > 0f ? s.clip.length : 1f;
                s.normalizedTime += deltaTime * m_Speed / length;
            }
        }

        internal static void UpdateAll(float scaledDelta)
        {
            all.RemoveAll(a => a == null);
            foreach (var a in all.ToArray())
            {
                if (a == null || a.gameObject == null || a.gameObject.isAsset || !a.isActiveAndEnabled) continue;
                a.Update(a.m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : scaledDelta);
            }
        }
    }
}
