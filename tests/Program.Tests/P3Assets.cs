using System.IO;
using System.Diagnostics;
using UnityEngine;

namespace Program.Tests
{
    /// <summary>
    /// Points the engine at this repository's Assets folder (the data 003 ships there: LuaRoot,
    /// Default resources), also when the test binaries are built outside the repository.
    /// </summary>
    static class P3Assets
    {
        public static string Root { get; } = _Root();

        static string _Root()
        {
            // this source file's path, from the debug symbols
            string file = new StackFrame(0, true).GetFileName();
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "Assets"));
        }

        public static void Use()
        {
            if (Application.dataPath != Root)
                EngineLoop.Configure(Root);
        }
    }
}
