// Plain stand-in of the Unity engine API (core): Object, with Unity's rule that a destroyed object equals null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Instances get increasing IDs, and a destroyed instance counts as null in ==, Equals,
    /// ToString and the bool conversion. Destroy hands live objects to the engine. Instantiate goes
    /// to the serializer, and the Find methods go to the engine.
    /// </summary>
    public enum FindObjectsInactive { Include = 1 }
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }

    public partial class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = string.Empty;
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value ?? string.Empty;
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override string ToString() => (object)this == null || destroyed ? "null" : $"{name} ({GetType().FullName})";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && !Alive(this);
        }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aa = Alive(a), bb = Alive(b);
            if (!aa && !bb) return true;
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Destruction is deferred to the end of the frame, as in Unity.
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        internal virtual void OnDestroyedByEngine() { }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // A child object moves its root here; Unity warns instead that DontDestroyOnLoad works
            // only on root GameObjects.
            var root = go.transform.root.gameObject;
            root.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)UnitySerializer.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)UnitySerializer.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)UnitySerializer.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)UnitySerializer.Instantiate(original, parent, false, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Engine.FindObjects(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            var found = Engine.FindObjects(typeof(T), findObjectsInactive == FindObjectsInactive.Include).Cast<T>();
            return (sortMode == FindObjectsSortMode.InstanceID ? found.OrderBy(o => o.GetInstanceID()) : found).ToArray();
        }
    }
}
