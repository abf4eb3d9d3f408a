// Stand-in for UnityEngine.Application and its enums: paths come from EngineLoop.Configure (or the
// repo's Assets/ folder and a temp folder), the platform is a Linux player on a local network,
// Quit is only recorded.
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

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        static string s_dataPath, s_persistentDataPath;
        static readonly List<string> s_openedUrls = new List<string>();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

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
                    // The stub uses a fresh folder under the system temp directory for each
                    // process, so saved data does not outlive the run. Unity uses a fixed folder
                    // for each application.
                    s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId, "persistent");
                }
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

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
        /// <summary>
        /// Always false in this stub, whereas Unity gives true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        /// <summary>
        /// The stub reports a Linux player unless a caller sets another value. In Unity this
        /// property is read-only and reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        /// <summary>
        /// The stub reports a local network unless set. Unity reports the device's real network
        /// state and has no setter.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        // ---- recorded actions ----
        public static bool quitRequested { get; private set; }
        public static int quitExitCode { get; private set; }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// The stub only records the request and exit code. Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit(int exitCode)
        {
            quitRequested = true;
            quitExitCode = exitCode;
        }
        public static void CancelQuit() { quitRequested = false; }

        internal static bool RaiseWantsToQuit()
        {
            if (wantsToQuit == null) return true;
            foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return false;
            return true;
        }
        internal static void RaiseQuitting() { quitting?.Invoke(); }
        internal static void ResetRecorded()
        {
            quitRequested = false;
            quitExitCode = 0;
            s_openedUrls.Clear();
        }
    }
}
