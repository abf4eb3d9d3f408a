using System.Collections.Generic;
using System.IO;

namespace UniLuax
{
	/// <summary>
	/// Source text of Lua files (names relative to the Lua root, extension optional) read once and
	/// kept, so that every object running the same script shares one read. Close forgets them,
	/// for a restart of the Lua engine to see changed files.
	/// </summary>
	public static class SourceCache
	{
		private static readonly Dictionary<string, string> _sources = new Dictionary<string, string>();

		/// <summary>The source of a file, or null when there is no such .lua file.</summary>
		public static string Get(string fileName)
		{
			string source;
			if (!_sources.TryGetValue(fileName, out source))
			{
				bool fromBin;
				string file = LuaTinker.FixSourceFileName(fileName, out fromBin);
				if (string.IsNullOrEmpty(file) || fromBin)
					return null;
				source = File.ReadAllText(LuaTinker.GetFullPath(file));
				_sources.Add(fileName, source);
			}
			return source;
		}

		public static void Close()
		{
			_sources.Clear();
		}
	}
}
