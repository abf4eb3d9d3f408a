// Stand-in for UnityEngine.Networking's download, upload and certificate handlers (the engine's
// UnityWebRequest module). A UnityWebRequest hands the whole response to its DownloadHandler on the
// thread that polls the request: ReceiveContentLengthHeader, ReceiveData, then CompleteContent.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Deliver hands over a finished response in one go: first the length, then the whole body to
    /// ReceiveData in a single call (no call when the body is empty), then CompleteContent. Unity
    /// instead calls ReceiveData once per chunk as data arrives, so progress here only jumps from 0
    /// to 1.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        internal bool m_isDone;
        internal string m_error;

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
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly MemoryStream m_stream = new MemoryStream();
        AssetBundle m_bundle;

        /// <summary>
        /// The url and crc are ignored, so no CRC check is made, unlike Unity, which checks the
        /// bundle against a nonzero crc.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }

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

    public class CertificateHandler : IDisposable
    {
        // called for https (loopback only) with the server certificate's raw data
        protected virtual bool ValidateCertificate(byte[] certificateData) { return false; }
        internal bool Validate(byte[] certificateData) { return ValidateCertificate(certificateData); }
        public void Dispose() { }
    }
}
