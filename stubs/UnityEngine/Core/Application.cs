// Stand-in for UnityEngine.Application and its enums: paths come from EngineLoop.Configure (or the
// repo's Assets/ folder and a temp folder), the platform is a Linux player on a local network,
// Quit/OpenURL are only recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9,
        Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17,
        MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19, WSAPlayerX64 = 19, MetroPlayerARM = 20,
        WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23, PSP2 = 24, PS4 = 25,
        PSM = 26, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30, tvOS = 31, Switch = 32,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42,
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum ApplicationInstallMode { Unknown = 0, Store = 1, DeveloperBuild = 2, Adhoc = 3, Enterprise = 4, Editor = 5 }
    public enum ApplicationSandboxType { Unknown = 0, NotSandboxed = 1, Sandboxed = 2, SandboxBroken = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        static string s_dataPath, s_persistentDataPath;
        static readonly List<string> s_openedUrls = new List<string>();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        public static event Action onBeforeRender;

        [Obsolete] public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
        [Obsolete] public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }

        [ThreadStatic] static bool s_inLogEvent;
        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            if (s_inLogEvent) return;   // a handler that logs does not recurse
            s_inLogEvent = true;
            try
            {
                logMessageReceivedThreaded?.Invoke(message, stackTrace, type);
                if (EngineLoop.IsMainThread) logMessageReceived?.Invoke(message, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[Exception] in log handler: " + e);
            }
            finally { s_inLogEvent = false; }
        }

        // ---- paths ----
        public static string dataPath
        {
            get { return s_dataPath ?? (s_dataPath = FindAssetsFolder()); }
            set { s_dataPath = value; }
        }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId, "persistent");
                }
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }
        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(Path.GetDirectoryName(persistentDataPath.TrimEnd('/', '\\')), "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string consoleLogPath { get { return ""; } }

        // the Assets folder beside Program.sln, found by walking up from the program's folder
        // (or else from the current folder)
        static string FindAssetsFolder()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "Program.sln"))) return Path.Combine(dir.FullName, "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }

        // ---- state ----
        public static bool isPlaying { get; internal set; } = true;
        public static bool isEditor { get { return false; } }
        public static bool isBatchMode { get { return true; } }
        public static bool isFocused { get; internal set; } = true;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isShowingSplashScreen { get { return false; } }
        [Obsolete] public static bool isLoadingLevel { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static string productName { get; set; } = "Program";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string identifier { get; set; } = "com.DefaultCompany.Program";
        [Obsolete] public static string bundleIdentifier { get { return identifier; } }
        public static string cloudProjectId { get { return ""; } }
        public static string buildGUID { get { return ""; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return false; } }
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Unknown; } }
        public static ApplicationSandboxType sandboxType { get { return ApplicationSandboxType.NotSandboxed; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static string absoluteURL { get { return ""; } }
        [Obsolete] public static int levelCount { get { return 1; } }
        [Obsolete] public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        [Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        // ---- recorded actions ----
        public static bool quitRequested { get; private set; }
        public static int quitExitCode { get; private set; }
        public static IList<string> openedUrls { get { return s_openedUrls; } }

        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            quitRequested = true;
            quitExitCode = exitCode;
        }
        public static void OpenURL(string url) { s_openedUrls.Add(url); }
        public static void CancelQuit() { quitRequested = false; }
        [Obsolete] public static void ExternalCall(string functionName, params object[] args) { }
        public static void Unload() { }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
        public static bool HasUserAuthorization(UserAuthorization mode) { return false; }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) { return false; }
        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }

        // called by the frame loop / tests
        internal static void RaiseLowMemory() { lowMemory?.Invoke(); }
        internal static bool RaiseWantsToQuit()
        {
            if (wantsToQuit == null) return true;
            foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return false;
            return true;
        }
        internal static void RaiseQuitting() { quitting?.Invoke(); }
        internal static void RaiseFocusChanged(bool focus) { isFocused = focus; focusChanged?.Invoke(focus); }
        internal static void ResetRecorded()
        {
            quitRequested = false;
            quitExitCode = 0;
            s_openedUrls.Clear();
        }
    }

    [Flags]
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
}
