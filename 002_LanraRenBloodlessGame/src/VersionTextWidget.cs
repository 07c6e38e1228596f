/*
 * Writes a version string into this object's TextMeshPro text. On console platforms Awake reads
 * Version.txt from streaming assets and keeps "unknown version" if reading fails. Elsewhere the
 * text is empty.
 */
using System;
using System.IO;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using TMPro;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class VersionTextWidget : MonoBehaviour
    {
        private const string VersionFileName = "Version.txt";

        string versionStr = "unknown version";

        private void Awake()
        {
            if(Application.isConsolePlatform)
            {
                try
                {
                    // A read failure only logs a warning, and the default text stays in place.
                    versionStr = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, VersionFileName));
                }
                catch(Exception ex)
                {
                    Debug.LogWarning($"VersionTextWidget: error reading {VersionFileName}: {ex}");
                }
            }
            else
            {
                versionStr = "";
            }
        }
        
        void Start()
        {
            GetComponent<TextMeshProUGUI>()?.SetText(versionStr);
        }
    }
}
