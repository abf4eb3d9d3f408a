// Stand-in for UnityEngine.WWWForm (the engine's legacy web access).
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    // fields, sent url-encoded
    public class WWWForm
    {
        readonly List<string> m_names = new List<string>();
        readonly List<byte[]> m_values = new List<byte[]>();

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            m_names.Add(fieldName);
            m_values.Add((e ?? Encoding.UTF8).GetBytes(value ?? ""));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                var fields = new StringBuilder();
                for (int i = 0; i < m_names.Count; i++)
                {
                    if (i > 0) fields.Append('&');
                    // Values are decoded as UTF-8 before escaping, so an encoding passed to
                    // AddField is lost, unlike Unity, which escapes the encoded bytes.
                    fields.Append(UnityWebRequest.EscapeURL(m_names[i]) + "=" + UnityWebRequest.EscapeURL(Encoding.UTF8.GetString(m_values[i])));
                }
                return Encoding.UTF8.GetBytes(fields.ToString());
            }
        }
    }
}
