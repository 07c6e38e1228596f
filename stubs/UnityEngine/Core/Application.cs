// Plain stand-in of the Unity engine API (core): Application and JsonUtility.
// persistentDataPath comes from the environment variable UNITY_PERSISTENT_DATA_PATH or is set by the host.
using System;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        LinuxPlayer = 13, PS4 = 25, XboxOne = 27, Switch = 32,
        GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38
    }

    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        static string dataPath_;
        public static event Action<bool> focusChanged;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused { get; private set; } = true;
        /// <summary>Settable by the host (stand-in only).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isConsolePlatform => platform == RuntimePlatform.PS4 || platform == RuntimePlatform.PS5 || platform == RuntimePlatform.Switch
            || platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.GameCoreXboxOne || platform == RuntimePlatform.GameCoreXboxSeries;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Settable by the host (stand-in only); defaults to $UNITY_PERSISTENT_DATA_PATH or ./PersistentData.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = dataPath_ ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
            set => dataPath_ = value;
        }
        public static string dataPath => Directory.GetCurrentDirectory();
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>As in Unity, every live behaviour gets OnApplicationQuit; the host stops running frames when it is done.</summary>
        public static void Quit() => Engine.SendToAll("OnApplicationQuit", null);
        /// <summary>Stand-in only: the window gains or loses focus.</summary>
        public static void SetFocus(bool focus)
        {
            if (isFocused == focus) return;
            isFocused = focus;
            focusChanged?.Invoke(focus);
            Engine.SendToAll("OnApplicationFocus", focus);
        }

        internal static void ResetState()
        {
            isFocused = true;
        }
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, UnitySerializer.Settings);
    }
}
