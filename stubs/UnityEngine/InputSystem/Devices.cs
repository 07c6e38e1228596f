// Plain stand-in of the Unity Input System API: controls, devices (Gamepad and the XInput, DualShock, Switch pads) and the InputSystem device list with onDeviceChange.
// Stand-in only: controls and devices have public constructors and settable name/displayName; the host adds a pad with
// InputSystem.AddDevice(new DualShockGamepad()) or InputSystem.AddDevice<Gamepad>(). Gamepad keeps the last motor speeds
// (lowFrequencyMotorSpeed, highFrequencyMotorSpeed) for tests to read; no rumble is played.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange { Added, Removed }

    public class InputControl
    {
        string m_Path;

        public InputControl() { }

        public InputControl(string name, string displayName = null, InputDevice device = null)
        {
            this.name = name;
            this.displayName = displayName ?? name;
            this.device = device;
        }

        public string name { get; set; }
        public string displayName { get; set; }
        public InputDevice device { get; set; }
        public string path
        {
            get => m_Path ?? (device != null && !ReferenceEquals(device, this) ? $"{device.path}/{name}" : $"/{name}");
            set => m_Path = value;
        }

        public override string ToString() => $"{GetType().Name}:{path}";
    }

    public class InputDevice : InputControl
    {
        static int nextDeviceId = 1;

        public InputDevice()
        {
            name = GetType().Name;
            displayName = name;
            device = this;
            deviceId = nextDeviceId++;
        }

        public int deviceId { get; }
        public bool added { get; internal set; }

        /// <summary>Unity calls this when the device is used; here it is called when the device is added.</summary>
        public virtual void MakeCurrent() { }
        internal virtual void OnRemoved() { }
    }

    public class Gamepad : InputDevice
    {
        static readonly List<Gamepad> s_Gamepads = new List<Gamepad>();

        static Gamepad() => InputHooks.Ensure();

        public static Gamepad current { get; private set; }

        /// <summary>Stand-in only: the motor speeds last set by SetMotorSpeeds (0 after ResetHaptics).</summary>
        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }

        public virtual void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }

        public virtual void ResetHaptics() => SetMotorSpeeds(0f, 0f);

        public override void MakeCurrent()
        {
            current = this;
            if (!s_Gamepads.Contains(this)) s_Gamepads.Add(this);
        }

        internal override void OnRemoved()
        {
            s_Gamepads.Remove(this);
            if (current == this) current = s_Gamepads.LastOrDefault();
        }

        internal static void ResetState()
        {
            s_Gamepads.Clear();
            current = null;
        }
    }

    public static class InputSystem
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();

        static InputSystem() => InputHooks.Ensure();

        public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(s_Devices.ToArray());
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            if (!string.IsNullOrEmpty(name)) device.name = name;
            AddDevice(device);
            return device;
        }

        /// <summary>Adds the device (again, after a removal); a user that lost it gets it back (DeviceRegained).</summary>
        public static void AddDevice(InputDevice device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (device.added) return;
            s_Devices.Add(device);
            device.added = true;
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            Users.InputUser.OnDeviceAdded(device);
        }

        /// <summary>Removes the device; users paired with it lose it (InputUserChange.DeviceLost).</summary>
        public static void RemoveDevice(InputDevice device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (!device.added) return;
            s_Devices.Remove(device);
            device.added = false;
            device.OnRemoved();
            Users.InputUser.OnDeviceRemoved(device);
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        internal static void ResetState()
        {
            s_Devices.Clear();
            onDeviceChange = null;
            Gamepad.ResetState();
        }
    }
}

namespace UnityEngine.InputSystem.XInput
{
    public class XInputController : Gamepad
    {
        public XInputController() { displayName = "Xbox Controller"; }
    }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        public DualShockGamepad() { displayName = "PS4 Controller"; }
    }
}

namespace UnityEngine.InputSystem.Switch
{
    public class SwitchProControllerHID : Gamepad
    {
        public SwitchProControllerHID() { displayName = "Pro Controller"; }
    }
}
