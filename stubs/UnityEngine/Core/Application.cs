// Stand-in for Unity's Application, Screen, Display, QualitySettings and Cursor; data lives under GAME_DATA_DIR.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, tvOS = 31 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German, Indonesian = 20, Italian, Japanese, Korean, Portuguese = 27, Russian = 29, Spanish = 33, ChineseSimplified = 40, ChineseTraditional }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string trace, LogType type) { logMessageReceived?.Invoke(text, trace, type); }

        // The folder named by GAME_DATA_DIR holds the player prefs file and persistentDataPath.
        public static string dataDirectory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string persistentDataPath { get { string p = Path.Combine(dataDirectory, "persistent"); Directory.CreateDirectory(p); return p; } }
        public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string identifier { get { return "com.standin.game"; } }
        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Here Quit sends OnApplicationQuit through Engine.Quit and sets Engine.quitRequested,
        /// which ends Engine.Run; Unity closes the player instead.
        /// </summary>
        public static void Quit() { Engine.Quit(); }
        /// <summary>
        /// This only logs the URL, unlike Unity, which opens it with the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// This is a fixed value, while Unity reports the device's DPI, or 0 when it cannot tell.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth { get { return 1080; } }
        public int systemHeight { get { return 1920; } }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }
}

namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
