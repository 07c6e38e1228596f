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
        internal readonly Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        internal readonly Dictionary<int, float[]> floatArrays = new Dictionary<int, float[]>();
        internal readonly Dictionary<int, Vector4[]> vectorArrays = new Dictionary<int, Vector4[]>();

        internal bool IsEmpty { get { return floats.Count + ints.Count + colors.Count + vectors.Count + textures.Count + matrices.Count + floatArrays.Count + vectorArrays.Count == 0; } }

        internal bool Has(int id)
        {
            return floats.ContainsKey(id) || ints.ContainsKey(id) || colors.ContainsKey(id) || vectors.ContainsKey(id) || textures.ContainsKey(id)
                || matrices.ContainsKey(id) || floatArrays.ContainsKey(id) || vectorArrays.ContainsKey(id);
        }

        internal void Clear()
        {
            floats.Clear(); ints.Clear(); colors.Clear(); vectors.Clear(); textures.Clear(); matrices.Clear(); floatArrays.Clear(); vectorArrays.Clear();
        }

        internal void CopyFrom(PropertyStore o)
        {
            Clear();
            foreach (var kv in o.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in o.ints) ints[kv.Key] = kv.Value;
            foreach (var kv in o.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in o.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in o.textures) textures[kv.Key] = kv.Value;
            foreach (var kv in o.matrices) matrices[kv.Key] = kv.Value;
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

        internal int GetInt(int id)
        {
            if (ints.TryGetValue(id, out var i)) return i;
            if (floats.TryGetValue(id, out var f)) return (int)f;
            return 0;
        }

        internal Color GetColor(int id)
        {
            if (colors.TryGetValue(id, out var c)) return c;
            if (vectors.TryGetValue(id, out var v)) return new Color(v.x, v.y, v.z, v.w);
            return new Color(0f, 0f, 0f, 0f);
        }

        internal Vector4 GetVector(int id)
        {
            if (vectors.TryGetValue(id, out var v)) return v;
            if (colors.TryGetValue(id, out var c)) return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
        }

        internal Texture GetTexture(int id) { return textures.TryGetValue(id, out var t) ? t : null; }
        internal Matrix4x4 GetMatrix(int id) { return matrices.TryGetValue(id, out var m) ? m : Matrix4x4.identity; }
        internal float[] GetFloatArray(int id) { return floatArrays.TryGetValue(id, out var a) ? (float[])a.Clone() : null; }
        internal Vector4[] GetVectorArray(int id) { return vectorArrays.TryGetValue(id, out var a) ? (Vector4[])a.Clone() : null; }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        private static readonly PropertyStore globals = new PropertyStore();
        private static readonly HashSet<string> globalKeywords = new HashSet<string>();

        static Shader() { ModuleHooks.OnReset(() => { globals.Clear(); globalKeywords.Clear(); found.Clear(); }); }

        public Shader() { }
        public Shader(string name) { this.name = name; }

        public int maximumLOD { get; set; }
        public bool isSupported { get { return true; } }
        public int renderQueue { get; set; } = 2000;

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
        public static void SetGlobalInteger(string name, int value) { SetGlobalInt(name, value); }
        public static void SetGlobalColor(string name, Color value) { SetGlobalColor(PropertyToID(name), value); }
        public static void SetGlobalColor(int nameID, Color value) { ModuleHooks.Ensure(); globals.colors[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalVector(int nameID, Vector4 value) { ModuleHooks.Ensure(); globals.vectors[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { SetGlobalTexture(PropertyToID(name), value); }
        public static void SetGlobalTexture(int nameID, Texture value) { ModuleHooks.Ensure(); globals.textures[nameID] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { ModuleHooks.Ensure(); globals.matrices[PropertyToID(name)] = value; }
        public static void SetGlobalFloatArray(string name, float[] values) { SetGlobalFloatArray(PropertyToID(name), values); }
        public static void SetGlobalFloatArray(string name, List<float> values) { SetGlobalFloatArray(PropertyToID(name), values.ToArray()); }
        public static void SetGlobalFloatArray(int nameID, float[] values) { ModuleHooks.Ensure(); globals.floatArrays[nameID] = (float[])values.Clone(); }
        public static void SetGlobalVectorArray(string name, Vector4[] values) { SetGlobalVectorArray(PropertyToID(name), values); }
        public static void SetGlobalVectorArray(string name, List<Vector4> values) { SetGlobalVectorArray(PropertyToID(name), values.ToArray()); }
        public static void SetGlobalVectorArray(int nameID, Vector4[] values) { ModuleHooks.Ensure(); globals.vectorArrays[nameID] = (Vector4[])values.Clone(); }

        public static float GetGlobalFloat(string name) { return globals.GetFloat(PropertyToID(name)); }
        public static float GetGlobalFloat(int nameID) { return globals.GetFloat(nameID); }
        public static int GetGlobalInt(string name) { return globals.GetInt(PropertyToID(name)); }
        public static int GetGlobalInt(int nameID) { return globals.GetInt(nameID); }
        public static Color GetGlobalColor(string name) { return globals.GetColor(PropertyToID(name)); }
        public static Color GetGlobalColor(int nameID) { return globals.GetColor(nameID); }
        public static Vector4 GetGlobalVector(string name) { return globals.GetVector(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(int nameID) { return globals.GetVector(nameID); }
        public static Texture GetGlobalTexture(string name) { return globals.GetTexture(PropertyToID(name)); }
        public static Texture GetGlobalTexture(int nameID) { return globals.GetTexture(nameID); }
        public static float[] GetGlobalFloatArray(string name) { return globals.GetFloatArray(PropertyToID(name)); }
        public static Vector4[] GetGlobalVectorArray(string name) { return globals.GetVectorArray(PropertyToID(name)); }

        public static void EnableKeyword(string keyword) { ModuleHooks.Ensure(); globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
    }

    public class Material : Object
    {
        internal readonly PropertyStore props = new PropertyStore();
        private readonly HashSet<string> keywords = new HashSet<string>();
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        [SerializeField] private Shader m_Shader;

        public Material() { } // stand-in only: lets asset loading make one
        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); m_Shader = source.m_Shader; name = source.name; renderQueue = source.renderQueue; }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue { get; set; } = -1;
        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }
        public Texture mainTexture { get { return GetTexture(MainTexId); } set { SetTexture(MainTexId, value); } }
        public string[] shaderKeywords { get { return new List<string>(keywords).ToArray(); } set { keywords.Clear(); if (value != null) foreach (var k in value) keywords.Add(k); } }
        public bool enableInstancing { get; set; }

        public bool HasProperty(string name) { return props.Has(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return props.Has(nameID); }
        public bool HasFloat(string name) { return HasFloat(Shader.PropertyToID(name)); }
        public bool HasFloat(int nameID) { return props.floats.ContainsKey(nameID) || props.ints.ContainsKey(nameID); }
        public bool HasInt(string name) { return HasFloat(name); }
        public bool HasInteger(string name) { return props.ints.ContainsKey(Shader.PropertyToID(name)); }
        public bool HasColor(string name) { int id = Shader.PropertyToID(name); return props.colors.ContainsKey(id) || props.vectors.ContainsKey(id); }
        public bool HasVector(string name) { return HasColor(name); }
        public bool HasTexture(string name) { return props.textures.ContainsKey(Shader.PropertyToID(name)); }

        public void SetFloat(string name, float value) { props.floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { props.floats[nameID] = value; }
        public void SetInt(string name, int value) { props.ints[Shader.PropertyToID(name)] = value; }
        public void SetInt(int nameID, int value) { props.ints[nameID] = value; }
        public void SetInteger(string name, int value) { SetInt(name, value); }
        public void SetInteger(int nameID, int value) { SetInt(nameID, value); }
        public void SetColor(string name, Color value) { props.colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { props.colors[nameID] = value; }
        public void SetVector(string name, Vector4 value) { props.vectors[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { props.vectors[nameID] = value; }
        public void SetTexture(string name, Texture value) { props.textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { props.textures[nameID] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { props.matrices[Shader.PropertyToID(name)] = value; }
        public void SetFloatArray(string name, float[] values) { props.floatArrays[Shader.PropertyToID(name)] = (float[])values.Clone(); }
        public void SetVectorArray(string name, Vector4[] values) { props.vectorArrays[Shader.PropertyToID(name)] = (Vector4[])values.Clone(); }

        public float GetFloat(string name) { return props.GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return props.GetFloat(nameID); }
        public int GetInt(string name) { return props.GetInt(Shader.PropertyToID(name)); }
        public int GetInt(int nameID) { return props.GetInt(nameID); }
        public int GetInteger(string name) { return GetInt(name); }
        public Color GetColor(string name) { return props.GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return props.GetColor(nameID); }
        public Vector4 GetVector(string name) { return props.GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return props.GetVector(nameID); }
        public Texture GetTexture(string name) { return props.GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return props.GetTexture(nameID); }
        public Matrix4x4 GetMatrix(string name) { return props.GetMatrix(Shader.PropertyToID(name)); }
        public float[] GetFloatArray(string name) { return props.GetFloatArray(Shader.PropertyToID(name)); }
        public Vector4[] GetVectorArray(string name) { return props.GetVectorArray(Shader.PropertyToID(name)); }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void SetKeyword(string keyword, bool value) { if (value) keywords.Add(keyword); else keywords.Remove(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            props.CopyFrom(mat.props);
            keywords.Clear();
            foreach (var k in mat.keywords) keywords.Add(k);
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in end.props.floats) props.floats[kv.Key] = Mathf.Lerp(start.props.GetFloat(kv.Key), kv.Value, t);
            foreach (var kv in end.props.colors) props.colors[kv.Key] = Color.Lerp(start.props.GetColor(kv.Key), kv.Value, t);
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyStore props = new PropertyStore();

        public bool isEmpty { get { return props.IsEmpty; } }
        public void Clear() { props.Clear(); }
        public bool HasProperty(string name) { return props.Has(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return props.Has(nameID); }

        public void SetFloat(string name, float value) { props.floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { props.floats[nameID] = value; }
        public void SetInt(string name, int value) { props.ints[Shader.PropertyToID(name)] = value; }
        public void SetInt(int nameID, int value) { props.ints[nameID] = value; }
        public void SetColor(string name, Color value) { props.colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { props.colors[nameID] = value; }
        public void SetVector(string name, Vector4 value) { props.vectors[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { props.vectors[nameID] = value; }
        public void SetTexture(string name, Texture value) { props.textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { props.textures[nameID] = value; }
        public void SetFloatArray(string name, float[] values) { props.floatArrays[Shader.PropertyToID(name)] = (float[])values.Clone(); }
        public void SetVectorArray(string name, Vector4[] values) { props.vectorArrays[Shader.PropertyToID(name)] = (Vector4[])values.Clone(); }

        public float GetFloat(string name) { return props.GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return props.GetFloat(nameID); }
        public int GetInt(string name) { return props.GetInt(Shader.PropertyToID(name)); }
        public int GetInt(int nameID) { return props.GetInt(nameID); }
        public Color GetColor(string name) { return props.GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return props.GetColor(nameID); }
        public Vector4 GetVector(string name) { return props.GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return props.GetVector(nameID); }
        public Texture GetTexture(string name) { return props.GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return props.GetTexture(nameID); }
    }
}
