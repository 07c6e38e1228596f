/*
 * Sets Time.timeScale from a list of slow-down modifiers and a freeze counter. Each modifier
 * multiplies the scale, easing toward 1 as its falloff grows. A modifier is dropped in Update when
 * its countdown ends, and its callback then runs. Freezing forces the scale to 0 and pauses every
 * modifier's timer, so none expire while frozen. PauseController freezes through AddFreeze and
 * RemoveFreeze, which must be paired, and the frozen state is mirrored to the config's IsFrozenVar
 * and to FreezeStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.TimeManipulation
{
    public class TimeManipulationController : ConfigurableSingleton<TimeManipulationController, TimeManipulationConfigs>
    {
        private List<Modifier> modifiers = new List<Modifier>();
        private Count freezeRequest;
        private float timeScale = 1;
        /// <summary>
        /// Ids start at 0 and grow by one per modifier; callers keep the returned id for
        /// RemoveModifier.
        /// </summary>
        private int nextId;

        public event Action<bool> FreezeStateChanged;
        
        public bool IsFrozen => freezeRequest.IsUp;

        public int AddModifierByPreset(string id, Action callback)
        {
            return AddModifier(config.presets[id], callback);
        }

        public int AddModifier(ModifierPreset preset, Action callback)
        {
            return AddModifier(preset.scale, preset.duration, preset.falloffStart, callback);
        }

        public int AddModifier(float scale)
        {
            return AddModifier(scale, null, 1, null);
        }

        public int AddModifier(float scale, float? duration, float falloffStart, Action callback)
        {
            var modifier = new Modifier()
            {
                id = GetNextId(),
                scale = scale
            };
            modifier.timer = duration.HasValue ? Stopwatch.CreateWithCountdown(duration.Value, true) : Stopwatch.CreateStopped(false);
            // Falloff window length, for example 0.25 × (1 − 0.8) = 0.05 s with the preset
            // defaults; a null duration lifts to null, and RefreshScale then treats the falloff as
            // 0.
            modifier.falloffTime = duration * (1 - falloffStart);
            modifier.callback = callback;
            modifiers.Add(modifier);

            // A modifier added during a freeze starts with its timer paused, and Unfreeze resumes
            // it with the rest.
            if (freezeRequest.IsUp)
            {
                modifier.timer.Pause();
            }

            RefreshScale();
            Debug.Log($"Added Modifier {scale}, time scale now {timeScale}");
            return modifier.id;
        }

        public void RemoveModifier(int id)
        {
            var modifier = modifiers.FirstOrDefault(m => m.id == id);
            if (modifier != null)
            {
                modifiers.Remove(modifier);
                // Manual removal also runs the callback; an unknown id is ignored.
                modifier.callback?.Invoke();
                RefreshScale();
            }
        }

        private int GetNextId()
        {
            return nextId++;
        }

        public void AddFreeze()
        {
            if (freezeRequest.CountUp())
            {
                Freeze();
            }
        }

        public void RemoveFreeze()
        {
            if (freezeRequest.CountDown())
            {
                Unfreeze();
            }
        }

        private void RefreshScale()
        {
            // Each modifier contributes Lerp(scale, 1, falloff): a falloff of 0 gives its full
            // scale, and 1 gives no effect. For example, modifiers of 0.5 and 0.3 with no falloff
            // give 0.15, and an empty list gives 1.
            timeScale = IsFrozen ? 0 : modifiers.Aggregate(1f, (val, mod) =>val * Mathf.Lerp(mod.scale,1, mod.currentFalloff ?? 0));
            Time.timeScale = timeScale;
        }

        void Update()
        { 
            // Expired modifiers are gathered first and removed before any callback runs, so a
            // callback that adds a modifier does not disturb this pass.
            var over = modifiers.Where(m => m.timer.IsRunning && m.timer.CountdownOver).ToArray();
            modifiers.RemoveAll(m => over.Contains(m));
            foreach (var modifier in over)
            {
                modifier.callback?.Invoke();
            }

            // Refreshed every frame so falloff progress keeps reaching Time.timeScale.
            RefreshScale();
        }

        private void Freeze()
        {
            foreach (var modifier in modifiers)
            {
                modifier.timer.Pause();
            }
            RefreshScale();
            config.IsFrozenVar.Value = true;
            FreezeStateChanged?.Invoke(true);
        }

        private void Unfreeze()
        {
            foreach (var modifier in modifiers)
            {
                modifier.timer.Resume();
            }
            RefreshScale();
            config.IsFrozenVar.Value = false;
            FreezeStateChanged?.Invoke(false);
        }

        protected override Mode InstanceMode => Mode.PersistAcrossScenes;

        private class Modifier
        {
            public int id;
            public Stopwatch timer;
            public float scale;
            public Action callback;
            public float? falloffTime;

            public float? currentFalloff
            {
                get
                {
                    if (!falloffTime.HasValue)
                    {
                        return null;
                    }

                    // InverseLerp clamps to 0..1, which keeps the Lerp in RefreshScale between
                    // scale and 1.
                    return Mathf.InverseLerp(0,falloffTime.Value,falloffTime.Value + timer.ElapsedSeconds);
                }
            }
        }

        [Serializable]
        public class ModifierPreset
        {
            public float scale = 0.5f;
            public float duration = 0.25f;
            public float falloffStart = 0.8f;
        }
    }
}
