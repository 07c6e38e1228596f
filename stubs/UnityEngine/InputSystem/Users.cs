// Plain stand-in of the Unity Input System API (Users): InputUser with paired devices, control scheme and onChange, and the PlayerInput component that owns one user while enabled.
// The host changes the scheme the real way: InputUser.all[0].ActivateControlScheme("Gamepad") or
// playerInput.SwitchCurrentControlScheme("Gamepad", pad); removing a paired device raises DeviceLost, adding it back DeviceRegained.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Users
{
    /// <summary>
    /// InputUser wraps a shared UserData record kept in a static list, so copies of one user
    /// compare equal and see the same pairings, and a user stays valid only while its record is in
    /// that list. Removing and re-adding a device moves it between the paired and lost lists. Every
    /// change reaches the onChange handlers through Notify, and each handler runs in its own try
    /// block.
    /// </summary>
    public enum InputUserChange
    {
        Added, Removed, DevicePaired, DeviceUnpaired, DeviceLost, DeviceRegained, AccountChanged, AccountNameChanged,
        AccountSelectionInProgress, AccountSelectionCanceled, AccountSelectionComplete, ControlSchemeChanged, ControlsChanged
    }

    public struct InputUser : IEquatable<InputUser>
    {
        public const uint InvalidId = 0;

        sealed class UserData
        {
            public uint id;
            public InputControlScheme? scheme;
            public IInputActionCollection actions;
            public readonly List<InputDevice> paired = new List<InputDevice>();
            public readonly List<InputDevice> lost = new List<InputDevice>();
        }

        static readonly List<UserData> s_Users = new List<UserData>();
        static uint s_NextId = 1;

        readonly UserData m_Data;
        InputUser(UserData data) => m_Data = data;

        static InputUser() => InputHooks.Ensure();

        public static ReadOnlyArray<InputUser> all => new ReadOnlyArray<InputUser>(s_Users.Select(u => new InputUser(u)).ToArray());
        public static event Action<InputUser, InputUserChange, InputDevice> onChange;

        public bool valid => m_Data != null && s_Users.Contains(m_Data);
        public uint id => valid ? m_Data.id : InvalidId;
        public int index => m_Data == null ? -1 : s_Users.IndexOf(m_Data);
        public InputControlScheme? controlScheme => m_Data?.scheme;

        /// <summary>Pairs the device with the user, creating a new user (Added) when the given one is not valid.</summary>
        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default)
        {
            if (!user.valid) user = CreateUser();
            // A null device only creates or returns the user here, while Unity throws
            // ArgumentNullException for it.
            if (device != null && !user.m_Data.paired.Contains(device))
            {
                user.m_Data.paired.Add(device);
                Notify(user, InputUserChange.DevicePaired, device);
            }
            return user;
        }

        public void AssociateActionsWithUser(IInputActionCollection actions) => Data().actions = actions;

        /// <summary>Activates the scheme of that name from the associated actions, or a scheme made from the name.</summary>
        public void ActivateControlScheme(string schemeName)
        {
            // A name that the associated actions lack, or a user with no actions at all, still
            // gets a scheme made from that name here, where Unity throws instead.
            var scheme = Data().actions?.controlSchemes.FirstOrDefault(s => string.Equals(s.name, schemeName, StringComparison.OrdinalIgnoreCase));
            ActivateControlScheme(scheme.HasValue && scheme.Value.name != null ? scheme.Value : new InputControlScheme(schemeName));
        }

        public void ActivateControlScheme(InputControlScheme scheme)
        {
            var data = Data();
            if (data.scheme.HasValue && data.scheme.Value.name == scheme.name) return;
            data.scheme = scheme;
            Notify(this, InputUserChange.ControlSchemeChanged, null);
        }

        public void UnpairDevice(InputDevice device)
        {
            var data = Data();
            if (!data.paired.Remove(device) && !data.lost.Remove(device)) return;
            Notify(this, InputUserChange.DeviceUnpaired, device);
        }

        public void UnpairDevices()
        {
            foreach (var d in Data().paired.ToList()) UnpairDevice(d);
            m_Data.lost.Clear();
        }

        public void UnpairDevicesAndRemoveUser()
        {
            if (!valid) return;
            UnpairDevices();
            s_Users.Remove(m_Data);
            Notify(this, InputUserChange.Removed, null);
        }

        internal static InputUser CreateUser()
        {
            var data = new UserData { id = s_NextId++ };
            s_Users.Add(data);
            var user = new InputUser(data);
            Notify(user, InputUserChange.Added, null);
            return user;
        }

        internal static void OnDeviceRemoved(InputDevice device)
        {
            foreach (var data in s_Users.ToList().Where(u => u.paired.Contains(device)))
            {
                data.paired.Remove(device);
                data.lost.Add(device);
                Notify(new InputUser(data), InputUserChange.DeviceLost, device);
            }
        }

        internal static void OnDeviceAdded(InputDevice device)
        {
            foreach (var data in s_Users.ToList().Where(u => u.lost.Contains(device)))
            {
                data.lost.Remove(device);
                data.paired.Add(device);
                Notify(new InputUser(data), InputUserChange.DeviceRegained, device);
            }
        }

        internal static void ResetState()
        {
            s_Users.Clear();
            onChange = null;
        }

        static void Notify(InputUser user, InputUserChange change, InputDevice device)
        {
            if (onChange == null) return;
            foreach (Action<InputUser, InputUserChange, InputDevice> h in onChange.GetInvocationList())
            {
                try { h(user, change, device); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        UserData Data()
        {
            if (!valid) throw new InvalidOperationException("The InputUser is not valid");
            return m_Data;
        }

        public bool Equals(InputUser other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object obj) => obj is InputUser other && Equals(other);
        public override int GetHashCode() => m_Data?.GetHashCode() ?? 0;
        public override string ToString() => valid ? $"User #{index}" : "<Invalid>";
    }
}

namespace UnityEngine.InputSystem
{
    using UnityEngine.InputSystem.Users;

    /// <summary>Owns one InputUser while enabled (Added on enable, Removed on disable); activates defaultControlScheme if set.</summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] InputActionAsset m_Actions;
        [SerializeField] string m_DefaultControlScheme;
        [NonSerialized] InputUser m_User;

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            if (!m_User.valid) return false;
            m_User.UnpairDevices();
            foreach (var d in devices ?? new InputDevice[0]) InputUser.PerformPairingWithDevice(d, m_User);
            m_User.ActivateControlScheme(controlScheme);
            return true;
        }

        /// <summary>
        /// No device is paired here; Unity's PlayerInput pairs devices for its user when it is
        /// enabled.
        /// </summary>
        void OnEnable()
        {
            m_User = InputUser.CreateUser();
            if (m_Actions != null) m_User.AssociateActionsWithUser(m_Actions);
            if (!string.IsNullOrEmpty(m_DefaultControlScheme)) m_User.ActivateControlScheme(m_DefaultControlScheme);
        }

        void OnDisable()
        {
            m_User.UnpairDevicesAndRemoveUser();
            m_User = default;
        }
    }
}
