using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    public static class FileUtils
    {
        /// <summary>
        /// The files under path (and its sub-folders when recursive) whose full path passes filter
        /// (all when null), as full paths with '/' separators, or relative to path when relative.
        /// A missing folder gives an empty list.
        /// </summary>
        public static List<string> GetFileList(string path, Func<string, bool> filter = null, bool recursive = true, bool relative = false)
        {
            var list = new List<string>();
            if (!Directory.Exists(path))
                return list;
            string root = Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/') + "/";
            foreach (var file in Directory.GetFiles(path, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                string full = Path.GetFullPath(file).Replace('\\', '/');
                if (filter != null && !filter(full))
                    continue;
                list.Add(relative ? full.Substring(root.Length) : full);
            }
            list.Sort(StringComparer.Ordinal);
            return list;
        }
    }
}
