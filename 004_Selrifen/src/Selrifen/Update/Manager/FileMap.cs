using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// One resource named by the map file, and where the update found it.
    /// </summary>
    public sealed class ResEntry
    {
        public const int Missing = 0;   // neither in the app nor stored: fetched when asked for
        public const int InApp = 1;     // the app's own copy is the current one
        public const int Stored = 2;    // a checked copy stands in the store
        public const int Failed = 3;    // its last download failed

        public string path;             // relative path, '/'-separated: where it lies on the CDN and in the store
        public string id;               // file name without extension (the bundle id)
        public string md5;              // lower-case hex
        public long size;

        internal volatile int state;
        internal int busy;              // 1 while a download of it runs
        internal bool launch;           // fetched by the repair flow, before the game starts

        public bool available { get { return state == InApp || state == Stored; } }
    }

    /// <summary>
    /// The map file ("FileMap"): one resource a line, "path md5 size", separated by blanks; empty
    /// lines and lines starting with '#' are skipped. The path is relative to the assets CDN and to
    /// the store.
    /// </summary>
    public sealed class FileMap
    {
        public readonly List<ResEntry> entries = new List<ResEntry>();
        readonly Dictionary<string, ResEntry> m_byPath = new Dictionary<string, ResEntry>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, ResEntry> m_byId = new Dictionary<string, ResEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null when a line does not read as "path md5 size".
        /// </summary>
        public static FileMap Parse(string text)
        {
            if (text == null) return null;
            var map = new FileMap();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                long size;
                if (parts.Length != 3 || !IsMd5(parts[1]) || !long.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out size))
                    return null;
                string path = parts[0].Replace('\\', '/').TrimStart('/');
                var e = new ResEntry { path = path, id = System.IO.Path.GetFileNameWithoutExtension(path), md5 = parts[1].ToLowerInvariant(), size = size };
                map.entries.Add(e);
                map.m_byPath[path] = e;
                map.m_byId[e.id] = e;
            }
            return map;
        }

        static bool IsMd5(string s)
        {
            if (s.Length != 32) return false;
            foreach (char c in s)
                if (!Uri.IsHexDigit(c)) return false;
            return true;
        }

        /// <summary>
        /// By relative path, by a full path ending in "/" + a relative path under root, or by the
        /// bundle id (the file name without extension).
        /// </summary>
        public ResEntry Find(string path, string root)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/');
            ResEntry e;
            if (!string.IsNullOrEmpty(root))
            {
                root = root.Replace('\\', '/').TrimEnd('/') + "/";
                if (path.StartsWith(root, StringComparison.OrdinalIgnoreCase) && m_byPath.TryGetValue(path.Substring(root.Length), out e))
                    return e;
            }
            if (m_byPath.TryGetValue(path.TrimStart('/'), out e)) return e;
            if (m_byId.TryGetValue(System.IO.Path.GetFileNameWithoutExtension(path), out e)) return e;
            return null;
        }
    }
}
