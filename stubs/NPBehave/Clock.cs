// Working replacement of the NPBehave library: Clock (update observers and timers), Blackboard, UnityContext (the clock ticked by the frame loop) and the Debugger component.
using System.Collections.Generic;
using UnityEngine;

namespace NPBehave
{
    /// <summary>Calls its update observers on every Update and fires timers when their time has come; changes made during an Update apply after it.</summary>
    public class Clock
    {
        class Timer { public float scheduledTime, delay, randomVariance; public int repeat; }

        private readonly List<System.Action> updateObservers = new List<System.Action>();
        private readonly Dictionary<System.Action, Timer> timers = new Dictionary<System.Action, Timer>();
        private readonly List<System.Action> addObservers = new List<System.Action>();
        private readonly HashSet<System.Action> removeObservers = new HashSet<System.Action>();
        private readonly Dictionary<System.Action, Timer> addTimers = new Dictionary<System.Action, Timer>();
        private readonly HashSet<System.Action> removeTimers = new HashSet<System.Action>();
        private bool isInUpdate;
        private float elapsedTime;

        /// <summary>Calls action after time seconds; repeat: 0 once, n more times, -1 forever. Adding the same action again reschedules it.</summary>
        public void AddTimer(float time, int repeat, System.Action action) => AddTimer(time, 0f, repeat, action);

        public void AddTimer(float delay, float randomVariance, int repeat, System.Action action)
        {
            var timer = new Timer { delay = delay, randomVariance = randomVariance, repeat = repeat };
            Schedule(timer);
            if (isInUpdate)
            {
                removeTimers.Remove(action);
                addTimers[action] = timer;
            }
            else timers[action] = timer;
        }

        public void RemoveTimer(System.Action action)
        {
            if (isInUpdate)
            {
                addTimers.Remove(action);
                if (timers.ContainsKey(action)) removeTimers.Add(action);
            }
            else timers.Remove(action);
        }


        public void AddUpdateObserver(System.Action action)
        {
            if (isInUpdate)
            {
                removeObservers.Remove(action);
                if (!updateObservers.Contains(action) && !addObservers.Contains(action)) addObservers.Add(action);
            }
            else if (!updateObservers.Contains(action)) updateObservers.Add(action);
        }

        public void RemoveUpdateObserver(System.Action action)
        {
            if (isInUpdate)
            {
                addObservers.Remove(action);
                if (updateObservers.Contains(action)) removeObservers.Add(action);
            }
            else updateObservers.Remove(action);
        }


        /// <summary>Advances the clock: fires the due timers, then calls the update observers.</summary>
        public void Update(float deltaTime)
        {
            elapsedTime += deltaTime;
            isInUpdate = true;
            try
            {
                foreach (var pair in new List<KeyValuePair<System.Action, Timer>>(timers))
                {
                    var action = pair.Key;
                    var timer = pair.Value;
                    if (removeTimers.Contains(action) || timer.scheduledTime > elapsedTime) continue;
                    if (timer.repeat == 0) removeTimers.Add(action);
                    else
                    {
                        if (timer.repeat > 0) timer.repeat--;
                        Schedule(timer);
                    }
                    action();
                }
                foreach (var action in updateObservers.ToArray())
                    if (!removeObservers.Contains(action)) action();
            }
            finally
            {
                isInUpdate = false;
                foreach (var action in removeObservers) updateObservers.Remove(action);
                foreach (var action in addObservers) if (!updateObservers.Contains(action)) updateObservers.Add(action);
                foreach (var action in removeTimers) timers.Remove(action);
                foreach (var pair in addTimers) timers[pair.Key] = pair.Value;
                removeObservers.Clear();
                addObservers.Clear();
                removeTimers.Clear();
                addTimers.Clear();
            }
        }

        private void Schedule(Timer timer)
        {
            float variance = timer.randomVariance > 0f ? UnityEngine.Random.Range(-timer.randomVariance, timer.randomVariance) : 0f;
            timer.scheduledTime = elapsedTime + Mathf.Max(0f, timer.delay + variance);
        }
    }

    /// <summary>Key-value store shared by the nodes of a tree.</summary>
    public class Blackboard
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        private readonly Clock clock;

        public Blackboard(Clock clock) { this.clock = clock; }

        public Clock Clock => clock;

        public void Set(string key, object value) { data[key] = value; }

        public object Get(string key) => data.TryGetValue(key, out var value) ? value : null;

        /// <summary>The value under key, or default(T) when it is unset or null.</summary>
        public T Get<T>(string key)
        {
            object result = Get(key);
            if (result == null) return default;
            return (T)result;
        }
    }

    /// <summary>The shared clock of all trees, ticked once per engine frame with Time.deltaTime.</summary>
    public static class UnityContext
    {
        private static Clock clock;

        public static Clock GetClock()
        {
            if (clock == null)
            {
                clock = new Clock();
                Engine.FrameStarted -= Tick;
                Engine.FrameStarted += Tick;
                Engine.Resetting -= OnReset;
                Engine.Resetting += OnReset;
            }
            return clock;
        }

        /// <summary>As a Unity Update would: an exception is logged and ends this tick.</summary>
        private static void Tick()
        {
            try { clock?.Update(Time.deltaTime); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        private static void OnReset()
        {
            Engine.FrameStarted -= Tick;
            Engine.Resetting -= OnReset;
            clock = null;
        }
    }

    /// <summary>Inspector view of a running tree: keeps the tree it is given.</summary>
    public class Debugger : MonoBehaviour
    {
        public Root BehaviorTree;
    }
}
