/*
 * Editor-created settings asset that gathers the input setup in one place: the input action asset,
 * a PlayerInput prefab, shared variables for the active control scheme and a disconnect flag, and
 * tables that map control schemes to ids and display sets.
 */
using JetBrains.Annotations;
using LanraRen.Blackboards;
using LanraRen.Common.Utils;
using LanraRen.External;
using LanraRen.SteamIntegration;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;

namespace LanraRen.BloodlessGame.Input
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Input Manager")]
    public class BloodlessInputConfigs : ScriptableObject
    {
        public InputActionAsset inputActionAsset;
        public PlayerInput playerInputPrefab;

        public ControlSchemeIdVar controlSchemeVar;
        public FlagVariable disconnectTriggerVar;
        /// <summary>
        /// Maps string keys to control scheme ids.
        /// </summary>
        public GenericDictionary<string, ControlSchemeId> idsTable;
        public ControlSchemePlaceholderProvider controlSchemePlaceholderProvider;
        /// <summary>
        /// Maps each control scheme id to the display set used for it.
        /// </summary>
        public GenericDictionary<ControlSchemeId, InputActionsDisplaySetBase> displaySets;
    }
}
