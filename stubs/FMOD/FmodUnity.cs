// Plain stand-in of the FMOD for Unity integration (FMODUnity): RuntimeManager, emitters, listener and parameter triggers that keep their state; no sound.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// Mimics the FMOD for Unity components on top of the FMOD stub, so emitters and triggers only
    /// change stored state and play nothing.
    /// </summary>
    public enum EmitterGameEvent
    {
        None, ObjectStart, ObjectDestroy, TriggerEnter2D, TriggerExit2D, ObjectEnable, ObjectDisable
    }

    [AttributeUsage(AttributeTargets.Field)] public class EventRefAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Field)] public class ParamRefAttribute : PropertyAttribute { }

    [Serializable]
    public class ParamRef
    {
        [ParamRef] public string Name;
        public float Value;
    }

    [Serializable]
    public class EmitterRef
    {
        public StudioEventEmitter Target;
        public ParamRef[] Params;
    }

    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path) : base("FMOD event not found: " + path) { }
    }

    public static class RuntimeManager
    {
        /// <summary>
        /// A default struct stands in for the live system; this works only because the stub system
        /// keeps its state in static tables.
        /// </summary>
        public static FMOD.Studio.System StudioSystem => default;

        public static EventDescription GetEventDescription(string path)
        {
            if (StudioSystem.getEvent(path, out var description) != RESULT.OK) throw new EventNotFoundException(path);
            return description;
        }

        public static EventInstance CreateInstance(string path)
        {
            GetEventDescription(path).createInstance(out var instance);
            return instance;
        }

        /// <summary>A one-shot starts and is gone at once: no sound, nothing to keep. An event that is not found is a warning, and play goes on.</summary>
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            EventInstance instance;
            try { instance = CreateInstance(path); }
            catch (EventNotFoundException e)
            {
                Debug.LogWarning("[FMOD] " + e.Message);
                return;
            }
            // The position is ignored here; the real call sets the instance's 3D position before
            // starting.
            instance.start();
            instance.stop(STOP_MODE.IMMEDIATE);
            instance.release();
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject) => PlayOneShot(path, gameObject != null ? gameObject.transform.position : default);

        /// <summary>
        /// Never throws: the stub system finds every bus, whereas the real manager throws when the
        /// bus is missing.
        /// </summary>
        public static Bus GetBus(string path)
        {
            StudioSystem.getBus(path, out var bus);
            return bus;
        }
    }

    /// <summary>Turns the object's messages into game events for HandleGameEvent.</summary>
    public abstract class EventHandler : MonoBehaviour
    {
        public string CollisionTag = "";

        protected virtual void Start() => HandleGameEvent(EmitterGameEvent.ObjectStart);
        protected virtual void OnDestroy() => HandleGameEvent(EmitterGameEvent.ObjectDestroy);
        void OnEnable() => HandleGameEvent(EmitterGameEvent.ObjectEnable);
        void OnDisable() => HandleGameEvent(EmitterGameEvent.ObjectDisable);

        void OnTriggerEnter2D(Collider2D other)
        {
            if (Matches(other)) HandleGameEvent(EmitterGameEvent.TriggerEnter2D);
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (Matches(other)) HandleGameEvent(EmitterGameEvent.TriggerExit2D);
        }

        bool Matches(Component other) => string.IsNullOrEmpty(CollisionTag) || other != null && other.CompareTag(CollisionTag);

        protected abstract void HandleGameEvent(EmitterGameEvent gameEvent);
    }

    public class StudioEventEmitter : EventHandler
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public bool AllowFadeout = true;
        public bool TriggerOnce;
        public ParamRef[] Params = new ParamRef[0];

        EventInstance instance;
        string instancePath;
        bool hasTriggered;

        public EventInstance EventInstance => instance;
        public bool IsActive { get; private set; }

        protected override void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent) Play();
            if (StopEvent == gameEvent) Stop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.IMMEDIATE);
                instance.release();
            }
        }

        public void Play()
        {
            if (TriggerOnce && hasTriggered) return;
            if (string.IsNullOrEmpty(Event)) return;
            if (instance.isValid() && instancePath != Event)
            {
                instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
                instance.release();
            }
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(Event);
                instancePath = Event;
            }
            foreach (var p in Params) if (p != null && !string.IsNullOrEmpty(p.Name)) instance.setParameterByName(p.Name, p.Value);
            instance.start();
            hasTriggered = true;
            IsActive = true;
        }

        public void Stop()
        {
            IsActive = false;
            if (!instance.isValid()) return;
            instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
            instance.release();
            instance.clearHandle();
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            var list = new List<ParamRef>(Params ?? new ParamRef[0]);
            var param = list.Find(p => p != null && p.Name == name);
            if (param == null)
            {
                param = new ParamRef { Name = name };
                list.Add(param);
                Params = list.ToArray();
            }
            param.Value = value;
            if (instance.isValid()) instance.setParameterByName(name, value, ignoreseekspeed);
        }

        public bool IsPlaying()
        {
            if (!instance.isValid()) return false;
            instance.getPlaybackState(out var state);
            return state != PLAYBACK_STATE.STOPPED;
        }
    }

    /// <summary>
    /// Does nothing here; the real listener reports its object's position to FMOD every frame.
    /// </summary>
    public class StudioListener : MonoBehaviour
    {
        public GameObject attenuationObject;
    }

    /// <summary>Sets the given parameters on the given emitters.</summary>
    public class StudioParameterTrigger : EventHandler
    {
        public EmitterRef[] Emitters = new EmitterRef[0];
        public EmitterGameEvent TriggerEvent;

        protected override void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (TriggerEvent == gameEvent) TriggerParameters();
        }

        public void TriggerParameters()
        {
            foreach (var e in Emitters)
                if (e?.Target != null && e.Params != null)
                    foreach (var p in e.Params) e.Target.SetParameter(p.Name, p.Value);
        }
    }

    /// <summary>Sets one global parameter to its value.</summary>
    public class StudioGlobalParameterTrigger : EventHandler
    {
        [ParamRef] public string parameter;
        public float value;
        public EmitterGameEvent TriggerEvent;

        protected override void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (TriggerEvent == gameEvent) TriggerParameters();
        }

        public void TriggerParameters() => RuntimeManager.StudioSystem.setParameterByName(parameter, value);
    }
}
