// Stand-in for UnityEngine.WWWForm (the engine's legacy web access).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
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
