/*
 * Drives an external luac executable that compiles Lua sources in place, writing each x.lua to
 * x.luac. CompileAll first deletes every .luac and its .meta under a path through Clean, then
 * compiles each .lua with the debug setting chosen by SetDebugMode. RemoveSource deletes the .lua
 * sources and their .meta files. Failures are logged per file and do not stop the batch.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace NativeLua
{
    public static class Luac
    {
        /// <summary>
        /// Starts false, so CompileAll keeps debug info until SetDebugMode(false) is called.
        /// </summary>
        static bool stripDebugInfo;
        public static void SetDebugMode(bool debug)
        {
            stripDebugInfo = !debug;
        }

        public static bool CompileLuaSource(string srcFile, bool debug = false, bool parseOnly = false)
        {
            string sourceFile = srcFile;
            // Appending 'c' turns the source name into its compiled name, e.g. scripts/a.lua
            // becomes scripts/a.luac.
            string outFile = sourceFile + "c";

            if (!System.IO.File.Exists(srcFile))
            {
                LogFile.Instance.LogError("{0} not exists.", srcFile);
                return false;
            }
            Process myprocess = new Process();
            ProcessStartInfo mystartinfo = new ProcessStartInfo();
            // The compiler is looked up in a batools folder next to Application.dataPath, and .exe
            // is appended only in the Windows editor.
            string compiler = Application.dataPath + "/../batools/";
            mystartinfo.FileName = compiler + "luac";
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                mystartinfo.FileName += ".exe";
            }
            // Without debug, -s strips debug info; parseOnly adds -p, which makes luac only check
            // the syntax. Double quotes inside either path are backslash-escaped before each path
            // is wrapped in quotes.
            mystartinfo.Arguments = string.Format((debug ? "" : "-s ") + (parseOnly ? "-p " : "") + "-o \"{0}\" \"{1}\"", outFile.Replace("\"", "\\\""), sourceFile.Replace("\"", "\\\""));
            mystartinfo.CreateNoWindow = true;
            mystartinfo.UseShellExecute = false;
            mystartinfo.RedirectStandardOutput = true;
            int exitcode = 0;
            using(var proc = Process.Start(mystartinfo))
            {
                using(var reader = proc.StandardOutput)
                {
                    // Standard output is read to the end before WaitForExit, so a full pipe cannot
                    // block the compiler. Each non-empty trimmed line is logged.
                    string[] contents = reader.ReadToEnd().Split('\n');
                    System.Array.ForEach(contents, s =>
                    {
                        s = s.Trim();
                        if(!string.IsNullOrEmpty(s))
                        {
                            LogFile.Instance.Log(s);
                        }
                    });
                }
                proc.WaitForExit();
                exitcode = proc.ExitCode;
            }
            // Only a zero exit code counts as success; standard error is not redirected here.
            if (exitcode != 0)
            {
                return false;
            }
            return true;
        }

        public static void CompileAll(string path)
        {
            Clean(path);
            // Clean runs first, so .luac files left from sources that no longer exist are removed.
            // An exception from one file is logged and the loop moves on to the next file.
            Common.FileUtils.GetFileList(path, s => s.EndsWith(".lua", System.StringComparison.OrdinalIgnoreCase), true)
                .ForEach(fn =>
                {
                    try
                    {
                        CompileLuaSource(fn, !stripDebugInfo);
                    }
                    catch (System.Exception ex)
                    {
                        LogFile.Instance.LogError("Compile lua failed: {0}, {1}", fn, ex.ToString());
                    }
                });
        }

        public static void Clean(string path)
        {
            Common.FileUtils.GetFileList(path, s => (s.EndsWith(".luac", System.StringComparison.OrdinalIgnoreCase) || s.EndsWith(".luac.meta", System.StringComparison.OrdinalIgnoreCase)), true)
                .ForEach(fn =>
                {
                    if (System.IO.File.Exists(fn))
                    {
                        try {
                            System.IO.File.Delete(fn);
                            LogFile.Instance.Log("Delete file: {0}", fn);
                        }
                        catch(System.Exception ex)
                        {
                            LogFile.Instance.LogError("Delete file failed: {0} - {1}", fn, ex.ToString());
                        }
                    }
                });
        }

        public static void RemoveSource(string path)
        {
            // Matching is by suffix, so .luac files are not touched here. If CompileAll later runs
            // on the same path, Clean deletes those .luac files and no sources remain to rebuild
            // them.
            Common.FileUtils.GetFileList(path, s => (s.EndsWith(".lua", System.StringComparison.OrdinalIgnoreCase) || s.EndsWith(".lua.meta", System.StringComparison.OrdinalIgnoreCase)), true)
                .ForEach(fn =>
                {
                    if (System.IO.File.Exists(fn))
                    {
                        try
                        {
                            System.IO.File.Delete(fn);
                            LogFile.Instance.Log("Delete file: {0}", fn);
                        }
                        catch (System.Exception ex)
                        {
                            LogFile.Instance.LogError("Delete file failed: {0} - {1}", fn, ex.ToString());
                        }
                    }
                });
        }
    }
}
