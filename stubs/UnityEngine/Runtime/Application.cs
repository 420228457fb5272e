// Stand-in for Unity's Application: Quit ends the stand-in's frame loop; persistentDataPath is kept across runs.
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
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static string identifier => "com.program.client";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            quitting?.Invoke();
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void ExternalCall(string functionName, params object[] args) => Debug.Log("ExternalCall: " + functionName);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
