/*
 * Before the first scene loads, points QuickSave's file access at a Steam-based folder selector so
 * that save files go where that selector chooses.
 */
using CI.QuickSave.Core.Storage;
using LanraRen.SteamIntegration;
using UnityEngine;

namespace LanraRen.BloodlessGame.Utils
{
    public static class Installer
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded)]
        static void Install()
        {
            FileAccess.FolderSelector = new SteamFolderSelector();
        }

    }
}
