/*
 * Owns the game's input wrapper and PlayerInput, keeps the blackboard control-scheme variable in
 * step with the Input System's paired user, and raises a disconnect trigger for a while after a
 * device is lost. Input System user changes flow into ChangeControlScheme, which writes the scheme
 * id, refreshes the localized placeholder strings and then fires ControlSchemeChanged for UI
 * listeners. Locale changes refresh the same strings without firing the event. A DeviceLost change
 * swaps in a countdown timer that Update polls each frame into a tracked bool, whose callback
 * raises or lowers the disconnect trigger until ResetDisconnectTrigger replaces the timer.
 */
using System;
using System.Linq;
using FMODUnity;
using JammerTools.Common;
using LanraRen.Common;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using LanraRen.SteamIntegration;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.XInput;

namespace LanraRen.BloodlessGame.Input
{
    public class BloodlessInputManager : ConfigurableSingleton<BloodlessInputManager, BloodlessInputConfigs>
    {
        public event Action ControlSchemeChanged;

        private BloodlessInput input;
        private PlayerInput playerInput;
        private bool steamInputWorkaround = true;

        // Disconnect trigger
        private Timer unpairTimer;
        /// <summary>
        /// Mirrors whether the unpair countdown is still running; its change callback,
        /// OnUnpairTriggerChanged, drives the blackboard disconnect trigger.
        /// </summary>
        private TrackedVariable<bool> unpairTriggerActive;

        public BloodlessInput Input => input;

        public InputActionAsset InputActionAsset => config.inputActionAsset;

        protected override Mode InstanceMode => Mode.DestroyOnSceneChange;
        
        public ControlSchemeId ActiveControlScheme => config.controlSchemeVar.Value;

        public InputActionsDisplaySetBase ActiveInputDisplaySet => GetInputDisplaySet(ActiveControlScheme);

        public InputActionsDisplaySetBase GetInputDisplaySet(ControlSchemeId controlSchemeId)
            => config.displaySets[controlSchemeId];

        /// <summary>
        /// Uses the scheme already stored, unlike ChangeControlScheme, and fires no event.
        /// </summary>
        public void RefreshInputStrings() => config.controlSchemePlaceholderProvider?.RefreshStrings(ActiveControlScheme);

        /// <summary>
        /// Order matters: the scheme id is stored before the placeholder strings are rebuilt and
        /// before ControlSchemeChanged fires, so listeners that read ActiveControlScheme or
        /// ActiveInputDisplaySet see the new scheme.
        /// </summary>
        public void ChangeControlScheme(string schemeName)
        {
            var id = config.idsTable[schemeName];
            config.controlSchemeVar.RawValue = id;
            
            config.controlSchemePlaceholderProvider?.RefreshStrings(id);

            ControlSchemeChanged?.Invoke();
        }

        public void RefreshControlScheme()
        {
            // Only the first paired user is consulted; with no users, or a user with no scheme
            // set, nothing changes.
            if (InputUser.all.Count == 0)
                return;
            
            var inputUser = InputUser.all.First();
            if (inputUser.controlScheme.HasValue)
            {
                ChangeControlScheme(inputUser.controlScheme.Value.name);
            }
        }

        protected override void OnAwake()
        {
            input = new BloodlessInput();
            unpairTimer = Timer.CreateWithInfiniteElapsed(false);
            unpairTriggerActive = new TrackedVariable<bool>(false, OnUnpairTriggerChanged);
            
            // The workaround is on unless the command line holds -disableSteamInputWorkaround in
            // any letter case; only then is OnDeviceChange subscribed.
            steamInputWorkaround = !Environment.GetCommandLineArgs()
                .Contains("-disableSteamInputWorkaround", StringComparer.InvariantCultureIgnoreCase);
            if (steamInputWorkaround)
            {
                InputSystem.onDeviceChange += OnDeviceChange;
                Debug.Log("SteamInput workaround enabled.");
            }

            // The PlayerInput instance is parented to this object, so it is destroyed along with
            // the manager.
            playerInput = Instantiate(config.playerInputPrefab, transform);
            
            InputUser.onChange += OnInputUserChange;
            
            LocalizationSettings.Instance.OnSelectedLocaleChanged += OnLocaleChanged;
            RefreshInputStrings();
        }

