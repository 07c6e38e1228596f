// Plain stand-in of the Unity engine API (core): UnityEvent and UnityAction. Listeners added in code are kept and invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, as in Unity.
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        internal List<Delegate> Listeners => listeners ??= new List<Delegate>();
        protected void Add(Delegate d) => Listeners.Add(d);
        protected void Remove(Delegate d)
        {
            int i = Listeners.LastIndexOf(d);
            if (i >= 0) Listeners.RemoveAt(i);
        }
        protected void Each<T>(Action<T> call) where T : Delegate
        {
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
        public void Invoke(T0 arg0) => Each<UnityAction<T0>>(a => a(arg0));
    }
}
