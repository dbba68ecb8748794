// Stand-in for UnityEngine.Application, Screen, SystemInfo and PlayerPrefs (Unity engine), written from their callers.
// The paths are folders under persistentDataPath; PlayerPrefs persist as JSON in <persistentDataPath>/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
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
        internal static void RaiseLowMemory() { LowMemoryCallback l = lowMemory; if (l != null) Engine.Guard(() => l()); }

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
                s_PersistentDataPath = value == null ? null : Path.GetFullPath(value);
                PlayerPrefs.DropCache();
            }
        }
        public static string temporaryCachePath { get { return Folder("Cache"); } }
        public static string dataPath { get { return Folder("Data"); } }
        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
        static string Folder(string name)
        {
            string p = Path.Combine(persistentDataPath, name);
            Directory.CreateDirectory(p);
            return p;
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; internal set; } = true;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static string cloudProjectId { get { return ""; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            Host.LastOpenedUrl = url;
        }
        public static void Quit() { Host.Quit(); }
        public static void Quit(int exitCode) { Host.Quit(); }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 540;
        public static int height { get; set; } = 960;
        public static float dpi { get; set; } = 320f;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; } = -2;
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { SetResolution(w, h, fullscreen); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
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
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static bool supportsVibration { get { return false; } }
        public static int maxTextureSize { get { return 4096; } }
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
        public static void DeleteAll() { lock (gate) s_Store = new Store(); }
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
