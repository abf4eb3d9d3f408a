// Stand-in for the SimpleJSON plug-in: JSON.Parse builds a tree of JSONClass (objects), JSONArray and
// JSONData (strings, numbers, booleans held as text). Reading a missing field gives an empty
// node whose Value is "" and AsInt 0, so chains such as json["ret"].AsInt never throw. Text that is
// not JSON comes back as one JSONData holding it; empty text gives null.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public class JSONNode
    {
        public virtual JSONNode this[string aKey] { get { return new JSONNode(); } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public void Add(JSONNode aItem) { Add(null, aItem); }

        public int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb)
        {
            sb.Append("null");
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            Reader r = new Reader { text = aJSON };
            JSONNode node = r.ReadValue();
            if (node != null)
            {
                r.SkipSpace();
                if (r.pos == aJSON.Length)
                    return node;
            }
            return new JSONData(aJSON.Trim());
        }

        class Reader
        {
            public string text;
            public int pos;

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
            }

            // One value at pos, or null on a syntax error.
            public JSONNode ReadValue()
            {
                SkipSpace();
                if (pos >= text.Length)
                    return null;
                char c = text[pos];
                if (c == '{')
                {
                    JSONClass obj = new JSONClass();
                    pos++;
                    SkipSpace();
                    if (pos < text.Length && text[pos] == '}') { pos++; return obj; }
                    while (true)
                    {
                        SkipSpace();
                        string key = pos < text.Length && text[pos] == '"' ? ReadString() : null;
                        SkipSpace();
                        if (key == null || pos >= text.Length || text[pos] != ':')
                            return null;
                        pos++;
                        JSONNode val = ReadValue();
                        if (val == null)
                            return null;
                        obj.Add(key, val);
                        SkipSpace();
                        if (pos >= text.Length) return null;
                        if (text[pos] == ',') { pos++; continue; }
                        if (text[pos] == '}') { pos++; return obj; }
                        return null;
                    }
                }
                if (c == '[')
                {
                    JSONArray arr = new JSONArray();
                    pos++;
                    SkipSpace();
                    if (pos < text.Length && text[pos] == ']') { pos++; return arr; }
                    while (true)
                    {
                        JSONNode val = ReadValue();
                        if (val == null)
                            return null;
                        arr.Add(val);
                        SkipSpace();
                        if (pos >= text.Length) return null;
                        if (text[pos] == ',') { pos++; continue; }
                        if (text[pos] == ']') { pos++; return arr; }
                        return null;
                    }
                }
                if (c == '"')
                {
                    string s = ReadString();
                    return s == null ? null : new JSONData(s);
                }
                int start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '-' || text[pos] == '+' || text[pos] == '.'))
                    pos++;
                string token = text.Substring(start, pos - start);
                double d;
                if (token == "true" || token == "false" || token == "null"
                    || (token.Length > 0 && double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)))
                    return new JSONData(token, false);
                return null;
            }

            // The unescaped string at pos (which holds the opening quote); null when it never ends.
            string ReadString()
            {
                StringBuilder sb = new StringBuilder();
                pos++;
                while (pos < text.Length)
                {
                    char c = text[pos++];
                    if (c == '"')
                        return sb.ToString();
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                        return null;
                    char e = text[pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                                return null;
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
                return null;
            }
        }
    }

    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> m_Fields = new List<KeyValuePair<string, JSONNode>>();

        public JSONClass()
        {
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                int index = IndexOf(aKey);
                // A missing key gives a new, detached JSONNode here, and its setter does nothing,
                // so json["a"]["b"] = x is silently dropped. In SimpleJSON it gives a
                // JSONLazyCreator, which adds the new node to this object once something is
                // assigned to it.
                return index < 0 ? new JSONNode() : m_Fields[index].Value;
            }
            set { Add(aKey, value); }
        }

        public override int Count { get { return m_Fields.Count; } }

        // A field of the same name is replaced; a null name adds the item under a new unique name.
        public override void Add(string aKey, JSONNode aItem)
        {
            // Only a null key gets a generated GUID name here. SimpleJSON does the same for an
            // empty key, but this stub stores "" as an ordinary field name, so a second Add with
            // "" replaces the first.
            if (aKey == null)
                aKey = System.Guid.NewGuid().ToString();
            int index = IndexOf(aKey);
            if (index >= 0)
                m_Fields[index] = new KeyValuePair<string, JSONNode>(aKey, aItem);
            else
                m_Fields.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
        }

        int IndexOf(string aKey)
        {
            for (int i = 0; i < m_Fields.Count; i++)
                if (m_Fields[i].Key == aKey)
                    return i;
            return -1;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < m_Fields.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, m_Fields[i].Key);
                sb.Append(':');
                if (m_Fields[i].Value == null) sb.Append("null");
                else m_Fields[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                if (m_List[i] == null) sb.Append("null");
                else m_List[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONData : JSONNode
    {
        string m_Data;
        bool m_IsString;

        public JSONData(string aData) : this(aData, true) { }
        public JSONData(bool aData) : this(aData ? "true" : "false", false) { }
        public JSONData(int aData) : this(aData.ToString(CultureInfo.InvariantCulture), false) { }

        internal JSONData(string aData, bool isString)
        {
            m_Data = aData;
            m_IsString = isString;
        }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value; m_IsString = true; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (m_Data == null) sb.Append("null");
            else if (m_IsString) WriteString(sb, m_Data);
            else sb.Append(m_Data);
        }
    }
}
