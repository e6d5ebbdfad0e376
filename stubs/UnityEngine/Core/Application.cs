// Stand-in for Unity's Application, Screen, Display, QualitySettings and SystemInfo; data lives under GAME_DATA_DIR.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, tvOS = 31 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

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
        public static string temporaryCachePath { get { string p = Path.Combine(dataDirectory, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get { return "com.standin.game"; } }
        public static string version { get { return "1.1"; } }
        public static string productName { get { return "game"; } }
        public static string companyName { get { return "stand-in"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { Engine.Quit(); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get { return 320f; } }
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public static Display[] displays { get { return new[] { main }; } }
        public int systemWidth { get { return 1080; } }
        public int systemHeight { get { return 1920; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
        public void Activate() { }
        public void SetRenderingResolution(int w, int h) { Screen.SetResolution(w, h, true); }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "standin-device"; } }
        public static string deviceModel { get { return "stand-in"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
    }
}

namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
