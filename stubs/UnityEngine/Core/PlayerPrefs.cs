// Stand-in for UnityEngine.PlayerPrefs: values kept in memory and written by Save() (and at quit) to
// <persistentDataPath>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line each (escaped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_lock = new object();
        static Dictionary<string, object> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        // forgets the in-memory values; they are read again from the file on next use
        internal static void Unload() { lock (s_lock) s_values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                var values = new Dictionary<string, object>();
                string file = FilePath;
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), val = Unescape(p[2]);
                        switch (p[0])
                        {
                            case "i": values[key] = int.Parse(val, CultureInfo.InvariantCulture); break;
                            case "f": values[key] = float.Parse(val, CultureInfo.InvariantCulture); break;
                            default: values[key] = val; break;
                        }
                    }
                }
                return s_values = values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { lock (s_lock) Values[key] = value; }
        static object Get(string key) { lock (s_lock) return Values.TryGetValue(key, out object v) ? v : null; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key) is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Get(key) is string s ? s : defaultValue; }
        public static void DeleteKey(string key) { lock (s_lock) Values.Remove(key); }

        /// <summary>
        /// This stub writes every key to a UTF-8 text file under persistentDataPath. Unity keeps
        /// PlayerPrefs in a platform store instead, such as the registry on Windows or a plist on
        /// macOS.
        /// </summary>
        public static void Save()
        {
            lock (s_lock)
            {
                var sb = new StringBuilder();
                foreach (var p in Values)
                {
                    string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                    string val = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(val)).Append('\n');
                }
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }
    }
}
