/*
 * Builds every input action in code when an instance is constructed, with no asset file behind it.
 * The constructor creates the asset, its two control schemes and its two maps, then adds each
 * action through AddAction and keeps it in a field. IngameActions and UIActions are small views
 * that read those fields back by name, so no string lookups happen at use time. Enable switches on
 * the whole asset. Each view can also enable or disable just its own map.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's own input actions (maps Ingame and UI), in the form of a wrapper generated from an
/// .inputactions asset, with the asset built in code and plain default bindings for the
/// Keyboard and Gamepad schemes. It is separate from BloodlessInputConfigs.inputActionAsset.
/// </summary>
public class BloodlessInput
{
    /// <summary>
    /// These strings serve as the scheme names and as the binding groups in AddAction. A binding
    /// belongs to the scheme whose name equals its group, so the two uses must stay equal.
    /// </summary>
    private const string KeyboardScheme = "Keyboard";
    private const string GamepadScheme = "Gamepad";

    /// <summary>
    /// Set once in the constructor. Enable and both views act on this instance.
    /// </summary>
    public InputActionAsset asset { get; }

    // Ingame
    private readonly InputActionMap m_Ingame;
    private readonly InputAction m_Ingame_Move;
    private readonly InputAction m_Ingame_Attack;
    private readonly InputAction m_Ingame_SimpleDash;
    private readonly InputAction m_Ingame_Sprint;
    private readonly InputAction m_Ingame_UseItem;
    private readonly InputAction m_Ingame_SpecialUse;
    private readonly InputAction m_Ingame_SwitchSpecialDown;
    private readonly InputAction m_Ingame_SwitchSpecialUp;
    private readonly InputAction m_Ingame_SwitchItemDown;
    private readonly InputAction m_Ingame_SwitchItemUp;
    private readonly InputAction m_Ingame_Inspect;

    // UI
    private readonly InputActionMap m_UI;
    private readonly InputAction m_UI_Submit;
    private readonly InputAction m_UI_Cancel;

    public BloodlessInput()
    {
        // Because the asset is created in memory, the bindings added below are its only defaults.
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = "BloodlessInput";
        asset.AddControlScheme(new InputControlScheme(KeyboardScheme));
        asset.AddControlScheme(new InputControlScheme(GamepadScheme));

        m_Ingame = asset.AddActionMap("Ingame");
        // Move passes no keyboard path, so the Keyboard scheme has no Move binding. As a Value
        // action with a Vector2 control, it reads the stick's position rather than presses.
        m_Ingame_Move = AddAction(m_Ingame, "Move", InputActionType.Value, "Vector2", "<Gamepad>/leftStick");
        m_Ingame_Attack = AddAction(m_Ingame, "Attack", InputActionType.Button, "Button", "<Gamepad>/buttonWest", "<Keyboard>/j");
        // South and east gamepad buttons are also bound to Submit and Cancel in the UI map. While
        // both maps are enabled, one press triggers the action in each map.
        m_Ingame_SimpleDash = AddAction(m_Ingame, "SimpleDash", InputActionType.Button, "Button", "<Gamepad>/buttonSouth", "<Keyboard>/space");
        m_Ingame_Sprint = AddAction(m_Ingame, "Sprint", InputActionType.Button, "Button", "<Gamepad>/leftTrigger", "<Keyboard>/leftShift");
        m_Ingame_UseItem = AddAction(m_Ingame, "UseItem", InputActionType.Button, "Button", "<Gamepad>/buttonNorth", "<Keyboard>/q");
        m_Ingame_SpecialUse = AddAction(m_Ingame, "SpecialUse", InputActionType.Button, "Button", "<Gamepad>/buttonEast", "<Keyboard>/k");
        // Specials switch with dpad right/left or keys 2/1, and items with dpad down/up or keys
        // 4/3. In each pair, the lower digit goes with Up.
        m_Ingame_SwitchSpecialDown = AddAction(m_Ingame, "SwitchSpecialDown", InputActionType.Button, "Button", "<Gamepad>/dpad/right", "<Keyboard>/2");
        m_Ingame_SwitchSpecialUp = AddAction(m_Ingame, "SwitchSpecialUp", InputActionType.Button, "Button", "<Gamepad>/dpad/left", "<Keyboard>/1");
        m_Ingame_SwitchItemDown = AddAction(m_Ingame, "SwitchItemDown", InputActionType.Button, "Button", "<Gamepad>/dpad/down", "<Keyboard>/4");
        m_Ingame_SwitchItemUp = AddAction(m_Ingame, "SwitchItemUp", InputActionType.Button, "Button", "<Gamepad>/dpad/up", "<Keyboard>/3");
        m_Ingame_Inspect = AddAction(m_Ingame, "Inspect", InputActionType.Button, "Button", "<Gamepad>/rightShoulder", "<Keyboard>/e");

        m_UI = asset.AddActionMap("UI");
        m_UI_Submit = AddAction(m_UI, "Submit", InputActionType.Button, "Button", "<Gamepad>/buttonSouth", "<Keyboard>/enter");
        m_UI_Cancel = AddAction(m_UI, "Cancel", InputActionType.Button, "Button", "<Gamepad>/buttonEast", "<Keyboard>/escape");
    }

    /// <summary>
    /// Adds an action with a gamepad binding and, when given, a keyboard binding.
    /// </summary>
    private static InputAction AddAction(InputActionMap map, string name, InputActionType type, string controlType,
        string gamepadPath, string keyboardPath = null)
    {
        // The expected control type, "Button" or "Vector2" here, tells the Input System what kind
        // of value the action reads.
        var action = map.AddAction(name, type, expectedControlType: controlType);
        action.AddBinding(gamepadPath, groups: GamepadScheme);
        // Only null skips the keyboard binding; an empty string would still add one.
        if (keyboardPath != null)
            action.AddBinding(keyboardPath, groups: KeyboardScheme);
        return action;
    }

    /// <summary>
    /// Turns on both maps together. Call a view's Disable afterwards to leave one of them off.
    /// </summary>
    public void Enable() => asset.Enable();

    /// <summary>
    /// Each access builds a new struct that holds only a reference to this wrapper, so every copy
    /// shares the same actions.
    /// </summary>
    public IngameActions Ingame => new IngameActions(this);

    public UIActions UI => new UIActions(this);

    public struct IngameActions
    {
        private readonly BloodlessInput m_Wrapper;

        public IngameActions(BloodlessInput wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Move => m_Wrapper.m_Ingame_Move;
        public InputAction Attack => m_Wrapper.m_Ingame_Attack;
        public InputAction SimpleDash => m_Wrapper.m_Ingame_SimpleDash;
        public InputAction Sprint => m_Wrapper.m_Ingame_Sprint;
        public InputAction UseItem => m_Wrapper.m_Ingame_UseItem;
        public InputAction SpecialUse => m_Wrapper.m_Ingame_SpecialUse;
        public InputAction SwitchSpecialDown => m_Wrapper.m_Ingame_SwitchSpecialDown;
        public InputAction SwitchSpecialUp => m_Wrapper.m_Ingame_SwitchSpecialUp;
        public InputAction SwitchItemDown => m_Wrapper.m_Ingame_SwitchItemDown;
        public InputAction SwitchItemUp => m_Wrapper.m_Ingame_SwitchItemUp;
        public InputAction Inspect => m_Wrapper.m_Ingame_Inspect;

        /// <summary>
        /// Reflects the map itself, so this is also true after the whole asset was enabled through
        /// Enable.
        /// </summary>
        public bool enabled => m_Wrapper.m_Ingame.enabled;

        /// <summary>
        /// Affects only the Ingame map; the UI map keeps its state.
        /// </summary>
        public void Enable() => m_Wrapper.m_Ingame.Enable();

        public void Disable() => m_Wrapper.m_Ingame.Disable();
    }

    public struct UIActions
    {
        private readonly BloodlessInput m_Wrapper;

        public UIActions(BloodlessInput wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Submit => m_Wrapper.m_UI_Submit;
        public InputAction Cancel => m_Wrapper.m_UI_Cancel;

        /// <summary>
        /// Reflects the UI map's own state, including when it was enabled through the asset-wide
        /// Enable.
        /// </summary>
        public bool enabled => m_Wrapper.m_UI.enabled;

        /// <summary>
        /// Affects only the UI map; the Ingame map keeps its state.
        /// </summary>
        public void Enable() => m_Wrapper.m_UI.Enable();

        public void Disable() => m_Wrapper.m_UI.Disable();
    }
}
