// Stand-in for the engine's textures: Texture, Texture2D (a real pixel array with Get/SetPixels,
// LoadImage reading a PNG/JPEG's size and keeping its bytes, EncodeToPNG writing a valid PNG),
// RenderTexture (with the temporary pool and the active target), Cubemap and Sprite.
// Nothing is uploaded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        TextureWrapMode m_wrapU, m_wrapV, m_wrapW;

        protected Texture() { }

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public virtual TextureDimension dimension { get { return TextureDimension.Tex2D; } set { } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public uint updateCount { get; private set; }
        public void IncrementUpdateCount() { updateCount++; }
        public TextureWrapMode wrapMode { get { return m_wrapU; } set { m_wrapU = m_wrapV = m_wrapW = value; } }
        public TextureWrapMode wrapModeU { get { return m_wrapU; } set { m_wrapU = value; } }
        public TextureWrapMode wrapModeV { get { return m_wrapV; } set { m_wrapV = value; } }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;

        internal static int Wrap(int v, int size, TextureWrapMode mode)
        {
            if (size <= 0) return 0;
            if (mode == TextureWrapMode.Repeat) { v %= size; return v < 0 ? v + size : v; }
            if (mode == TextureWrapMode.Mirror)
            {
                int period = size * 2;
                v %= period; if (v < 0) v += period;
                return v < size ? v : period - 1 - v;
            }
            return v < 0 ? 0 : (v >= size ? size - 1 : v);
        }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        byte[] m_imageBytes;      // the encoded image last loaded, while its pixels stay untouched
        int m_mipCount;
        bool m_readable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            m_mipCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            Allocate(width, height);
        }

        void Allocate(int w, int h)
        {
            m_width = Math.Max(0, w);
            m_height = Math.Max(0, h);
            m_pixels = new Color[m_width * m_height];
            m_imageBytes = null;
        }

        public TextureFormat format { get; private set; }

        static Texture2D s_white, s_black;
        public static Texture2D whiteTexture { get { return s_white ? s_white : (s_white = Solid("UnityWhite", Color.white)); } }
        public static Texture2D blackTexture { get { return s_black ? s_black : (s_black = Solid("UnityBlack", new Color(0f, 0f, 0f, 0f))); } }

        static Texture2D Solid(string texName, Color c)
        {
            Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            t.name = texName;
            t.m_isAsset = true;
            for (int i = 0; i < t.m_pixels.Length; i++) t.m_pixels[i] = c;
            return t;
        }

        // ---- pixels ----
        public Color GetPixel(int x, int y)
        {
            if (m_width == 0 || m_height == 0) return new Color(0f, 0f, 0f, 0f);
            return m_pixels[Wrap(y, m_height, wrapModeV) * m_width + Wrap(x, m_width, wrapModeU)];
        }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            m_pixels[y * m_width + x] = color;
            m_imageBytes = null;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_width, m_height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
            m_imageBytes = null;
        }

        public void Apply() { Apply(true, false); }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            if (!m_readable) throw new UnityException("Texture '" + name + "' is not readable.");
            IncrementUpdateCount();
            if (makeNoLongerReadable) m_readable = false;
        }

        // reads from the active render target: nothing is ever drawn, so it is the clear color (black)
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width, h = (int)source.height;
            Color black = new Color(0f, 0f, 0f, 1f);
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    SetPixel(destX + i, destY + j, black);
        }

        // ---- image files ----
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || !ImageCodec.TryReadSize(data, out int w, out int h)) return false;
            Allocate(w, h);
            // Pixels are set to white instead of being decoded from the image, so GetPixel returns
            // white until pixels are set; Unity decodes the image into the pixels.
            for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white;
            m_imageBytes = (byte[])data.Clone();
            format = TextureFormat.RGBA32;
            if (markNonReadable) m_readable = false;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            // When a PNG was loaded and no pixel has been set since, the loaded bytes come back as
            // they are; Unity encodes the texture's current pixels instead.
            if (m_imageBytes != null && ImageCodec.IsPng(m_imageBytes)) return (byte[])m_imageBytes.Clone();
            bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1 && format != TextureFormat.ETC_RGB4;
            return ImageCodec.EncodePng(m_width, m_height, m_pixels, alpha);
        }
        // no JPEG encoder here: the image is written as PNG bytes (a plain stand-in)
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            // A loaded JPEG whose pixels are untouched is returned unchanged, and quality is
            // ignored in every case, whereas Unity encodes a JPEG at the given quality.
            if (m_imageBytes != null && !ImageCodec.IsPng(m_imageBytes)) return (byte[])m_imageBytes.Clone();
            return ImageCodec.EncodePng(m_width, m_height, m_pixels, false);
        }
    }

    // PNG writing and image-size reading for Texture2D
    internal static class ImageCodec
    {
        static readonly byte[] s_pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_crcTable;

        public static bool IsPng(byte[] d)
        {
            if (d.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (d[i] != s_pngSignature[i]) return false;
            return true;
        }

        public static bool TryReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (IsPng(d) && d.Length >= 24)
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int p = 2;
                while (p + 9 < d.Length)
                {
                    if (d[p] != 0xFF) { p++; continue; }
                    byte marker = d[p + 1];
                    if (marker == 0xFF) { p++; continue; }
                    int len = (d[p + 2] << 8) | d[p + 3];
                    bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (sof)
                    {
                        h = (d[p + 5] << 8) | d[p + 6];
                        w = (d[p + 7] << 8) | d[p + 8];
                        return w > 0 && h > 0;
                    }
                    p += 2 + len;
                }
            }
            return false;
        }

        // rows are stored top first in PNG and bottom first in the texture
        public static byte[] EncodePng(int width, int height, Color[] pixels, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            byte[] raw = new byte[(width * bpp + 1) * height];
            int o = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b;
                    if (alpha) raw[o++] = c.a;
                }
            }
            byte[] zdata;
            using (MemoryStream zs = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(zs, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                zdata = zs.ToArray();
            }
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(s_pngSignature, 0, 8);
                byte[] ihdr = new byte[13];
                PutInt(ihdr, 0, width); PutInt(ihdr, 4, height);
                ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
                WriteChunk(ms, "IHDR", ihdr);
                WriteChunk(ms, "IDAT", zdata);
                WriteChunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            PutInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] td = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, td, 4, data.Length);
            s.Write(td, 0, td.Length);
            byte[] crc = new byte[4];
            PutInt(crc, 0, (int)Crc32(td));
            s.Write(crc, 0, 4);
        }

        static uint Crc32(byte[] data)
        {
            if (s_crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture s_active;
        static readonly List<RenderTexture> s_pool = new List<RenderTexture>();
        internal bool m_temporary, m_inUse;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_width = width; m_height = height; this.depth = depth; this.format = format; this.readWrite = readWrite;
            antiAliasing = 1;
            dimension = TextureDimension.Tex2D;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public RenderTextureReadWrite readWrite { get; private set; }
        public int antiAliasing { get; set; }
        public override TextureDimension dimension { get; set; }

        public static RenderTexture active { get { return s_active ? s_active : null; } set { s_active = value; } }

        /// <summary>
        /// Create only returns true and Release does nothing because no GPU resource exists here,
        /// whereas Unity allocates and frees one.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
        public void MarkRestoreExpected() { }

        // ---- temporary pool: a released texture of the same description is handed out again ----
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return GetTemporary(width, height, depthBuffer, format, RenderTextureReadWrite.Default, 1); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            lock (s_pool)
            {
                foreach (RenderTexture rt in s_pool)
                {
                    if (!rt.m_inUse && rt && rt.width == width && rt.height == height && rt.depth == depthBuffer
                        && rt.format == format && rt.readWrite == readWrite && rt.antiAliasing == Math.Max(1, antiAliasing))
                    {
                        rt.m_inUse = true;
                        return rt;
                    }
                }
                RenderTexture n = new RenderTexture(width, height, depthBuffer, format, readWrite);
                n.antiAliasing = Math.Max(1, antiAliasing);
                n.name = "TempBuffer " + s_pool.Count + " " + width + "x" + height;
                n.m_temporary = true;
                n.m_inUse = true;
                n.Create();
                s_pool.Add(n);
                return n;
            }
        }
        /// <summary>
        /// Releasing only marks the texture free, so it stays in the pool for reuse and is never
        /// destroyed; Unity frees temporary render textures left unused for a few frames.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if ((object)temp == null) return;
            lock (s_pool) temp.m_inUse = false;
        }
    }

    public sealed class Cubemap : Texture
    {
        public override TextureDimension dimension { get { return TextureDimension.Cube; } set { } }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        // pivot is given normalized (0..1 of the rect) and kept in pixels, as the engine reports it
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // Here extrude and meshType are ignored because no sprite mesh is built, whereas Unity
            // uses them to shape the sprite's mesh.
            if (texture == null) return null;
            return new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit <= 0f ? 100f : pixelsPerUnit, border = border,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name,
            };
        }
    }
}
