// Stand-in for UnityEngine.Application, Screen, SystemInfo and PlayerPrefs (Unity engine), written from their callers.
// persistentDataPath is a setting (see below); PlayerPrefs persist as JSON in <persistentDataPath>/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Device and player facts are plain static values here, several of them settable where Unity's
    /// are read-only, and PlayerPrefs live in one JSON file that is loaded on first use and written
    /// by Save.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        static string s_PersistentDataPath;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback t = logMessageReceivedThreaded;
            if (t != null) try { t(condition, stackTrace, type); } catch (Exception) { }
            LogCallback h = logMessageReceived;
            if (h != null) try { h(condition, stackTrace, type); } catch (Exception) { }
        }
        internal static void RaiseQuitting() { Action q = quitting; if (q != null) Engine.Guard(q); }
        internal static void RaiseFocus(bool focus) { Action<bool> f = focusChanged; if (f != null) Engine.Guard(() => f(focus)); }

        // Stand-in setting: defaults to the env var PERSISTENT_DATA_PATH, else ./PersistentData.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "PersistentData" : env);
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set
            {
                // Unlike Unity, where this path is read-only, it can be set; setting it drops the
                // cached PlayerPrefs and device id, so both are read again from the new folder.
                s_PersistentDataPath = value == null ? null : Path.GetFullPath(value);
                PlayerPrefs.DropCache();
            }
        }
        /// <summary>
        /// These are fixed values, whereas Unity reports whether it runs in the Editor and in Play
        /// mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Unlike Unity, no browser opens: the URL is logged and kept in Host.LastOpenedUrl.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            Host.LastOpenedUrl = url;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable, with fixed defaults; Unity's width and height are read-only and
        /// report the real screen.
        /// </summary>
        public static int width { get; set; } = 540;
        public static int height { get; set; } = 960;
    }

    public static class SystemInfo
    {
        static string s_DeviceId;

        // Stable per persistentDataPath: kept in a file there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId != null) return s_DeviceId;
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(file)) s_DeviceId = File.ReadAllText(file).Trim();
                else
                {
                    s_DeviceId = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, s_DeviceId);
                }
                return s_DeviceId;
            }
        }
        internal static void DropCache() { s_DeviceId = null; }
        public static string deviceModel { get { return "Headless"; } }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store s_Store;
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void DropCache() { lock (gate) s_Store = null; SystemInfo.DropCache(); }

        static Store Data
        {
            get
            {
                if (s_Store != null) return s_Store;
                string file = FilePath;
                Store s = null;
                if (File.Exists(file))
                {
                    try { s = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)); }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message); }
                }
                s_Store = s ?? new Store();
                return s_Store;
            }
        }

        public static void SetInt(string key, int value) { lock (gate) { Remove(key); Data.ints[key] = value; } }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (gate) return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { lock (gate) { Remove(key); Data.floats[key] = value; } }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (gate) return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static void SetString(string key, string value) { lock (gate) { Remove(key); Data.strings[key] = value ?? ""; } }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (gate) return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (gate) return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) Remove(key); }
        public static void Save()
        {
            lock (gate)
            {
                if (s_Store == null) return;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Store, Formatting.Indented));
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }
    }
}
