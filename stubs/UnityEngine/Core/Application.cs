// Plain stand-in of the Unity engine API (core): Application, PlayerPrefs and JsonUtility.
// persistentDataPath comes from the environment variable UNITY_PERSISTENT_DATA_PATH or is set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32,
        GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38
    }

    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        static string dataPath_;
        public static event Action<bool> focusChanged;
        public static event Action quitting;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused { get; private set; } = true;
        public static bool isBatchMode => true;
        /// <summary>Settable by the host (stand-in only).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isConsolePlatform => platform == RuntimePlatform.PS4 || platform == RuntimePlatform.PS5 || platform == RuntimePlatform.Switch
            || platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.GameCoreXboxOne || platform == RuntimePlatform.GameCoreXboxSeries;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>Stand-in only: true once Quit was called (the host then stops running frames and calls Engine.Shutdown).</summary>
        public static bool HasQuit { get; private set; }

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
        public static string temporaryCachePath => Path.GetTempPath();

        public static void Quit() => Quit(0);
        // The host ends the run when it sees HasQuit: Engine.Shutdown then sends OnApplicationQuit.
        public static void Quit(int exitCode) => HasQuit = true;
        internal static void RaiseQuitting() => quitting?.Invoke();
        /// <summary>Stand-in only: the window gains or loses focus.</summary>
        public static void SetFocus(bool focus)
        {
            if (isFocused == focus) return;
            isFocused = focus;
            focusChanged?.Invoke(focus);
            Engine.SendToAll("OnApplicationFocus", focus);
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        internal static void ResetState()
        {
            HasQuit = false;
            isFocused = true;
            PlayerPrefs.Reload();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values => values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        internal static void Reload() => values = null;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnitySerializer.Settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, UnitySerializer.Settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, UnitySerializer.Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, UnitySerializer.Settings);
    }
}
