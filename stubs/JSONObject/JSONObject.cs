// Stand-in for the JSONObject plug-in: a JSON tree (object fields as parallel keys/list, array items
// in list) with a parser and a compact printer. Strings keep their JSON-escaped text in `str`: parsed
// text is kept as written between the quotes, added strings are escaped, and the printer writes
// `str` back between quotes, so text read back is the text that was parsed.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool useInt;
    public bool b;

    public JSONObject()
    {
    }

    // Parses the text; text that is not JSON gives a NULL object.
    public JSONObject(string text)
    {
        Parse(text, -2, false, false);
    }

    public static JSONObject Create(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        JSONObject obj = new JSONObject();
        obj.Parse(text, maxDepth, storeExcessLevels, strict);
        return obj;
    }

    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsString { get { return type == Type.STRING; } }
    public bool IsObject { get { return type == Type.OBJECT; } }
    public bool IsArray { get { return type == Type.ARRAY; } }

    // Number of array items or object fields.
    public int Count { get { return list == null ? 0 : list.Count; } }

    public JSONObject this[int index] { get { return list[index]; } }

    public JSONObject this[string name] { get { return GetField(name); } }

    public void AddField(string name, string val)
    {
        AddField(name, val == null ? null : new JSONObject { type = Type.STRING, str = Escape(val) });
    }

    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject { type = Type.NUMBER, i = val, n = val, useInt = true });
    }

    // Appends the field (a name may repeat; GetField finds the first). A null value is a JSON null.
    // A NULL or scalar object becomes an empty object first; an array keeps its items under their
    // indices as names.
    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            if (type != Type.ARRAY || list == null)
                list = new List<JSONObject>();
            keys = new List<string>(list.Count);
            for (int k = 0; k < list.Count; k++)
                keys.Add(k.ToString(CultureInfo.InvariantCulture));
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    public bool HasField(string name)
    {
        return IndexOf(name) >= 0;
    }

    // The first field of that name, or null.
    public JSONObject GetField(string name)
    {
        int index = IndexOf(name);
        return index < 0 ? null : list[index];
    }

    // ref forms: the value when the field holds one of that kind; else the fallback.
    public bool GetField(ref int field, string name, int fallback)
    {
        long v;
        bool found = TryLong(name, out v);
        field = found ? (int)v : fallback;
        return found;
    }

    public bool GetField(ref uint field, string name, uint fallback)
    {
        long v;
        bool found = TryLong(name, out v);
        field = found ? (uint)v : fallback;
        return found;
    }

    public bool GetField(ref float field, string name, float fallback)
    {
        JSONObject obj = GetField(name);
        bool found = obj != null && obj.type == Type.NUMBER;
        field = found ? (obj.useInt ? obj.i : obj.n) : fallback;
        return found;
    }

    public bool GetField(ref string field, string name, string fallback)
    {
        JSONObject obj = GetField(name);
        bool found = obj != null && obj.type == Type.STRING;
        field = found ? obj.str : fallback;
        return found;
    }

    // ref forms without a fallback: the field is left as it is when missing.
    public bool GetField(ref int field, string name)
    {
        return GetField(ref field, name, field);
    }

    public bool GetField(ref float field, string name)
    {
        return GetField(ref field, name, field);
    }

    // String, number and bool fields as text; objects and arrays as their JSON; null fields left out.
    public Dictionary<string, string> ToDictionary()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        if (type != Type.OBJECT)
            return result;
        for (int k = 0; k < list.Count; k++)
        {
            JSONObject val = list[k];
            if (val == null || val.type == Type.NULL)
                continue;
            result[keys[k]] = val.type == Type.STRING ? val.str : val.ToString();
        }
        return result;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING:
                sb.Append('"').Append(str).Append('"');
                break;
            case Type.NUMBER:
                if (useInt)
                    sb.Append(i.ToString(CultureInfo.InvariantCulture));
                else if (float.IsNaN(n) || float.IsInfinity(n))
                    sb.Append("null");
                else
                    sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.BAKED:
                sb.Append(str);
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    sb.Append('"').Append(Escape(keys[k])).Append("\":");
                    list[k].Print(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    list[k].Print(sb);
                }
                sb.Append(']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    int IndexOf(string name)
    {
        if (type != Type.OBJECT || keys == null)
            return -1;
        return keys.IndexOf(name);
    }

    bool TryLong(string name, out long value)
    {
        JSONObject obj = GetField(name);
        value = 0;
        if (obj == null || obj.type != Type.NUMBER)
            return false;
        value = obj.useInt ? obj.i : (long)obj.n;
        return true;
    }

    static string Escape(string s)
    {
        StringBuilder sb = null;
        for (int k = 0; k < s.Length; k++)
        {
            char c = s[k];
            string rep = null;
            switch (c)
            {
                case '"': rep = "\\\""; break;
                case '\\': rep = "\\\\"; break;
                case '\n': rep = "\\n"; break;
                case '\r': rep = "\\r"; break;
                case '\t': rep = "\\t"; break;
                case '\b': rep = "\\b"; break;
                case '\f': rep = "\\f"; break;
                default:
                    if (c < ' ') rep = "\\u" + ((int)c).ToString("x4");
                    break;
            }
            if (rep != null && sb == null)
                sb = new StringBuilder(s, 0, k, s.Length + 8);
            if (sb != null)
            {
                if (rep != null) sb.Append(rep);
                else sb.Append(c);
            }
        }
        return sb == null ? s : sb.ToString();
    }

    // ---- parser ----

    // Fills this object from the text. maxDepth < 0 means no limit; past the limit a nested object or
    // array is kept as its raw text (BAKED) when storeExcessLevels is set, else left out. strict also
    // rejects text after the root value. Any syntax error leaves a NULL object.
    void Parse(string text, int maxDepth, bool storeExcessLevels, bool strict)
    {
        Parser p = new Parser { text = text ?? string.Empty, maxDepth = maxDepth, storeExcessLevels = storeExcessLevels };
        JSONObject root = null;
        p.SkipSpace();
        if (p.pos < p.text.Length)
        {
            root = p.ReadValue(0);
            if (root != null && strict)
            {
                p.SkipSpace();
                if (p.pos != p.text.Length)
                    root = null;
            }
        }
        if (root == null)
            return;
        type = root.type;
        list = root.list;
        keys = root.keys;
        str = root.str;
        n = root.n;
        i = root.i;
        useInt = root.useInt;
        b = root.b;
    }

    class Parser
    {
        public string text;
        public int pos;
        public int maxDepth;
        public bool storeExcessLevels;

        public void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        // One value at pos, or null on a syntax error. depth counts the containers around it.
        public JSONObject ReadValue(int depth)
        {
            SkipSpace();
            if (pos >= text.Length)
                return null;
            char c = text[pos];
            if (c == '{' || c == '[')
            {
                if (maxDepth >= 0 && depth >= maxDepth)
                {
                    int start = pos;
                    if (!SkipContainer())
                        return null;
                    if (!storeExcessLevels)
                        return new JSONObject();
                    return new JSONObject { type = Type.BAKED, str = text.Substring(start, pos - start) };
                }
                return c == '{' ? ReadObject(depth) : ReadArray(depth);
            }
            if (c == '"')
            {
                string s = ReadString();
                return s == null ? null : new JSONObject { type = Type.STRING, str = s };
            }
            if (Match("true"))
                return new JSONObject { type = Type.BOOL, b = true };
            if (Match("false"))
                return new JSONObject { type = Type.BOOL, b = false };
            if (Match("null"))
                return new JSONObject();
            return ReadNumber();
        }

        JSONObject ReadObject(int depth)
        {
            JSONObject obj = new JSONObject { type = Type.OBJECT, keys = new List<string>(), list = new List<JSONObject>() };
            pos++;
            SkipSpace();
            if (pos < text.Length && text[pos] == '}')
            {
                pos++;
                return obj;
            }
            while (true)
            {
                SkipSpace();
                if (pos >= text.Length || text[pos] != '"')
                    return null;
                string key = ReadString();
                if (key == null)
                    return null;
                SkipSpace();
                if (pos >= text.Length || text[pos] != ':')
                    return null;
                pos++;
                JSONObject val = ReadValue(depth + 1);
                if (val == null)
                    return null;
                obj.keys.Add(key);
                obj.list.Add(val);
                SkipSpace();
                if (pos >= text.Length)
                    return null;
                if (text[pos] == ',') { pos++; continue; }
                if (text[pos] == '}') { pos++; return obj; }
                return null;
            }
        }

        JSONObject ReadArray(int depth)
        {
            JSONObject arr = new JSONObject { type = Type.ARRAY, list = new List<JSONObject>() };
            pos++;
            SkipSpace();
            if (pos < text.Length && text[pos] == ']')
            {
                pos++;
                return arr;
            }
            while (true)
            {
                JSONObject val = ReadValue(depth + 1);
                if (val == null)
                    return null;
                arr.list.Add(val);
                SkipSpace();
                if (pos >= text.Length)
                    return null;
                if (text[pos] == ',') { pos++; continue; }
                if (text[pos] == ']') { pos++; return arr; }
                return null;
            }
        }

        // The text between the quotes, escapes kept as written; null when the string never ends.
        string ReadString()
        {
            int start = ++pos;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (c == '\\') { pos += 2; continue; }
                if (c == '"')
                {
                    string s = text.Substring(start, pos - start);
                    pos++;
                    return s;
                }
                pos++;
            }
            return null;
        }

        JSONObject ReadNumber()
        {
            int start = pos;
            bool isFloat = false;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (c == '.' || c == 'e' || c == 'E') isFloat = true;
                else if (!(c >= '0' && c <= '9') && c != '-' && c != '+') break;
                pos++;
            }
            string s = text.Substring(start, pos - start);
            if (s.Length == 0)
                return null;
            long l;
            if (!isFloat && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                return new JSONObject { type = Type.NUMBER, i = l, n = l, useInt = true };
            double d;
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return null;
            return new JSONObject { type = Type.NUMBER, n = (float)d, i = (long)d };
        }

        bool Match(string word)
        {
            if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
                return false;
            pos += word.Length;
            return true;
        }

        // Moves past a whole object or array (strings skipped as units); false if it never closes.
        bool SkipContainer()
        {
            int level = 0;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (c == '"')
                {
                    if (ReadString() == null)
                        return false;
                    continue;
                }
                pos++;
                if (c == '{' || c == '[') level++;
                else if (c == '}' || c == ']')
                {
                    if (--level == 0)
                        return true;
                }
            }
            return false;
        }
    }
}

// The out forms of GetField: the fallback (default 0 / null) when missing. They are extension
// methods because C# cannot overload the ref forms above on out alone.
public static class JSONObjectOutFields
{
    public static bool GetField(this JSONObject obj, out int field, string name, int fallback = 0)
    {
        field = 0;
        return obj.GetField(ref field, name, fallback);
    }

    public static bool GetField(this JSONObject obj, out string field, string name, string fallback = null)
    {
        field = null;
        return obj.GetField(ref field, name, fallback);
    }
}
