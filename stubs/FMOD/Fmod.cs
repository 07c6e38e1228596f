// Plain stand-in of the FMOD Studio API (FMOD, FMOD.Studio): handles to events, instances, banks and buses that keep their state; no sound.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    /// <summary>
    /// Imitates FMOD Studio handles with static dictionaries keyed by counter-made handles; any
    /// event, bank or bus path resolves, and nothing is played.
    /// </summary>
    public enum RESULT { OK, ERR_EVENT_NOTFOUND, ERR_INVALID_HANDLE, ERR_INVALID_PARAM }

    public struct GUID : System.IEquatable<GUID>
    {
        public int Data1, Data2, Data3, Data4;
        public bool Equals(GUID other) => Data1 == other.Data1 && Data2 == other.Data2 && Data3 == other.Data3 && Data4 == other.Data4;
        public override bool Equals(object obj) => obj is GUID g && Equals(g);
        public override int GetHashCode() => System.HashCode.Combine(Data1, Data2, Data3, Data4);
        public static bool operator ==(GUID a, GUID b) => a.Equals(b);
        public static bool operator !=(GUID a, GUID b) => !a.Equals(b);
    }

    /// <summary>The state behind the handles: copies of a handle share it, as with the real library.</summary>
    internal static class FmodState
    {
        internal sealed class Instance
        {
            public System.IntPtr description;
            public Studio.PLAYBACK_STATE state = Studio.PLAYBACK_STATE.STOPPED;
            public bool released;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        internal sealed class Description
        {
            public string path;
            public readonly List<string> parameterNames = new List<string>();
        }

        internal sealed class Bus { public float volume = 1f; }

        static long nextHandle;
        internal static readonly Dictionary<System.IntPtr, Instance> instances = new Dictionary<System.IntPtr, Instance>();
        internal static readonly Dictionary<System.IntPtr, Description> descriptions = new Dictionary<System.IntPtr, Description>();
        internal static readonly Dictionary<System.IntPtr, Bus> buses = new Dictionary<System.IntPtr, Bus>();
        internal static readonly Dictionary<System.IntPtr, string> banks = new Dictionary<System.IntPtr, string>();
        internal static readonly Dictionary<string, System.IntPtr> byPath = new Dictionary<string, System.IntPtr>();
        internal static readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();
        internal static readonly List<string> parameterIds = new List<string>();

        static FmodState()
        {
            Engine.Resetting += () =>
            {
                instances.Clear(); descriptions.Clear(); buses.Clear(); banks.Clear(); byPath.Clear();
                globalParameters.Clear(); parameterIds.Clear();
            };
        }

        internal static System.IntPtr NewHandle() => new System.IntPtr(++nextHandle);

        static GUID GuidOf(string path)
        {
            var bytes = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(path ?? ""));
            return new GUID { Data1 = System.BitConverter.ToInt32(bytes, 0), Data2 = System.BitConverter.ToInt32(bytes, 4), Data3 = System.BitConverter.ToInt32(bytes, 8), Data4 = System.BitConverter.ToInt32(bytes, 12) };
        }

        /// <summary>Every path names an event: the description is made on first use and kept.</summary>
        internal static System.IntPtr DescriptionFor(string path)
        {
            string key = "event|" + path;
            if (byPath.TryGetValue(key, out var h)) return h;
            h = NewHandle();
            descriptions[h] = new Description { path = path };
            return byPath[key] = h;
        }

        internal static System.IntPtr BankFor(string path)
        {
            string key = "bank|" + path;
            if (byPath.TryGetValue(key, out var h) && banks.ContainsKey(h)) return h;
            h = NewHandle();
            banks[h] = path;
            return byPath[key] = h;
        }

        internal static System.IntPtr BusFor(string path)
        {
            string key = "bus|" + path;
            if (byPath.TryGetValue(key, out var h)) return h;
            h = NewHandle();
            buses[h] = new Bus();
            return byPath[key] = h;
        }

        internal static Studio.PARAMETER_DESCRIPTION ParameterDescription(string name)
        {
            int index = parameterIds.IndexOf(name);
            if (index < 0) { parameterIds.Add(name); index = parameterIds.Count - 1; }
            return new Studio.PARAMETER_DESCRIPTION { name = name, id = new Studio.PARAMETER_ID { data1 = (uint)index + 1 } };
        }

        internal static string ParameterName(Studio.PARAMETER_ID id)
        {
            int index = (int)id.data1 - 1;
            return index >= 0 && index < parameterIds.Count ? parameterIds[index] : null;
        }

        internal static GUID IdOfBank(string path) => GuidOf("bank:" + path);
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, STOPPED, STARTING }

    /// <summary>
    /// The real ID also has a data2 field; here data1 alone carries the registry index plus one.
    /// </summary>
    public struct PARAMETER_ID { public uint data1; }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public PARAMETER_ID id;
    }

    public struct USER_PROPERTY
    {
        /// <summary>
        /// Gives null here, while the real user property returns its stored string.
        /// </summary>
        public string stringValue() => null;
    }

    public struct EventInstance
    {
        public global::System.IntPtr handle;

        FmodState.Instance State => FmodState.instances.TryGetValue(handle, out var s) ? s : null;
        RESULT With(global::System.Action<FmodState.Instance> act)
        {
            var s = State;
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            act(s);
            return RESULT.OK;
        }

        public bool isValid() => State != null;
        public void clearHandle() => handle = global::System.IntPtr.Zero;

        /// <summary>
        /// Goes straight to PLAYING; the real instance passes through STARTING first.
        /// </summary>
        public RESULT start() => With(s => s.state = PLAYBACK_STATE.PLAYING);

        /// <summary>
        /// The mode is ignored: ALLOWFADEOUT stops at once here, whereas the real instance fades
        /// out before reaching STOPPED.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            var h = handle;
            return With(s =>
            {
                s.state = PLAYBACK_STATE.STOPPED;
                if (s.released) FmodState.instances.Remove(h);
            });
        }

        /// <summary>The instance goes away once it is stopped (at once when it is not playing).</summary>
        public RESULT release()
        {
            var h = handle;
            return With(s =>
            {
                s.released = true;
                if (s.state == PLAYBACK_STATE.STOPPED) FmodState.instances.Remove(h);
            });
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            var s = State;
            state = s?.state ?? PLAYBACK_STATE.STOPPED;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            var s = State;
            description = new EventDescription { handle = s?.description ?? global::System.IntPtr.Zero };
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>
        /// Accepts any name and adds it to the description's parameter list, unlike the real
        /// instance, which rejects a parameter its event does not define; ignoreseekspeed is
        /// ignored.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            var desc = State?.description ?? global::System.IntPtr.Zero;
            return With(s =>
            {
                s.parameters[name] = value;
                if (FmodState.descriptions.TryGetValue(desc, out var d) && !d.parameterNames.Contains(name)) d.parameterNames.Add(name);
            });
        }

        public RESULT getParameterByName(string name, out float value)
        {
            var s = State;
            value = 0f;
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        public global::System.IntPtr handle;

        FmodState.Description State => FmodState.descriptions.TryGetValue(handle, out var d) ? d : null;

        public void clearHandle() => handle = global::System.IntPtr.Zero;

        public RESULT createInstance(out EventInstance instance)
        {
            instance = default;
            if (State == null) return RESULT.ERR_INVALID_HANDLE;
            instance.handle = FmodState.NewHandle();
            FmodState.instances[instance.handle] = new FmodState.Instance { description = handle };
            return RESULT.OK;
        }

        public RESULT getPath(out string path)
        {
            path = State?.path;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>No event carries user properties here.</summary>
        public RESULT getUserProperty(string name, out USER_PROPERTY property)
        {
            property = default;
            return State == null ? RESULT.ERR_INVALID_HANDLE : RESULT.ERR_EVENT_NOTFOUND;
        }

        public RESULT getParameterDescriptionCount(out int count)
        {
            var d = State;
            count = d?.parameterNames.Count ?? 0;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getParameterDescriptionByIndex(int index, out PARAMETER_DESCRIPTION parameter)
        {
            var d = State;
            parameter = default;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            if (index < 0 || index >= d.parameterNames.Count) return RESULT.ERR_INVALID_PARAM;
            parameter = FmodState.ParameterDescription(d.parameterNames[index]);
            return RESULT.OK;
        }
    }

    public struct Bank
    {
        public global::System.IntPtr handle;

        public bool isValid() => FmodState.banks.ContainsKey(handle);

        /// <summary>The stand-in's banks hold no events.</summary>
        public RESULT getEventList(out EventDescription[] array)
        {
            array = global::System.Array.Empty<EventDescription>();
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>
        /// Derived from the path rather than read from a built bank, so the same path always gives
        /// the same ID.
        /// </summary>
        public RESULT getID(out GUID id)
        {
            id = FmodState.banks.TryGetValue(handle, out var path) ? FmodState.IdOfBank(path) : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT unload() => FmodState.banks.Remove(handle) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
    }

    public struct Bus
    {
        public global::System.IntPtr handle;

        FmodState.Bus State => FmodState.buses.TryGetValue(handle, out var b) ? b : null;

        public RESULT setVolume(float volume)
        {
            var b = State;
            if (b == null) return RESULT.ERR_INVALID_HANDLE;
            b.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            var b = State;
            volume = b?.volume ?? 0f;
            return b == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    /// <summary>The Studio system: every event, bank and bus path is found; global parameters keep their values.</summary>
    public struct System
    {
        /// <summary>
        /// Never fails: an unknown path gets a fresh bank handle, where the real system reports an
        /// error for a bank it has not loaded.
        /// </summary>
        public RESULT getBank(string path, out Bank bank)
        {
            bank = new Bank { handle = FmodState.BankFor(path) };
            return RESULT.OK;
        }

        /// <summary>
        /// Only null or empty paths fail; the real system returns ERR_EVENT_NOTFOUND for any path
        /// absent from the loaded banks.
        /// </summary>
        public RESULT getEvent(string path, out EventDescription description)
        {
            description = default;
            if (string.IsNullOrEmpty(path)) return RESULT.ERR_EVENT_NOTFOUND;
            description.handle = FmodState.DescriptionFor(path);
            return RESULT.OK;
        }

        public RESULT getBus(string path, out Bus bus)
        {
            bus = new Bus { handle = FmodState.BusFor(path) };
            return RESULT.OK;
        }

        /// <summary>
        /// Any non-empty name is accepted and registered, while the real system rejects a name that
        /// is not a defined global parameter.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
            FmodState.ParameterDescription(name);
            FmodState.globalParameters[name] = value;
            return RESULT.OK;
        }

        public RESULT setParameterByID(PARAMETER_ID id, float value, bool ignoreseekspeed = false)
        {
            string name = FmodState.ParameterName(id);
            return name == null ? RESULT.ERR_INVALID_PARAM : setParameterByName(name, value, ignoreseekspeed);
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
            FmodState.globalParameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            parameter = default;
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_EVENT_NOTFOUND;
            parameter = FmodState.ParameterDescription(name);
            return RESULT.OK;
        }
    }
}
