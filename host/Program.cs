// The engine's part of the program: points the engine stand-in at the Assets folder, creates the
// start object (Launcher.Start, which renames itself "[Main]") and runs frames with the engine's
// fixed step until the launch ends: Game.Main.Create of the hot-fix assembly ran, or the hot-fix
// file was not found. After Create it runs the game on, as the engine does, until the program
// quits (Application.Quit, unless a wantsToQuit handler refuses) or the frame limit passes, then
// sends the quit messages and ends the process. The log goes to standard output.
//   dotnet run --project host [-- <Assets folder> [<frame limit>]]
using System;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;
using UnityEngine;

namespace Host
{
    public enum LaunchResult
    {
        /// <summary>The script domain was built and Game.Main.Create was called.</summary>
        Started,
        /// <summary>StreamingAssets/EnCodeHotCode.bytes is missing ("dll path is not find").</summary>
        NoHotFix,
        /// <summary>The frame limit passed first (also when the hot-fix file did not load).</summary>
        TimedOut,
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string assets = args.Length > 0 ? args[0] : null;
            int maxFrames = args.Length > 1 ? int.Parse(args[1]) : 3600;
            LaunchResult result = Launch(assets, maxFrames);
            Console.WriteLine("launch: " + result);
            // The engine ends the process on quit, even while worker threads of the program run.
            Environment.Exit((int)result);
        }

        /// <summary>
        /// Runs the launch (assets null: this repo's Assets folder) and, once Game.Main.Create was
        /// called, the game up to its quit messages; tells how the launch ended.
        /// </summary>
        public static LaunchResult Launch(string assets, int maxFrames)
        {
            EngineLoop.Configure(assets);
            bool noHotFix = false;
            Application.LogCallback onLog = (condition, stackTrace, type) =>
            {
                if (condition.StartsWith("dll path is not find"))
                    noHotFix = true;
            };
            Application.logMessageReceived += onLog;
            try
            {
                new GameObject("Start").AddComponent<Launcher.Start>();
                // LaunchGame builds the domain and calls Game.Main.Create in the same frame.
                int frames = EngineLoop.Run(maxFrames, () => noHotFix || Created());
                if (!Created())
                    return noHotFix ? LaunchResult.NoHotFix : LaunchResult.TimedOut;
                bool quit = false;
                EngineLoop.Run(maxFrames - frames, () => quit = Application.quitRequested && Quits());
                if (!quit)
                    EngineLoop.SendApplicationQuit();
                return LaunchResult.Started;
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }

        /// <summary>
        /// The hot-fix assembly loaded and holds Game.Main.Create, which LaunchGame calls right
        /// after the load (a file that does not load leaves the domain without it).
        /// </summary>
        static bool Created()
        {
            ILType main = ILRunTimeAgent.AppDomain?.GetType("Game.Main") as ILType;
            return main != null && main.ReflectionType.GetMethod("Create", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, Type.EmptyTypes) != null;
        }

        /// <summary>The quit the program asked for, unless a wantsToQuit handler refuses it.</summary>
        static bool Quits()
        {
            if (EngineLoop.SendApplicationQuit())
                return true;
            Application.CancelQuit();
            return false;
        }
    }
}
