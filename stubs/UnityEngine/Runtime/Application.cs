// Stand-in for Unity's Application: Quit ends the stand-in's frame loop; persistentDataPath is kept across runs, the other folders are temp folders.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        internal static void RaiseLog(string text, string trace, LogType type)
        {
            logMessageReceived?.Invoke(text, trace, type);
            logMessageReceivedThreaded?.Invoke(text, trace, type);
        }

        static string dataRoot;
        static string Folder(string name)
        {
            dataRoot = dataRoot ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
            string p = Path.Combine(dataRoot, name);
            Directory.CreateDirectory(p);
            return p;
        }
        static string persistentPath;
        /// <summary>The player's data, kept across runs where Unity keeps it (~/.config/unity3d/company/product); a host (the tests)
        /// may point it at a folder of its own, whose PlayerPrefs are then read as at a start.</summary>
        public static string persistentDataPath
        {
            get
            {
                persistentPath = persistentPath ?? Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "Program", "Program");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; PlayerPrefs.Forget(); }
        }
        public static string temporaryCachePath => Folder("cache");
        public static string dataPath => Folder("data");
        public static string streamingAssetsPath => Folder("StreamingAssets");
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static string unityVersion => "stand-in";
        public static string identifier => "com.program.client";
        public static string productName => "Program";
        public static string companyName => "Program";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string absoluteURL => "";
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            quitting?.Invoke();
            EngineLoop.QuitRequested = true;
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void ExternalCall(string functionName, params object[] args) => Debug.Log("ExternalCall: " + functionName);
        public static void ExternalEval(string script) { }
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum SystemLanguage { Chinese = 6, English = 10, Indonesian = 26, Japanese = 22, Korean = 23, Thai = 36, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
}
