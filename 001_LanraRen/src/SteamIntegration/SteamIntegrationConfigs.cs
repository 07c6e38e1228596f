/*
 * Holds a Steam game id and UnityEvents for overlay show and hide, created as an asset from the
 * editor menu.
 */
namespace LanraRen.SteamIntegration
{
    using UnityEngine;
    using UnityEngine.Events;

    [CreateAssetMenu(menuName = "Common/Integrations/Steam Integration Configs")]
    public class SteamIntegrationConfigs : ScriptableObject
    {
        public uint gameId;
        public UnityEvent overlayShowEvent;
        public UnityEvent overlayHideEvent;
    }
}
