/*
 * Shows an input action as a sprite icon chosen per platform. TryPerformSetup picks a platform
 * key: the running console's platform, else the platform family of the current gamepad, else
 * WindowsPlayer for keyboard-only play. When a gamepad is current it also swaps TextMesh Pro's
 * global default sprite asset to that gamepad family's button sprites. A missing icon returns
 * false so the base class can try the fallback set.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.Utils;
using LanraRen.SteamIntegration;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.Switch;

namespace LanraRen.BloodlessGame.Input
{
    [CreateAssetMenu(menuName = "Bloodless/Input/Input Display - Icon Set")]
    public class InputActionsIconDisplaySet : InputActionsDisplaySetBase
    {
        [SerializeField] private GenericDictionary<InputActionReference, Sprite> icons;
        [SerializeField] private GenericDictionary<RuntimePlatform, GenericDictionary<InputActionReference, Sprite>> platformIcons;

        [SerializeField] private TMP_SpriteAsset xboxSeriesSpriteButtons;
        [SerializeField] private TMP_SpriteAsset switchSpriteButtons;
        [SerializeField] private TMP_SpriteAsset pS5SpriteButtons;
        
        private const bool UseSwitchGamepadIconsOnSteamFeatureFlag = false;
        
        void OnValidate()
        {
            int count = icons.Count;
            RuntimePlatform[] indices = (RuntimePlatform[])Enum.GetValues(typeof(RuntimePlatform));
            foreach (var dic in platformIcons)
            {
                foreach (RuntimePlatform idx in indices)
                {
                    var count2 = dic.Key;
                }
            }
        }

        protected override bool TryPerformSetup(InputInstructionElement element)
        {
            var runtimePlatform = RuntimePlatform.WindowsPlayer; // default set
            if (Application.isConsolePlatform)
            {
                runtimePlatform = Application.platform;
            }
            else if (Gamepad.current != null)
            {
                SetTMPSpriteAsset(Gamepad.current);
                // Example: on desktop with a DualSense as Gamepad.current, the key becomes PS5,
                // and the icon comes from platformIcons[PS5] when that entry exists.
                runtimePlatform = GetGamepadParentPlatform(Gamepad.current);
            }
            
            // If platformIcons has an entry for the platform, the generic icons table is not
            // consulted at all; a missing action there goes straight to the fallback chain.
            var iconsTable = platformIcons.TryGetValue(runtimePlatform, out var dict)
                ? dict
                : icons;
            if (!iconsTable.TryGetValue(element.InputActionRef, out var iconSprite))
                return false;

            element.SetupAction(iconSprite);
            return true;
        }
        
        
        /// <summary>
        /// Writes TMP_Settings.defaultSpriteAsset, which is shared by every TextMesh Pro text that
        /// uses the default sprite asset, not just this element.
        /// </summary>
        private void SetTMPSpriteAsset(InputControl current)
        {
            if (IsPlayStationGamepad(current))
            {
                TMPro.TMP_Settings.defaultSpriteAsset = pS5SpriteButtons;
            }
            else if (IsSwitchGamepad(current))
            {
                TMPro.TMP_Settings.defaultSpriteAsset = switchSpriteButtons;
            }
            else
            {
                TMPro.TMP_Settings.defaultSpriteAsset = xboxSeriesSpriteButtons;
            }
        }
        
        /// <summary>
        /// PlayStation is checked before Switch; anything matching neither, including XInput pads,
        /// is treated as an Xbox Series pad.
        /// </summary>
        private static RuntimePlatform GetGamepadParentPlatform(InputControl gamepad)
        {
            if (IsPlayStationGamepad(gamepad))
            {
                return RuntimePlatform.PS5;
            }
            if (IsSwitchGamepad(gamepad))
            {
                return RuntimePlatform.Switch;
            }
            return RuntimePlatform.GameCoreXboxSeries;
        }

        private static bool IsSwitchGamepad(InputControl gamepad)
        {
            // Test for steam too
            bool IsConnectedThroughSteamInput()
            {
                return false;
            }
                
            return IsConnectedThroughSteamInput()
                   || gamepad is SwitchProControllerHID;
        }

        private static bool IsPlayStationGamepad(InputControl gamepad)
        {
            bool IsConnectedThroughSteamInput()
            {
                // Reads the Steam integration's view of the controller, so the PlayStation case
                // can hold even when the device is not a DualShockGamepad type.
                return MonoSingleton<SteamIntegrationManager>.Instance.GetControllerParentPlatform() == RuntimePlatform.PS5;
            }

            bool IsPS5Gamepad(InputControl a)
            {
                // Matches by exact device name or by a substring of the display name,
                // case-sensitive; for example a display name of "Wireless PS5 Controller" matches.
                return a.name.Equals("DualSenseGamepadPC", StringComparison.InvariantCulture)
                       || a.displayName.Contains("DualSense", StringComparison.InvariantCulture)
                       || a.displayName.Contains("PS5 Controller", StringComparison.InvariantCulture);
            }
            bool IsPS4Gamepad(InputControl b)
            {
                return b.name.Equals("DualShock4GamepadHID", StringComparison.InvariantCulture)
                       || b.displayName.Contains("DualShock", StringComparison.InvariantCulture)
                       || b.displayName.Contains("PS4 Controller", StringComparison.InvariantCulture);
            }

            // Short-circuit order: the DualShockGamepad type test runs first, then the Steam
            // query, then the name checks.
            return gamepad is DualShockGamepad
                   || IsConnectedThroughSteamInput()
                   || IsPS5Gamepad(gamepad)
                   || IsPS4Gamepad(gamepad);
        }
    }
}
