// Stand-in for the engine's asset bundles: AssetBundle, AssetBundleRequest,
// AssetBundleManifest, Hash128 and Caching.
//
// The real bundle format is the engine's own; the stand-in reads a small archive of named files instead:
//
//   UnityStandInBundle 1 [<bundle name>]          first line; the name is optional
//   <byte count> <asset path>                      one line per entry, then exactly <byte count> bytes
//   <the entry's bytes>                            and one line break ("\n" or "\r\n")
//   ...
//
// e.g.  "UnityStandInBundle 1 ui\n5 Assets/Res/a.txt\nhello\n". Blank lines between entries are skipped.
// An entry loads as Resources loads a file of that name: "*.prefab" is a GameObject in the engine
// stand-in's prefab text form (see Core/Prefabs.cs), "*.asset" a ScriptableObject, an image
// (png, jpg, tga, ...) a blank Texture2D of the image's size, anything else a TextAsset (text and
// bytes). "*.unity" entries are scenes. An entry named "AssetBundleManifest" loads as an AssetBundleManifest whose
// text holds one line per bundle: "<bundle name> <hash, 32 hex digits> [<dependency> ...]".
// Assets are found by their full path or by their file name (with or without extension), ignoring
// case; a loaded asset is kept and handed out again until the bundle is unloaded.
// The loading is done when asked for (the async requests finish on the next frame); a bundle is
// never cached on disk, so Caching has nothing to hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal const string Magic = "UnityStandInBundle";

        sealed class Entry
        {
            public string path;
            public byte[] data;
            public Object asset;
        }

        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        static readonly HashSet<string> s_imageExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif", ".tif", ".tiff", ".exr", ".hdr",
        };

        readonly List<Entry> m_entries = new List<Entry>();
        readonly List<string> m_scenes = new List<string>();

        AssetBundle() { m_isAsset = true; }

        // ---- loading bundles ----
        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0u, 0UL); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            byte[] data;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Read(data, (int)Math.Min(offset, (ulong)data.Length), data.Length, Path.GetFileName(path), path);
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0u); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            if (binary == null) throw new ArgumentNullException(nameof(binary));
            return Read(binary, 0, binary.Length, "", "memory");
        }

        // reads the archive in data[start, end); null (with an error logged) when it is not one
        static AssetBundle Read(byte[] data, int start, int end, string defaultName, string source)
        {
            int pos = start;
            string header = ReadLine(data, ref pos, end);
            string[] parts = header?.Split(new[] { ' ' }, 3);
            if (parts == null || parts.Length < 2 || parts[0] != Magic || parts[1] != "1")
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + source + "': not a stand-in bundle file");
                return null;
            }
            var bundle = new AssetBundle();
            bundle.name = parts.Length > 2 && parts[2].Trim().Length > 0 ? parts[2].Trim() : defaultName;
            while (pos < end)
            {
                string line = ReadLine(data, ref pos, end);
                if (line == null) break;
                if (line.Trim().Length == 0) continue;
                int space = line.IndexOf(' ');
                if (space <= 0 || !int.TryParse(line.Substring(0, space), out int count) || count < 0 || count > end - pos)
                {
                    bundle.MarkDestroyed();
                    Debug.LogError("Failed to read data for the AssetBundle '" + source + "': bad entry line \"" + line + "\"");
                    return null;
                }
                string path = line.Substring(space + 1).Trim();
                var bytes = new byte[count];
                Buffer.BlockCopy(data, pos, bytes, 0, count);
                pos += count;
                if (pos < end && data[pos] == '\r') pos++;
                if (pos < end && data[pos] == '\n') pos++;
                if (path.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)) bundle.m_scenes.Add(path);
                else bundle.m_entries.Add(new Entry { path = path, data = bytes });
            }
            s_loaded.Add(bundle);
            return bundle;
        }

        static string ReadLine(byte[] data, ref int pos, int end)
        {
            if (pos >= end) return null;
            int eol = Array.IndexOf(data, (byte)'\n', pos, end - pos);
            int stop = eol < 0 ? end : eol;
            string line = Encoding.UTF8.GetString(data, pos, stop - pos).TrimEnd('\r');
            pos = eol < 0 ? end : eol + 1;
            return line;
        }

        // ---- what the bundle holds ----
        void Alive()
        {
            if (!IsAlive(this)) throw new NullReferenceException("The AssetBundle has been unloaded.");
        }

        Entry Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            name = name.Replace('\\', '/');
            foreach (Entry e in m_entries)
                if (string.Equals(e.path, name, StringComparison.OrdinalIgnoreCase)) return e;
            foreach (Entry e in m_entries)
            {
                string file = Path.GetFileName(e.path);
                if (string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) return e;
            }
            return null;
        }

        // the asset of an entry, made on first use
        Object AssetOf(Entry e)
        {
            if (e.asset) return e.asset;
            string ext = Path.GetExtension(e.path);
            string shortName = Path.GetFileNameWithoutExtension(e.path);
            Object asset;
            if (Path.GetFileName(e.path) == "AssetBundleManifest") asset = new AssetBundleManifest(Encoding.UTF8.GetString(e.data));
            else if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase)) asset = FromTextFile(e, f => Prefabs.LoadPrefab(f));
            else if (ext.Equals(".asset", StringComparison.OrdinalIgnoreCase)) asset = FromTextFile(e, f => Prefabs.LoadScriptableObject(f));
            else if (s_imageExt.Contains(ext))
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(e.data);
                asset = tex;
            }
            else asset = new TextAsset(e.data);
            if (asset == null) return null;
            asset.name = shortName;
            asset.m_isAsset = true;
            return e.asset = asset;
        }

        // the engine's prefab/asset text loader reads files: the entry is unpacked to a temporary file
        static Object FromTextFile(Entry e, Func<string, Object> load)
        {
            string dir = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + "-" + Path.GetFileName(e.path));
            File.WriteAllBytes(file, e.data);
            try { return load(file); }
            finally { File.Delete(file); }
        }

        static Object Pick(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        // ---- loading assets ----
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            Alive();
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("The input asset name cannot be empty.");
            if (type == null) throw new NullReferenceException("The input type cannot be null.");
            Entry e = Find(name);
            return e == null ? null : Pick(AssetOf(e), type);
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Alive();
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (type == null) throw new NullReferenceException("The input type cannot be null.");
            return new AssetBundleRequest(() => { Object o = IsAlive(this) ? LoadAsset(name, type) : null; return o == null ? new Object[0] : new[] { o }; });
        }

        // ---- unloading ----
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (!IsAlive(this)) return;
            if (unloadAllLoadedObjects)
                foreach (Entry e in m_entries)
                    if (e.asset) DestroyImmediate(e.asset, true);
            foreach (Entry e in m_entries) e.asset = null;
            s_loaded.Remove(this);
            MarkDestroyed();
        }
    }

    // finishes on the frame after it is made, loading the asset(s) then
    public class AssetBundleRequest : AsyncOperation
    {
        readonly Func<Object[]> m_load;
        Object[] m_assets;

        internal AssetBundleRequest(Func<Object[]> load) { m_load = load; }

        public Object asset { get { Object[] all = allAssets; return all.Length > 0 ? all[0] : null; } }
        public Object[] allAssets { get { return m_assets ?? (m_assets = m_load()); } }

        protected internal override void OnFrame()
        {
            object _ = allAssets;
            Finish();
        }
    }

    // the bundle list of a build, from an "AssetBundleManifest" entry (see the format above)
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, Hash128> m_hashes = new Dictionary<string, Hash128>();
        readonly Dictionary<string, string[]> m_deps = new Dictionary<string, string[]>();
        readonly List<string> m_order = new List<string>();

        internal AssetBundleManifest(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string[] f = raw.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                if (!m_deps.ContainsKey(f[0])) m_order.Add(f[0]);
                m_hashes[f[0]] = f.Length > 1 ? Hash128.Parse(f[1]) : new Hash128();
                m_deps[f[0]] = f.Skip(2).ToArray();
            }
        }
    }

    public struct Hash128 : IEquatable<Hash128>, IComparable<Hash128>
    {
        readonly uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3; }

        // 32 hex digits, eight per 32-bit part, first part first; fewer digits are padded with zeros
        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").Trim();
            if (s.Length > 32) s = s.Substring(0, 32);
            s = s.PadRight(32, '0');
            var u = new uint[4];
            for (int i = 0; i < 4; i++)
                if (!uint.TryParse(s.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out u[i])) return new Hash128();
            return new Hash128(u[0], u[1], u[2], u[3]);
        }
        public override string ToString() { return m_u32_0.ToString("x8") + m_u32_1.ToString("x8") + m_u32_2.ToString("x8") + m_u32_3.ToString("x8"); }

        public bool Equals(Hash128 other) { return m_u32_0 == other.m_u32_0 && m_u32_1 == other.m_u32_1 && m_u32_2 == other.m_u32_2 && m_u32_3 == other.m_u32_3; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return HashCode.Combine(m_u32_0, m_u32_1, m_u32_2, m_u32_3); }
        public int CompareTo(Hash128 rhs) { return string.CompareOrdinal(ToString(), rhs.ToString()); }
    }

    // bundles are never written to a cache here: nothing is cached, clearing always succeeds
    public static class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool ClearCache() { return true; }
    }
}
