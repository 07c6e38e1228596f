// Plain stand-in of the Unity engine API (core): Unity's field serialization rules, used by Instantiate (cloning), JsonUtility and Resources (JSON assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Picks the fields Unity would serialize by walking a type's declared fields up to the first
    /// engine base class, caching the result per type. The JSON settings, the contract resolver,
    /// the reference converter, the default filling and the deep clone behind Instantiate all read
    /// that one field list, so a change to its rules changes every one of them. Cloning first
    /// builds the whole copied hierarchy with a map from each source object to its copy, then
    /// copies fields, so references inside the copied objects can be redirected to their copies.
    /// </summary>
    internal static class UnitySerializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        public static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            }).ToList();
            t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
            if (t == null) throw new ArgumentException("Unknown type " + name);
            return typeCache[name] = t;
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

        /// <summary>Fields Unity serializes: public or [SerializeField]/[SerializeReference], not static, readonly, const or [NonSerialized]; no delegates or dictionaries.</summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsInitOnly || fi.IsNotSerialized) continue;
                        bool marked = fi.IsDefined(typeof(SerializeField), true) || fi.IsDefined(typeof(SerializeReference), true);
                        if (!fi.IsPublic && !marked) continue;
                        var ft = fi.FieldType;
                        if (typeof(Delegate).IsAssignableFrom(ft) || typeof(IDictionary).IsAssignableFrom(ft) || ft.IsPointer) continue;
                        list.Add(fi);
                    }
                return fieldCache[type] = list.ToArray();
            }
        }

        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            Converters = { new ObjectReferenceConverter() },
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new Binder(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        sealed class Binder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName) => FindType(typeName);
            public void BindToName(Type serializedType, out string assemblyName, out string typeName) { assemblyName = null; typeName = serializedType.FullName; }
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = new List<JsonProperty>();
                foreach (var fi in SerializedFields(type))
                {
                    var p = CreateProperty(fi, memberSerialization);
                    p.Readable = p.Writable = true;
                    p.Ignored = false;
                    if (fi.IsDefined(typeof(SerializeReference), true)) p.TypeNameHandling = TypeNameHandling.Auto;
                    props.Add(p);
                }
                return props;
            }

            // Engine objects are objects even where they are enumerable (Transform lists its children).
            protected override JsonContract CreateContract(Type objectType) =>
                typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(ScriptableObject).IsAssignableFrom(objectType))
                    c.DefaultCreator = () => ScriptableObject.CreateSilently(objectType);
                else if (!objectType.IsAbstract && !objectType.IsInterface && c.DefaultCreator == null)
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        /// <summary>A field that references an Object holds its Resources path (or "#path:Type" inside a prefab).</summary>
        sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return Resources.ResolveReference((string)reader.Value, objectType);
                serializer.Deserialize(reader);
                return null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var o = value as Object;
                var path = o ? Resources.PathOf(o) : null;
                if (path != null) writer.WriteValue(path); else writer.WriteNull();
            }
        }

        /// <summary>
        /// Unity's serializer leaves no serialized field null: strings become "", lists and arrays empty, and
        /// [Serializable] class fields get an instance ([SerializeReference] fields and Object references stay null).
        /// </summary>
        public static void InitializeDefaults(object target, int depth = 0)
        {
            // Filling stops after eight nested levels (depths 0 to 7), while Unity's serializer
            // goes down ten levels before it stops.
            if (depth > 7) return;
            foreach (var fi in SerializedFields(target.GetType()))
            {
                if (fi.GetValue(target) != null || fi.IsDefined(typeof(SerializeReference), true)) continue;
                var value = DefaultFor(fi.FieldType, depth);
                if (value != null) fi.SetValue(target, value);
            }
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // .NET's own collections (HashSet, Queue, ...) are [Serializable] for .NET but not for Unity: they stay null.
            if (t.IsValueType || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t) || !t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericTypeDefinition
                || (t.Namespace ?? "").StartsWith("System")) return null;
            object value;
            try { value = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { value = RuntimeHelpers.GetUninitializedObject(t); }
            InitializeDefaults(value, depth + 1);
            return value;
        }

        // ----- cloning (Instantiate) -----

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            switch (original)
            {
                case GameObject go:
                    return CloneHierarchy(go, parent, worldPositionStays, position, rotation, map);
                case Component comp:
                    var root = CloneHierarchy(comp.gameObject, parent, worldPositionStays, position, rotation, map);
                    return (Object)map[comp];
                case ScriptableObject so:
                    var copy = ScriptableObject.CreateSilently(so.GetType());
                    map[so] = copy;
                    CopyFields(so, copy, map);
                    copy.name = so.name + "(Clone)";
                    ScriptableObject.Awaken(copy);
                    return copy;
                default:
                    var other = (Object)Activator.CreateInstance(original.GetType(), true);
                    for (var t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                        foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            fi.SetValue(other, fi.GetValue(original));
                    other.name = original.name + "(Clone)";
                    return other;
            }
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, Dictionary<object, object> map)
        {
            var pairs = new List<(Component src, Component dst)>();
            var clone = CloneStructure(src, map, pairs);
            clone.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs)
                if (!(s is Transform)) CopyFields(s, d, map);
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (var g in t.SelfAndDescendants().Select(x => x.gameObject).ToList())
                foreach (var c in g.components.ToList())
                    if (!(c is Transform)) Engine.OnAdded(c);
            return clone;
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.SetActiveSilently(src.activeSelf);
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            var st = src.transform;
            if (st is RectTransform srt && dst.transform is RectTransform drt)
            {
                drt.anchorMin = srt.anchorMin; drt.anchorMax = srt.anchorMax; drt.pivot = srt.pivot; drt.sizeDelta = srt.sizeDelta;
            }
            dst.transform.localPosition = st.localPosition;
            dst.transform.localRotation = st.localRotation;
            dst.transform.localScale = st.localScale;
            foreach (var c in src.components.ToList())
            {
                if (c is Transform || c.destroyed) continue;
                var d = dst.AddComponentSilently(c.GetType());
                if (c is Behaviour b) ((Behaviour)d).SetEnabledSilently(b.enabled);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in st)
            {
                var cc = CloneStructure(child.gameObject, map, pairs);
                cc.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        public static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var fi in SerializedFields(src.GetType()))
                fi.SetValue(dst, CloneValue(fi.GetValue(src), map));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is decimal) return v;
            // An instance already met returns its one copy, so a plain [Serializable] instance
            // shared by two fields stays shared and a cycle is copied as a cycle. Unity serializes
            // such fields by value unless they are [SerializeReference], so there a shared
            // instance comes apart into separate copies.
            if (!type.IsValueType && map.TryGetValue(v, out var seen)) return seen;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var item in (IList)v) list.Add(CloneValue(item, map));
                return list;
            }
            if (type.IsValueType)
            {
                var boxed = v;
                var fields = SerializedFields(type);
                if (fields.Length == 0) return v;
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                foreach (var fi in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) fi.SetValue(copy, fi.GetValue(boxed));
                foreach (var fi in fields) fi.SetValue(copy, CloneValue(fi.GetValue(boxed), map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }

    public partial class GameObject
    {
        internal void SetActiveSilently(bool value) => active = value;
    }

    public partial class Behaviour
    {
        internal void SetEnabledSilently(bool value) => isEnabled = value;
    }
}
