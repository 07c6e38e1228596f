// Plain stand-in of the Unity engine API (rendering): Shader (stable property ids, global values kept and read back), Material and MaterialPropertyBlock keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    // Property values by id, shared by Material, MaterialPropertyBlock and the shader globals.
    internal sealed class PropertyStore
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        internal readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        internal readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        internal readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        internal readonly Dictionary<int, float[]> floatArrays = new Dictionary<int, float[]>();
        internal readonly Dictionary<int, Vector4[]> vectorArrays = new Dictionary<int, Vector4[]>();

        internal void Clear()
        {
            floats.Clear(); ints.Clear(); colors.Clear(); vectors.Clear(); textures.Clear(); floatArrays.Clear(); vectorArrays.Clear();
        }

        internal void CopyFrom(PropertyStore o)
        {
            Clear();
            foreach (var kv in o.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in o.ints) ints[kv.Key] = kv.Value;
            foreach (var kv in o.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in o.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in o.textures) textures[kv.Key] = kv.Value;
            foreach (var kv in o.floatArrays) floatArrays[kv.Key] = (float[])kv.Value.Clone();
            foreach (var kv in o.vectorArrays) vectorArrays[kv.Key] = (Vector4[])kv.Value.Clone();
        }

        // Floats, ints, colors and vectors read each other the way Unity's property sheets do.
        internal float GetFloat(int id)
        {
            if (floats.TryGetValue(id, out var f)) return f;
            if (ints.TryGetValue(id, out var i)) return i;
            return 0f;
        }

        internal Vector4 GetVector(int id)
        {
            if (vectors.TryGetValue(id, out var v)) return v;
            if (colors.TryGetValue(id, out var c)) return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
        }
        internal Vector4[] GetVectorArray(int id) { return vectorArrays.TryGetValue(id, out var a) ? (Vector4[])a.Clone() : null; }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        private static readonly PropertyStore globals = new PropertyStore();

        static Shader() { ModuleHooks.OnReset(() => { globals.Clear(); found.Clear(); }); }

        public Shader() { }
        public Shader(string name) { this.name = name; }

        // Stable ids: the same name gives the same id for the whole process.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name ?? "", out var id)) { id = ids.Count + 1; ids[name ?? ""] = id; }
                return id;
            }
        }

        // The stand-in has every shader: Find gives one Shader object per name.
        public static Shader Find(string name)
        {
            ModuleHooks.Ensure();
            if (!found.TryGetValue(name, out var s)) { s = new Shader(name); found[name] = s; }
            return s;
        }

        public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
        public static void SetGlobalFloat(int nameID, float value) { ModuleHooks.Ensure(); globals.floats[nameID] = value; }
        public static void SetGlobalInt(string name, int value) { SetGlobalInt(PropertyToID(name), value); }
        public static void SetGlobalInt(int nameID, int value) { ModuleHooks.Ensure(); globals.ints[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalVector(int nameID, Vector4 value) { ModuleHooks.Ensure(); globals.vectors[nameID] = value; }
        public static void SetGlobalFloatArray(string name, float[] values) { SetGlobalFloatArray(PropertyToID(name), values); }
        public static void SetGlobalFloatArray(int nameID, float[] values) { ModuleHooks.Ensure(); globals.floatArrays[nameID] = (float[])values.Clone(); }
        public static void SetGlobalVectorArray(string name, Vector4[] values) { SetGlobalVectorArray(PropertyToID(name), values); }
        public static void SetGlobalVectorArray(int nameID, Vector4[] values) { ModuleHooks.Ensure(); globals.vectorArrays[nameID] = (Vector4[])values.Clone(); }

        public static float GetGlobalFloat(string name) { return globals.GetFloat(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(string name) { return globals.GetVector(PropertyToID(name)); }
        public static Vector4[] GetGlobalVectorArray(string name) { return globals.GetVectorArray(PropertyToID(name)); }
    }

    public class Material : Object
    {
        internal readonly PropertyStore props = new PropertyStore();

        [SerializeField] private Shader m_Shader;

        public Material() { } // stand-in only: lets asset loading make one
        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); m_Shader = source.m_Shader; name = source.name; renderQueue = source.renderQueue; }
        public int renderQueue { get; set; } = -1;
        /// <summary>
        /// Only values stored on this material count, so a float that the shader declares but that
        /// was never copied in gives false, unlike Unity, which checks the material's shader for
        /// the property.
        /// </summary>
        public bool HasFloat(int nameID) { return props.floats.ContainsKey(nameID) || props.ints.ContainsKey(nameID); }
        public float GetFloat(int nameID) { return props.GetFloat(nameID); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            props.CopyFrom(mat.props);
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyStore props = new PropertyStore();
        public void Clear() { props.Clear(); }
        public void SetVector(int nameID, Vector4 value) { props.vectors[nameID] = value; }
        public void SetTexture(string name, Texture value) { props.textures[Shader.PropertyToID(name)] = value; }
    }
}
