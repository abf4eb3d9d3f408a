// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm (the engine's legacy web access). WWW runs a
// UnityWebRequest underneath, so it reaches the same places: files, file:// URLs and loopback http;
// any other host fails at once with an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_request;
        AssetBundle m_bundle;
        bool m_bundleRead;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string verb = postData != null ? UnityWebRequest.kHttpVerbPOST : UnityWebRequest.kHttpVerbGET;
            m_request = new UnityWebRequest(url, verb, new DownloadHandlerBuffer(), postData != null ? new UploadHandlerRaw(postData) : null);
            if (headers != null) foreach (var kv in headers) m_request.SetRequestHeader(kv.Key, kv.Value);
            m_request.SendWebRequest();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) { return new WWW(url); }

        public string url { get { return m_request.url; } }
        public bool isDone { get { return m_request.isDone; } }
        public override bool keepWaiting { get { return !m_request.isDone; } }
        public float progress { get { return Mathf.Max(0f, m_request.downloadProgress); } }
        public float uploadProgress { get { return Mathf.Max(0f, m_request.uploadProgress); } }
        public int bytesDownloaded { get { return (int)m_request.downloadedBytes; } }
        public string error
        {
            get
            {
                if (!m_request.isDone) return null;
                if (m_request.isNetworkError) return m_request.error;
                return m_request.responseCode >= 400 ? m_request.responseCode + " " + m_request.error : m_request.error;
            }
        }
        public byte[] bytes { get { return m_request.isDone ? (m_request.downloadHandler.data ?? new byte[0]) : new byte[0]; } }
        public string text { get { return m_request.isDone ? (m_request.downloadHandler.text ?? "") : ""; } }
        public Dictionary<string, string> responseHeaders
        {
            get { return m_request.GetResponseHeaders() ?? new Dictionary<string, string>(); }
        }
        public Texture2D texture { get { return CreateTexture(); } }
        public Texture2D textureNonReadable { get { return CreateTexture(); } }
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_bundleRead && m_request.isDone)
                {
                    m_bundleRead = true;
                    m_bundle = AssetBundle.LoadFromMemory(bytes);
                }
                return m_bundle;
            }
        }

        Texture2D CreateTexture()
        {
            var tex = new Texture2D(2, 2);
            if (m_request.isDone) tex.LoadImage(bytes);
            return tex;
        }
        public void LoadImageIntoTexture(Texture2D texture) { if (m_request.isDone) texture.LoadImage(bytes); }

        public void Dispose() { m_request.Dispose(); }

        public static string EscapeURL(string s) { return UnityWebRequest.EscapeURL(s); }
        public static string EscapeURL(string s, Encoding e) { return UnityWebRequest.EscapeURL(s, e); }
        public static string UnEscapeURL(string s) { return UnityWebRequest.UnEscapeURL(s); }
        public static string UnEscapeURL(string s, Encoding e) { return UnityWebRequest.UnEscapeURL(s, e); }
    }

    // fields only: sent url-encoded; with binary data: sent as multipart/form-data
    public class WWWForm
    {
        readonly List<string> m_names = new List<string>();
        readonly List<byte[]> m_values = new List<byte[]>();
        readonly List<string> m_fileNames = new List<string>();
        readonly List<string> m_types = new List<string>();
        readonly string m_boundary = "stand-in-" + Guid.NewGuid().ToString("N");
        bool m_multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            Add(fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"");
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        void Add(string name, byte[] value, string fileName, string type)
        {
            m_names.Add(name); m_values.Add(value); m_fileNames.Add(fileName); m_types.Add(type);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                for (int i = 0; i < m_names.Count; i++)
                {
                    if (!m_multipart)
                    {
                        if (i > 0) Write("&");
                        Write(UnityWebRequest.EscapeURL(m_names[i]) + "=" + UnityWebRequest.EscapeURL(Encoding.UTF8.GetString(m_values[i])));
                        continue;
                    }
                    Write("--" + m_boundary + "\r\nContent-Type: " + m_types[i] + "\r\nContent-disposition: form-data; name=\"" + m_names[i] + "\"");
                    if (m_fileNames[i] != null) Write("; filename=\"" + m_fileNames[i] + "\"");
                    Write("\r\n\r\n");
                    ms.Write(m_values[i], 0, m_values[i].Length);
                    Write("\r\n");
                }
                if (m_multipart) Write("--" + m_boundary + "--");
                return ms.ToArray();
            }
        }
    }
}
