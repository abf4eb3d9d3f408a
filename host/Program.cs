// The engine's part of the program: points the engine stand-in at the Assets folder, creates the
// start object (Launcher.Start, which renames itself "[Main]") and runs frames with the engine's
// fixed step until the launch ends: Game.Main.Create of the hot-fix assembly ran, or the hot-fix
// file was not found. The log goes to standard output.
//   dotnet run --project host [-- <Assets folder> [<frame limit>]]
using System;
using UnityEngine;

namespace Host
{
    public enum LaunchResult
    {
        /// <summary>The script domain was built and Game.Main.Create was called.</summary>
        Started,
        /// <summary>StreamingAssets/EnCodeHotCode.bytes is missing ("dll path is not find").</summary>
        NoHotFix,
        /// <summary>The frame limit passed first.</summary>
        TimedOut,
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string assets = args.Length > 0 ? args[0] : null;
            int maxFrames = args.Length > 1 ? int.Parse(args[1]) : 3600;
            LaunchResult result = Launch(assets, maxFrames);
            Console.WriteLine("launch: " + result);
            return (int)result;
        }

        /// <summary>Runs the launch (assets null: this repo's Assets folder) and tells how it ended.</summary>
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
                EngineLoop.Run(maxFrames, () => noHotFix || ILRunTimeAgent.AppDomain != null);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
            if (ILRunTimeAgent.AppDomain != null)
                return LaunchResult.Started;
            return noHotFix ? LaunchResult.NoHotFix : LaunchResult.TimedOut;
        }
    }
}
