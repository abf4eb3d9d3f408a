// Stand-in for UnityEngine.Resources and TextAsset: assets are files under <dataPath>/Resources, named
// by their path without the last extension. Images load as a blank Texture2D of the image's size (or a
// Sprite over it), audio files as AudioClip, videos as VideoClip, "*.mat" as a Material (shader named on
// a "shader: <name>" line), "*.prefab" files (text format, see Prefabs.cs) as a template GameObject,
// "*.asset" files as a ScriptableObject, any other file as TextAsset. A loaded asset is kept and handed
// out again until UnloadAsset/UnloadUnusedAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        string m_text;

        public TextAsset() : this("") { }
        public TextAsset(string text)
        {
            m_text = text ?? "";
            m_bytes = Encoding.UTF8.GetBytes(m_text);
        }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text
        {
            get
            {
                if (m_text == null)
                {
                    int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                    m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
                }
                return m_text;
            }
        }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static readonly HashSet<string> s_imageExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif", ".tif", ".tiff", ".exr", ".hdr",
        };

        static readonly HashSet<string> s_audioExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".wav", ".ogg", ".mp3", ".aif", ".aiff", ".m4a" };
        static readonly HashSet<string> s_videoExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".mp4", ".webm", ".mov", ".avi", ".m4v", ".ogv" };

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        internal static void ClearCache() { lock (s_cache) s_cache.Clear(); }

        // files whose path under Resources, without the last extension, is `path` (case-insensitive)
        static IEnumerable<string> Candidates(string path)
        {
            if (path == null) yield break;
            path = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) yield break;
            foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"))
                    yield return f;
        }

        // the kind of asset a file loads as
        static Type KindOf(string file)
        {
            string ext = Path.GetExtension(file);
            if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase)) return typeof(GameObject);
            if (ext.Equals(".asset", StringComparison.OrdinalIgnoreCase)) return typeof(ScriptableObject);
            if (ext.Equals(".mat", StringComparison.OrdinalIgnoreCase)) return typeof(Material);
            if (s_imageExt.Contains(ext)) return typeof(Texture2D);
            if (s_audioExt.Contains(ext)) return typeof(AudioClip);
            if (s_videoExt.Contains(ext)) return typeof(Video.VideoClip);
            return typeof(TextAsset);
        }

        static bool Fits(string file, Type want)
        {
            Type kind = KindOf(file);
            if (want == null || want == typeof(Object) || want.IsAssignableFrom(kind)) return true;
            if (kind == typeof(GameObject) && typeof(Component).IsAssignableFrom(want)) return true;
            if (kind == typeof(ScriptableObject) && typeof(ScriptableObject).IsAssignableFrom(want)) return true;
            if (kind == typeof(Texture2D) && want == typeof(Sprite)) return true;
            return false;
        }

        static Object LoadFile(string file)
        {
            lock (s_cache)
                if (s_cache.TryGetValue(file, out Object cached) && cached) return cached;
            Object asset;
            Type kind = KindOf(file);
            string name = Path.GetFileNameWithoutExtension(file);
            if (kind == typeof(GameObject)) asset = Prefabs.LoadPrefab(file);
            else if (kind == typeof(ScriptableObject)) asset = Prefabs.LoadScriptableObject(file);
            else if (kind == typeof(Texture2D))
            {
                ImageSize(file, out int w, out int h);
                // Unlike Unity, whose Texture2D holds the image's pixels, this one is blank and
                // only takes its width and height from ImageSize, falling back to 2x2.
                asset = new Texture2D(w, h);
            }
            else if (kind == typeof(AudioClip)) asset = AudioClip.FromFile(name, File.ReadAllBytes(file));
            else if (kind == typeof(Video.VideoClip)) asset = new Video.VideoClip { originalPath = file };
            else if (kind == typeof(Material)) asset = new Material(Shader.Find(MaterialShader(file)));
            else asset = new TextAsset(File.ReadAllBytes(file));
            if (asset == null) return null;
            asset.name = name;
            asset.m_isAsset = true;
            lock (s_cache) s_cache[file] = asset;
            return asset;
        }

        // a .mat file names its shader on a "shader: <name>" line
        static string MaterialShader(string file)
        {
            foreach (string line in File.ReadAllLines(file))
                if (line.Trim().StartsWith("shader:")) return line.Trim().Substring(7).Trim();
            return "Standard";
        }

        static Object Pick(Object asset, Type want)
        {
            if (asset == null || want == null || want.IsInstanceOfType(asset)) return asset;
            // Any image yields a Sprite here, covering the whole texture with a centred pivot and
            // cached once per texture; Unity only finds a Sprite when the image was imported as
            // one.
            if (asset is Texture2D tex && want == typeof(Sprite))
            {
                string key = "sprite:" + tex.GetInstanceID();
                lock (s_cache)
                    if (s_cache.TryGetValue(key, out Object cached) && cached) return cached;
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sprite.name = tex.name;
                sprite.m_isAsset = true;
                lock (s_cache) s_cache[key] = sprite;
                return sprite;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(want)) return go.GetComponent(want);
            return null;
        }

        // width and height from a PNG/JPEG/GIF/BMP header; 2x2 when unknown
        static void ImageSize(string file, out int w, out int h)
        {
            w = h = 2;
            try
            {
                byte[] b = File.ReadAllBytes(file);
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                {
                    w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                    h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                }
                else if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
                {
                    w = b[6] | (b[7] << 8); h = b[8] | (b[9] << 8);
                }
                else if (b.Length >= 26 && b[0] == 'B' && b[1] == 'M')
                {
                    w = BitConverter.ToInt32(b, 18); h = Math.Abs(BitConverter.ToInt32(b, 22));
                }
                else if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
                {
                    int i = 2;
                    while (i + 9 < b.Length && b[i] == 0xFF)
                    {
                        int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
                        if (marker >= 0xC0 && marker <= 0xC3) { h = (b[i + 5] << 8) | b[i + 6]; w = (b[i + 7] << 8) | b[i + 8]; break; }
                        i += 2 + len;
                    }
                }
                else if (b.Length >= 18 && Path.GetExtension(file).Equals(".tga", StringComparison.OrdinalIgnoreCase))
                {
                    w = b[12] | (b[13] << 8); h = b[14] | (b[15] << 8);
                }
            }
            catch (IOException) { }
            if (w <= 0 || h <= 0) w = h = 2;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string f in Candidates(path))
            {
                if (!Fits(f, systemTypeInstance)) continue;
                Object o = Pick(LoadFile(f), systemTypeInstance);
                if (o != null) return o;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest { m_load = () => Load(path, type) };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_cache)
                foreach (var p in s_cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).ToArray())
                    s_cache.Remove(p.Key);
        }
        // forgets the assets no scene object refers to: here, every cached asset (a later Load reads the file again)
        public static AsyncOperation UnloadUnusedAssets()
        {
            ClearCache();
            return new AsyncOperation();
        }
    }
}
