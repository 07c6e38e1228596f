// Working replacement of the Unity Input System API: InputAction with started/performed/canceled delivery, phases and per-frame queries.
// Stand-in only (not Unity API): the host presses an action with action.Press(value = 1, control = null),
// action.Release() and action.SetValue(Vector2, control = null). On an enabled action they raise the callbacks at once
// (Button: started+performed on press, canceled on release; Value: started+performed when it leaves zero, performed on
// each change, canceled back at zero); on a disabled action they do nothing.
// The frame query WasPerformedThisFrame compares with Time.frameCount: a press made between two Engine.Step calls counts for the next frame, as Unity reads input at frame start.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    [Serializable]
    public sealed class InputAction
    {
        public const float DefaultPressPoint = 0.5f;

        [SerializeField] internal string m_Name;
        [SerializeField] internal InputActionType m_Type;
        [SerializeField] internal string m_ExpectedControlType;
        [SerializeField] internal string m_Id;
        [SerializeField] internal InputBinding[] m_SingletonActionBindings;
        [NonSerialized] internal InputActionMap m_ActionMap;

        [NonSerialized] bool isEnabled;
        [NonSerialized] InputActionPhase currentPhase = InputActionPhase.Disabled;
        [NonSerialized] Vector2 value;
        [NonSerialized] bool valueIsVector;
        [NonSerialized] InputControl control, defaultControl;
        [NonSerialized] int performedFrame = -1;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        static InputAction() => InputHooks.Ensure();

        public InputAction() : this(null) { }

        public InputAction(string name = null, InputActionType type = default, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Name = name;
            m_Type = type;
            m_ExpectedControlType = expectedControlType;
            m_Id = Guid.NewGuid().ToString();
            m_SingletonActionBindings = string.IsNullOrEmpty(binding)
                ? new InputBinding[0]
                : new[] { new InputBinding(binding, name, null, processors, interactions) };
        }

        public string name => m_Name;
        public Guid id
        {
            get
            {
                if (!Guid.TryParse(m_Id, out var g)) { g = Guid.NewGuid(); m_Id = g.ToString(); }
                return g;
            }
        }
        public InputActionMap actionMap => m_ActionMap;
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(
            m_ActionMap != null ? m_ActionMap.BindingsOf(this) : (m_SingletonActionBindings ?? new InputBinding[0]));
        public bool enabled => isEnabled;
        bool inProgress => currentPhase == InputActionPhase.Started || currentPhase == InputActionPhase.Performed;

        public void Enable()
        {
            if (isEnabled) return;
            isEnabled = true;
            currentPhase = InputActionPhase.Waiting;
        }

        public void Disable()
        {
            if (!isEnabled) return;
            var wasActive = inProgress;
            value = Vector2.zero;
            if (wasActive) Raise(canceled, InputActionPhase.Canceled);
            isEnabled = false;
            currentPhase = InputActionPhase.Disabled;
        }

        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(isEnabled ? value : Vector2.zero, valueIsVector);

        /// <summary>
        /// The press point here is fixed at 0.5, while Unity reads the button press point from its
        /// input settings, where 0.5 is only the default.
        /// </summary>
        public bool IsPressed() => isEnabled && value.magnitude >= DefaultPressPoint;
        public bool WasPerformedThisFrame() => performedFrame == Time.frameCount;

        public override string ToString() => m_ActionMap != null ? $"{m_ActionMap.name}/{m_Name}" : m_Name ?? "<Unnamed>";

        // ----- stand-in only: the host drives the action -----

        /// <summary>Stand-in only: presses the action's control with the given strength (1 = fully pressed).</summary>
        public bool Press(float amount = 1f, InputControl control = null) => Apply(new Vector2(amount, 0f), false, control);
        /// <summary>Stand-in only: releases the action's control (value back to zero).</summary>
        public bool Release() => Apply(Vector2.zero, valueIsVector, null);
        /// <summary>Stand-in only: sets a 2D value (a stick or WASD); zero releases.</summary>
        public bool SetValue(Vector2 newValue, InputControl control = null) => Apply(newValue, true, control);

        bool Apply(Vector2 newValue, bool isVector, InputControl source)
        {
            if (!isEnabled) return false;
            if (source != null) control = source;
            else if (control == null || newValue != Vector2.zero && value == Vector2.zero) control = DefaultControl();
            bool changed = newValue != value;
            value = newValue;
            valueIsVector = isVector;
            float m = newValue.magnitude;

            switch (m_Type)
            {
                case InputActionType.Button:
                    if (m > 0f && currentPhase == InputActionPhase.Waiting) Raise(started, InputActionPhase.Started);
                    if (m >= DefaultPressPoint && currentPhase == InputActionPhase.Started) Perform();
                    if (m <= 0f && inProgress) Cancel();
                    break;
                case InputActionType.Value:
                    if (m > 0f && currentPhase == InputActionPhase.Waiting) { Raise(started, InputActionPhase.Started); Perform(); }
                    else if (m > 0f && changed) Perform();
                    else if (m <= 0f && inProgress) Cancel();
                    break;
                default:
                    if (changed || m > 0f) Perform();
                    break;
            }
            return true;
        }

        void Perform()
        {
            performedFrame = InputHooks.InputFrame;
            Raise(performed, InputActionPhase.Performed);
        }

        void Cancel()
        {
            Raise(canceled, InputActionPhase.Canceled);
            currentPhase = isEnabled ? InputActionPhase.Waiting : InputActionPhase.Disabled;
        }

        void Raise(Action<CallbackContext> handlers, InputActionPhase newPhase)
        {
            currentPhase = newPhase;
            if (handlers == null) return;
            var ctx = new CallbackContext(this, control, newPhase, value, valueIsVector);
            foreach (Action<CallbackContext> h in handlers.GetInvocationList())
            {
                // Unity logs exceptions thrown by action callbacks and goes on with the next one.
                try { h(ctx); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>
        /// Unity resolves bindings against real device controls. This stub makes one control from
        /// the first non-empty binding path (or the action name) and keeps it. For example,
        /// "&lt;Keyboard&gt;/space" gives a control named "space" shown as "Space".
        /// </summary>
        InputControl DefaultControl()
        {
            if (defaultControl != null) return defaultControl;
            var path = bindings.Select(b => b.path).FirstOrDefault(p => !string.IsNullOrEmpty(p)) ?? m_Name ?? "control";
            var part = path.Substring(path.LastIndexOf('/') + 1);
            var display = part.Length > 0 ? char.ToUpperInvariant(part[0]) + part.Substring(1) : part;
            return defaultControl = new InputControl(part, display) { path = path };
        }

        /// <summary>
        /// Unlike Unity, which throws InvalidOperationException when the requested value type does
        /// not match the control, this stub converts: a 2D value read as float, double or int gives
        /// its magnitude, bool compares the magnitude with 0.5, and any other type gives default.
        /// </summary>
        internal static TValue Convert<TValue>(Vector2 v, bool isVector) where TValue : struct
        {
            var t = typeof(TValue);
            object r;
            if (t == typeof(Vector2)) r = v;
            else if (t == typeof(float)) r = isVector ? v.magnitude : v.x;
            else if (t == typeof(double)) r = (double)(isVector ? v.magnitude : v.x);
            else if (t == typeof(bool)) r = v.magnitude >= DefaultPressPoint;
            else if (t == typeof(int)) r = (int)(isVector ? v.magnitude : v.x);
            else if (t == typeof(Vector3)) r = new Vector3(v.x, v.y, 0f);
            else return default;
            return (TValue)r;
        }

        public struct CallbackContext
        {
            readonly InputAction m_Action;
            readonly InputControl m_Control;
            readonly InputActionPhase m_Phase;
            readonly Vector2 m_Value;
            readonly bool m_IsVector;

            internal CallbackContext(InputAction action, InputControl control, InputActionPhase phase, Vector2 value, bool isVector)
            {
                m_Action = action; m_Control = control; m_Phase = phase; m_Value = value; m_IsVector = isVector;
            }

            public InputAction action => m_Action;
            public InputControl control => m_Control;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Value, m_IsVector);
            public override string ToString() => $"{{ action={m_Action} phase={m_Phase} value={(m_IsVector ? (object)m_Value : m_Value.x)} }}";
        }
    }

    /// <summary>Frame bookkeeping and static-state reset, hooked to the engine stand-in's frame loop.</summary>
    internal static class InputHooks
    {
        static bool betweenFrames = true;

        static InputHooks()
        {
            Engine.FrameStarted += () => betweenFrames = false;
            Engine.UpdateFinished += () => betweenFrames = true;
            Engine.Resetting += () =>
            {
                betweenFrames = true;
                InputSystem.ResetState();
                Users.InputUser.ResetState();
            };
        }

        internal static void Ensure() { }

        /// <summary>The frame a state change counts for: the next one when made between frames (or in LateUpdate).</summary>
        internal static int InputFrame => betweenFrames ? Time.frameCount + 1 : Time.frameCount;
    }
}
