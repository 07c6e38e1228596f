// Plain stand-in of the Unity engine API (core): Resources loads the JSON files under the Resources folder (Resources.Root,
// or $UNITY_RESOURCES_PATH, or the nearest "Resources" folder upward from the working directory). One asset a file, <Root>/<path>.json:
//   a ScriptableObject (or another asset, e.g. a Sprite):  { "$type": "Full.Type.Name", "field": value, ... }
//   a prefab:            { "$gameObject": "Name", "active": true, "tag": "...", "layer": 0,
//                          "components": [ { "$type": "Full.Type.Name", "field": value } ], "children": [ <prefab> ] }
// Fields as Unity serializes them (public and [SerializeField]); a field that references another asset holds its Resources
// path; inside a prefab, "#" is the prefab's root and "#Child/Sub:TypeName" a child object or one of its components
// ("#Child:TypeName:1" the second component of that type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Load normalizes the path and returns the cached asset if there is one. Otherwise it reads
    /// &lt;Root&gt;/&lt;path&gt;.json, falling back to .txt, .csv or .bytes as a TextAsset. An
    /// asset is cached under its path before its fields are filled, so assets that reference each
    /// other resolve to the same instance. A prefab is built in two passes: first the object tree
    /// and empty components, then the fields. During the second pass currentPrefab lets "#"
    /// references resolve inside that prefab.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        [ThreadStatic] static GameObject currentPrefab;
        static string root;

        /// <summary>Stand-in only: the folder the JSON assets are read from.</summary>
        public static string Root
        {
            get => root ??= Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? FindResourcesFolder();
            set => root = value;
        }

        static string FindResourcesFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var r = Path.Combine(d.FullName, "Resources");
                    if (Directory.Exists(r)) return r;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        internal static void Clear()
        {
            loaded.Clear();
        }

        internal static string PathOf(Object o) =>
            loaded.Where(kv => kv.Value == o).Select(kv => kv.Key).FirstOrDefault();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance) => As(LoadAsset(Normalize(path)), systemTypeInstance);

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = Normalize(path);
            var paths = new List<string>();
            var dir = Path.Combine(Root, folder);
            if (Directory.Exists(dir))
                paths.AddRange(Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories).Where(IsAssetFile).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => Normalize(Path.ChangeExtension(Path.GetRelativePath(Root, f), null))));
            return paths.Distinct().Select(p => As(LoadAsset(p), systemTypeInstance)).Where(o => o != null).ToArray();
        }

        static bool IsAssetFile(string f) => f.EndsWith(".json") || f.EndsWith(".txt") || f.EndsWith(".csv") || f.EndsWith(".bytes");

        static Object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }

        static Object LoadAsset(string path)
        {
            if (loaded.TryGetValue(path, out var l)) return l;
            var basePath = Path.Combine(Root, path);
            var json = basePath + ".json";
            if (File.Exists(json)) return ReadJsonAsset(path, JObject.Parse(File.ReadAllText(json)));
            foreach (var ext in new[] { ".txt", ".csv", ".bytes" })
                if (File.Exists(basePath + ext))
                {
                    // A .bytes file is read as text here, whereas Unity keeps a .bytes TextAsset's
                    // raw bytes, available through its bytes property.
                    var text = (Object)Activator.CreateInstance(UnitySerializer.FindType("UnityEngine.TextAsset"), File.ReadAllText(basePath + ext));
                    text.name = Path.GetFileName(path);
                    return loaded[path] = text;
                }
            return null;
        }

        static Object ReadJsonAsset(string path, JObject data)
        {
            var serializer = JsonSerializer.Create(UnitySerializer.Settings);
            if (data["$gameObject"] != null)
            {
                var prefab = BuildPrefabStructure(data);
                loaded[path] = prefab;
                var outer = currentPrefab;
                currentPrefab = prefab;
                try { PopulatePrefab(prefab, data, serializer); }
                finally { currentPrefab = outer; }
                prefab.name = Path.GetFileName(path);
                return prefab;
            }
            var type = UnitySerializer.FindType((string)data["$type"]);
            var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateSilently(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            loaded[path] = asset;
            Populate(asset, data, serializer);
            if (asset is ScriptableObject so) ScriptableObject.Awaken(so);
            return asset;
        }

        static void Populate(object target, JObject data, JsonSerializer serializer)
        {
            var fields = (JObject)data.DeepClone();
            foreach (var meta in fields.Properties().Where(p => p.Name.StartsWith("$")).ToList()) meta.Remove();
            using (var reader = fields.CreateReader()) serializer.Populate(reader, target);
        }

        static GameObject BuildPrefabStructure(JObject node)
        {
            var components = ((JArray)node["components"])?.Select(c => UnitySerializer.FindType((string)c["$type"])).ToList() ?? new List<Type>();
            var go = new GameObject((string)node["$gameObject"], true, components.Where(t => t == typeof(RectTransform)).ToArray());
            if (node["active"] != null) go.SetActiveSilently((bool)node["active"]);
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["layer"] != null) go.layer = (int)node["layer"];
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) go.AddComponentSilently(t);
            foreach (JObject child in (JArray)node["children"] ?? new JArray())
                BuildPrefabStructure(child).transform.SetParent(go.transform, false);
            return go;
        }

        static void PopulatePrefab(GameObject go, JObject node, JsonSerializer serializer)
        {
            var comps = (JArray)node["components"] ?? new JArray();
            var targets = go.components.Where(c => !(c is Transform)).ToList();
            foreach (JObject c in comps)
            {
                var type = UnitySerializer.FindType((string)c["$type"]);
                var target = typeof(Transform).IsAssignableFrom(type) ? go.transform : targets.First(x => x.GetType() == type);
                targets.Remove(target);
                Populate(target, c, serializer);
            }
            var children = (JArray)node["children"] ?? new JArray();
            for (int i = 0; i < children.Count; i++) PopulatePrefab(go.transform.GetChild(i).gameObject, (JObject)children[i], serializer);
        }

        internal static Object ResolveReference(string reference, Type type)
        {
            if (!reference.StartsWith("#")) return Load(reference, type);
            if (currentPrefab == null) return null;
            var parts = reference.Substring(1).Split(':');
            var t = parts[0].Length == 0 ? currentPrefab.transform : currentPrefab.transform.Find(parts[0]);
            if (t == null) return null;
            if (parts.Length > 1) return t.gameObject.GetComponents(UnitySerializer.FindType(parts[1])).ElementAtOrDefault(parts.Length > 2 ? int.Parse(parts[2]) : 0);
            if (type == typeof(GameObject)) return t.gameObject;
            return type.IsAssignableFrom(typeof(Transform)) || type == typeof(RectTransform) ? t : t.gameObject.GetComponent(type);
        }
    }
}
