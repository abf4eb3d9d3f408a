// Stand-in for UnityEngine.Networking's download, upload and certificate handlers (the engine's
// UnityWebRequest module). A UnityWebRequest hands the whole response to its DownloadHandler on the
// thread that polls the request: ReceiveContentLengthHeader, ReceiveData, then CompleteContent.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal bool m_isDone;
        internal string m_error;

        public bool isDone { get { return m_isDone; } }
        public string error { get { return m_error; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return null; }
        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) { }
        protected virtual void CompleteContent() { }
        protected virtual float GetProgress() { return m_isDone ? 1f : 0f; }

        internal float progress { get { return GetProgress(); } }

        // the request hands over the body in one piece; a handler that refuses data fails the request
        internal bool Deliver(byte[] body)
        {
            ReceiveContentLengthHeader((ulong)(body?.Length ?? 0));
            bool ok = body == null || body.Length == 0 || ReceiveData(body, body.Length);
            CompleteContent();
            m_isDone = true;
            return ok;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream m_stream = new MemoryStream();
        byte[] m_data;

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            m_stream.Write(data, 0, dataLength);
            m_data = null;
            return true;
        }
        protected override byte[] GetData() { return m_data ?? (m_data = m_stream.ToArray()); }
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler?.text; }
    }

    // base for handlers written by users: the virtuals above are called as data arrives
    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_path;
        bool m_append;
        public bool removeFileOnAbort { get; set; }

        public DownloadHandlerFile(string path) : this(path, false) { }
        public DownloadHandlerFile(string path, bool append) { m_path = path; m_append = append; }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_path)));
            using (var fs = new FileStream(m_path, m_append ? FileMode.Append : FileMode.Create, FileAccess.Write)) fs.Write(data, 0, dataLength);
            m_append = true;
            return true;
        }
        protected override void CompleteContent()
        {
            if (!m_append || !File.Exists(m_path)) ReceiveData(new byte[0], 0);
        }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
        protected override string GetText() { throw new NotSupportedException("String access is not supported"); }
        internal void RemoveOnAbort() { if (removeFileOnAbort && File.Exists(m_path)) File.Delete(m_path); }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly MemoryStream m_stream = new MemoryStream();
        AssetBundle m_bundle;

        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
        public DownloadHandlerAssetBundle(string url, CachedAssetBundle cachedBundle, uint crc) { }

        public AssetBundle assetBundle { get { return m_bundle; } }

        protected override bool ReceiveData(byte[] data, int dataLength) { m_stream.Write(data, 0, dataLength); return true; }
        protected override void CompleteContent()
        {
            m_bundle = AssetBundle.LoadFromMemory(m_stream.ToArray());
            if (m_bundle == null) m_error = "Failed to decompress data for the AssetBundle";
        }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported for asset bundles"); }
        protected override string GetText() { throw new NotSupportedException("String access is not supported for asset bundles"); }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly MemoryStream m_stream = new MemoryStream();
        byte[] m_data;
        Texture2D m_texture;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture { get { return m_texture; } }

        protected override bool ReceiveData(byte[] data, int dataLength) { m_stream.Write(data, 0, dataLength); return true; }
        protected override void CompleteContent()
        {
            m_data = m_stream.ToArray();
            m_texture = new Texture2D(2, 2);
            if (!m_texture.LoadImage(m_data)) m_error = "Failed to decode texture data";
        }
        protected override byte[] GetData() { return m_data; }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerTexture)?.texture;
        }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public sealed class UploadHandlerFile : UploadHandler
    {
        public UploadHandlerFile(string filePath) { m_data = File.ReadAllBytes(filePath); }
    }

    public class CertificateHandler : IDisposable
    {
        // called for https (loopback only) with the server certificate's raw data
        protected virtual bool ValidateCertificate(byte[] certificateData) { return false; }
        internal bool Validate(byte[] certificateData) { return ValidateCertificate(certificateData); }
        public void Dispose() { }
    }
}