        private void OnLocaleChanged(UnityEngine.Localization.Locale _)
        {
            config.controlSchemePlaceholderProvider?.RefreshStrings(ActiveControlScheme);
        }

        void OnInputUserChange(InputUser user, InputUserChange change, InputDevice device)
        {
            Debug.Log($"User {user.id} - event: {change} - device: {device}");

            if (change == InputUserChange.ControlSchemeChanged || change == InputUserChange.ControlsChanged)
                ChangeControlScheme(user.controlScheme.Value.name);

            if (change == InputUserChange.DeviceLost)
            {
                // Each lost device restarts a 5f countdown by replacing the timer; Update keeps
                // the disconnect trigger raised until the countdown reports it is over or
                // ResetDisconnectTrigger swaps the timer out.
                unpairTimer = Timer.CreateWithCountdown(5f, true);
            }
        }

        private void OnDeviceChange(InputDevice device, InputDeviceChange change)
        {
            // Acts only on an added XInput controller while the Steam integration manager exists
            // and reports Connected; then every other Gamepad device is removed from the Input
            // System.
            if (change == InputDeviceChange.Added
                && steamInputWorkaround && device is XInputController
                && MonoSingleton<SteamIntegrationManager>.HasInstance
                && MonoSingleton<SteamIntegrationManager>.Instance.Connected)
            {
                // Remove all other gamepads when an XInput controller is connected
                foreach (var dev in InputSystem.devices
                             .Where(dev => !ReferenceEquals(dev, device) && dev is Gamepad)
                             .ToList())
                {
                    // The device list was copied with ToList first so RemoveDevice does not change
                    // the collection being enumerated.
                    InputSystem.RemoveDevice(dev);
                }
            }
        }

        void Start()
        {
            // Enabling waits one frame. Enabling the asset turns on all its maps, so the map at
            // index 3 is disabled last to keep it off; moving that line before the Enable calls
            // would leave it enabled.
            Wait.OneFrameThenDo(() =>
            {
                config.inputActionAsset.Enable();
                config.inputActionAsset.actionMaps[0].Enable();
                input.Enable();
                
                config.inputActionAsset.actionMaps[3].Disable();
            });
        }
        
        void Update()
        {
            // Polled every frame: the trigger is active exactly while the current timer's
            // countdown is not over.
            unpairTriggerActive.Value = !unpairTimer.CoutdownOver; // set trigger
        }
        
        void OnDestroy()
        {
            InputUser.onChange -= OnInputUserChange;
            // Removing a handler that was never added does nothing, so this line also holds when
            // the workaround is off.
            InputSystem.onDeviceChange -= OnDeviceChange;
            LocalizationSettings.Instance.OnSelectedLocaleChanged -= OnLocaleChanged;
            config.inputActionAsset.actionMaps[0].Disable();

            // Setting false lets the tracked callback lower the disconnect trigger if it was still
            // raised when the manager goes away.
            unpairTriggerActive.Value = false;
        }
        
        /// <summary>
        /// The first argument is unused; only the new value decides between Raise and Lower.
        /// </summary>
        void OnUnpairTriggerChanged(bool a, bool value)
        {
            if (value)
                config.disconnectTriggerVar.Raise();
            else
                config.disconnectTriggerVar.Lower();
        }

        /// <summary>
        /// Replaces the countdown with the same kind of timer OnAwake starts with, so the next
        /// Update recomputes the trigger from it.
        /// </summary>
        public void ResetDisconnectTrigger() => unpairTimer = Timer.CreateWithInfiniteElapsed(false);

        //TEMP DEBUG
        void UIInputState() => Debug.Log($"input.UI: {input.UI.enabled}");
        void GameInputState() => Debug.Log($"input.UI: {input.Ingame.enabled}");
        void InputBaseState() => Debug.Log($"input.asset: {input.asset.enabled}");
    }
}
