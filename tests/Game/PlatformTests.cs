/*
 * Tests platform start-up and the version label. Adding PlatformIntegrationRunner must create the
 * Steam singleton on the next step, not at once. VersionLabel builds the widget and steps once so
 * it fills in its text. On console platforms the text comes from Version.txt in streaming assets;
 * on desktop it is empty.
 */
using System.IO;
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.SteamIntegration;
using TMPro;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class PlatformTests : EngineTest
    {
        static TextMeshProUGUI VersionLabel()
        {
            // The text component is added before the widget so the widget finds it when it starts.
            var go = new GameObject("Version");
            var label = go.AddComponent<TextMeshProUGUI>();
            go.AddComponent<VersionTextWidget>();
            Engine.Step();
            return label;
        }

        static string VersionFile => Path.Combine(Application.streamingAssetsPath, "Version.txt");

        [Fact]
        public void G15_RunnerStartsSteamIntegrationAndVersionTextShowsVersion()
        {
            new GameObject("Platform").AddComponent<PlatformIntegrationRunner>();
            Assert.False(MonoSingleton<SteamIntegrationManager>.HasInstance);
            Engine.Step();
            Assert.True(MonoSingleton<SteamIntegrationManager>.HasInstance);

            Directory.CreateDirectory(Application.streamingAssetsPath);
            File.WriteAllText(VersionFile, "1.4.2");
            // The platform is a settable value here; each test sets it back to LinuxPlayer and
            // deletes the file so later tests see desktop defaults.
            Application.platform = RuntimePlatform.PS5;
            try { Assert.Equal("1.4.2", VersionLabel().text); }
            finally { Application.platform = RuntimePlatform.LinuxPlayer; File.Delete(VersionFile); }
        }

        [Fact]
        public void VersionTextIsEmptyOnDesktopAndUnknownWhenConsoleFileIsMissing()
        {
            Assert.Equal("", VersionLabel().text);

            Application.platform = RuntimePlatform.Switch;
            // On a console with no Version.txt the label falls back to "unknown version".
            try { Assert.Equal("unknown version", VersionLabel().text); }
            finally { Application.platform = RuntimePlatform.LinuxPlayer; }
        }
    }
}
