// Stand-in for UnityEngine: Time, Screen, Application, PlayerPrefs and Debug (log kept for the host).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen {
        /// <summary>
        /// The screen starts at 1280 by 720 and changes only when the host sets it, while Unity
        /// reports the real window size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public static class Application {
        public static RuntimePlatform platform => Engine.Platform;
        public static NetworkReachability internetReachability => Engine.InternetReachability;
        public static bool isEditor => false;

        public static string persistentDataPath {
            get {
                string p = Path.Combine(Path.GetTempPath(), "PopsicleFactoryData");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// OpenURL and Quit only write a log line here, while Unity opens the link and closes the
        /// player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class PlayerPrefs {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// Save does nothing, and values live only in memory for the process.
        /// </summary>
        public static void Save() { }
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public static class Debug {
        public static bool isDebugBuild => false;

        public static void Log(object message) => Engine.AddLog("[Log] " + Text(message));
        public static void LogWarning(object message) => Engine.AddLog("[Warning] " + Text(message));
        public static void LogError(object message) => Engine.AddLog("[Error] " + Text(message));
        public static void LogException(Exception exception) => Engine.AddLog($"[Exception] {exception.GetType().Name}: {exception.Message}");

        static string Text(object message) => message?.ToString() ?? "Null";
    }
}
