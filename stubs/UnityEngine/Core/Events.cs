// Plain stand-in of the Unity engine API (core): UnityEvent and UnityAction. The calls an asset serializes (m_PersistentCalls: a target
// object and a public method or property setter such as "set_text", called with the event's arguments) run first, then the listeners
// added in code, in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners are not serialized, as in Unity.
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        internal List<Delegate> Listeners => listeners ??= new List<Delegate>();
        protected void Add(Delegate d) => Listeners.Add(d);
        protected void Remove(Delegate d)
        {
            int i = Listeners.LastIndexOf(d);
            if (i >= 0) Listeners.RemoveAt(i);
        }
        protected void Each<T>(Action<T> call, params object[] args) where T : Delegate
        {
            // A call whose target is gone is skipped, as in Unity.
            foreach (var p in (m_PersistentCalls ?? new List<PersistentCall>()).Where(p => p.m_Target).ToArray())
            {
                var method = p.m_Target.GetType().GetMethods().FirstOrDefault(m => m.Name == p.m_MethodName && m.GetParameters().Length == args.Length);
                try { method?.Invoke(p.m_Target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            foreach (var d in Listeners.ToArray())
            {
                try { call((T)d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Each<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Each<UnityAction<T0>>(a => a(arg0), arg0);
    }
}
