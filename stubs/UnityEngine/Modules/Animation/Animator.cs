// Plain stand-in of the Unity engine API (animation): Animator keeps its parameters, fired triggers and the current state per layer (set by Play/CrossFade, its normalized time advanced each frame from the clip length); no curves are sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_Name, m_Tag;
        internal float m_NormalizedTime, m_Length, m_Speed, m_SpeedMultiplier;
        internal bool m_Loop;

        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return m_SpeedMultiplier; } }
        public bool loop { get { return m_Loop; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_FullPath; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        internal float m_Weight;
        public AnimationClip clip { get { return m_Clip; } }
        public float weight { get { return m_Weight; } }
    }

    public struct AnimatorTransitionInfo
    {
        public int fullPathHash { get { return 0; } }
        public int nameHash { get { return 0; } }
        public float normalizedTime { get { return 0f; } }
        public bool IsName(string name) { return false; }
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
        [SerializeField] private bool m_ApplyRootMotion;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode;
        [SerializeField] private AnimatorCullingMode m_CullingMode;
        [SerializeField] private bool m_KeepStateOnDisable;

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
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public bool keepAnimatorStateOnDisable { get { return m_KeepStateOnDisable; } set { m_KeepStateOnDisable = value; } }
        public bool keepAnimatorControllerStateOnDisable { get { return m_KeepStateOnDisable; } set { m_KeepStateOnDisable = value; } }
        public bool isInitialized { get { return m_Controller != null; } }
        public bool hasBoundPlayables { get { return false; } }
        public int layerCount { get { return 1; } }
        public bool isHuman { get { return false; } }
        public bool hasRootMotion { get { return false; } }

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
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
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

        public bool IsParameterControlledByCurve(string name) { return false; }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var kv in floats) list.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), type = AnimatorControllerParameterType.Float, defaultFloat = kv.Value });
                foreach (var kv in ints) list.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), type = AnimatorControllerParameterType.Int, defaultInt = kv.Value });
                foreach (var kv in bools) list.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), type = triggers.Contains(kv.Key) ? AnimatorControllerParameterType.Trigger : AnimatorControllerParameterType.Bool, defaultBool = kv.Value });
                return list.ToArray();
            }
        }

        public int parameterCount { get { return floats.Count + ints.Count + bools.Count; } }
        public AnimatorControllerParameter GetParameter(int index) { return parameters[index]; }

        // ----- states -----
        private AnimationClip ClipFor(string stateName)
        {
            if (stateName == null) return null;
            if (m_Controller is AnimatorOverrideController aoc && aoc[stateName] != null) return aoc[stateName];
            if (m_Controller != null)
                foreach (var c in m_Controller.animationClips)
                    if (c != null && c.name == stateName) return c;
            if (!standInClips.TryGetValue(stateName, out var clip))
            {
                clip = new AnimationClip { name = stateName, length = 1f };
                standInClips[stateName] = clip;
            }
            return clip;
        }

        private void Enter(int hash, string name, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            layers.TryGetValue(layer, out var current);
            if (current != null && current.hash == hash && float.IsNegativeInfinity(normalizedTime)) return;
            layers[layer] = new LayerState { name = name, hash = hash, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, clip = ClipFor(name) };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(StringToHash(stateName), stateName, layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(stateNameHash, NameOf(stateNameHash), layer, normalizedTime); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Play(stateName, layer, fixedTime); }
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) { Play(stateNameHash, layer, fixedTime); }

        // Cross-fades switch at once in the stand-in.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f) { Play(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f) { Play(stateName, layer, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f) { Play(stateHashName, layer, 0f); }

        // Stand-in only: the name of the state last played on the layer (null if none).
        public string GetCurrentStateName(int layerIndex = 0) { return layers.TryGetValue(layerIndex, out var s) ? s.name : null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo { m_Speed = 1f, m_SpeedMultiplier = 1f, m_Length = 1f };
            if (layers.TryGetValue(layerIndex, out var s))
            {
                info.m_Name = s.hash;
                info.m_FullPath = s.name != null ? StringToHash("Base Layer." + s.name) : s.hash;
                info.m_NormalizedTime = s.normalizedTime;
                info.m_Length = s.clip != null ? s.clip.length : 1f;
                info.m_Loop = s.clip != null && s.clip.isLooping;
            }
            return info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return default(AnimatorTransitionInfo); }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (layers.TryGetValue(layerIndex, out var s) && s.clip != null) return new[] { new AnimatorClipInfo { m_Clip = s.clip, m_Weight = 1f } };
            return new AnimatorClipInfo[0];
        }

        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); clips.AddRange(GetCurrentAnimatorClipInfo(layerIndex)); }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) { return GetCurrentAnimatorClipInfo(layerIndex).Length; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        public bool HasState(int layerIndex, int stateID)
        {
            if (m_Controller == null || m_Controller.animationClips.Length == 0) return true;
            foreach (var c in m_Controller.animationClips) if (c != null && StringToHash(c.name) == stateID) return true;
            return false;
        }

        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : null; }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { }

        public void Rebind()
        {
            floats.Clear(); ints.Clear(); bools.Clear(); triggers.Clear(); layers.Clear();
        }

        public void WriteDefaultValues() { }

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
