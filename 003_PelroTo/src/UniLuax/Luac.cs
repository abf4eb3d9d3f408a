/*
 * Compiles Lua sources into ".luac" bytecode with the UniLua compiler and deletes compiled or
 * source files across a directory tree. SetDebugMode sets the shared flag that CompileAll uses to
 * decide whether debug info is stripped. Per-file compile and delete failures are logged, not
 * thrown.
 */
using System;
using System.IO;

namespace UniLuax {
	public static class Luac {
		static bool stripDebugInfo = false;
		public static void SetDebugMode(bool debug) {
			Luac.stripDebugInfo = !debug;
		}

		/// <summary>
		/// Returns true whenever parsing yields a prototype, even when parseOnly skips writing;
		/// exceptions, including write failures, are logged and give false.
		/// </summary>
		public static bool CompileLuaSource(string srcFile, bool debug = false, bool parseOnly = false) {
			string fn = srcFile + "c";
			try {
				// "a.lua" becomes "a.luac" under LuaTinker.ROOT.
				fn = Path.Combine(LuaTinker.ROOT, fn);
				UniLua.LuaProto proto = UniLua.Tools.Compiler.CompileFile(srcFile);
				if (proto != null && !parseOnly) {
					// Stripping follows this call's debug argument, not the shared flag.
					UniLua.Tools.Compiler.DumpingToFile(proto, fn, !debug);
				}
				return proto != null;
			}
			catch (Exception e) {
				LogFile.Instance.LogError("Compile lua failed: {0}, {1}", srcFile, e.ToString());
			}
			return false;
		}

		public static void CompileAll(string path) {
			// Deleting old outputs first keeps ".luac" files of removed sources from lingering.
			Clean(path);
			Common.FileUtils.GetFileList(path, s => { return s.EndsWith(".lua", StringComparison.CurrentCultureIgnoreCase); }, true).ForEach(fn => {
				// Output sits beside its source, not under LuaTinker.ROOT.
				string outfilename = fn + "c";
				try {
					UniLua.LuaProto proto = UniLua.Tools.Compiler.CompileFile(fn);
					if (proto != null) {
						UniLua.Tools.Compiler.DumpingToFile(proto, outfilename, Luac.stripDebugInfo);
					}
				}
				catch (Exception e) {
					LogFile.Instance.LogError("Compile lua failed: {0}, {1}", fn, e.ToString());
				}
			});
		}

		public static void Clean(string path) {
			// The ".meta" sidecars are deleted along with the files they describe.
			Common.FileUtils.GetFileList(path, s => { return s.EndsWith(".luac", StringComparison.CurrentCultureIgnoreCase) || s.EndsWith(".luac.meta", StringComparison.CurrentCultureIgnoreCase); }, true).ForEach(fn => {
				if (File.Exists(fn)) {
					try {
						File.Delete(fn);
						LogFile.Instance.Log("Delete file: {0}", fn);
					} catch (Exception e) {
						LogFile.Instance.LogError("Delete file failed: {0} - {1}", fn, e.ToString());
					}
				}
			});
		}

		public static void RemoveSource(string path) {
			Common.FileUtils.GetFileList(path, s => { return s.EndsWith(".lua", StringComparison.CurrentCultureIgnoreCase) || s.EndsWith(".lua.meta", StringComparison.CurrentCultureIgnoreCase); }, true).ForEach(fn => {
				if (File.Exists(fn)) {
					try {
						File.Delete(fn);
						LogFile.Instance.Log("Delete file: {0}", fn);
					} catch (Exception e) {
						LogFile.Instance.LogError("Delete file failed: {0} - {1}", fn, e.ToString());
					}
				}
			});
		}
	}
}
