/*
 * Reads the SteamIntegrationManager singleton's Instance when this component starts; nothing else
 * is done with the value.
 */
using LanraRen.Basics;
using LanraRen.SteamIntegration;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class PlatformIntegrationRunner : MonoBehaviour
    {
        private void Start()
        {
            //initialize necessary platform integrations
            var intManager = MonoSingleton<SteamIntegrationManager>.Instance;
        }
    }
}
