// Stand-in for UnityEngine.Shader, Material and MaterialPropertyBlock: shaders found by name,
// stable property ids, global shader values and keywords, and materials that keep every property,
// keyword, tag and render queue set on them. Nothing is compiled or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // property values by id, as one material, property block or the global shader state holds them:
    // float, Color, Vector4, Matrix4x4, Texture or an array of floats/vectors/matrices. Texture scale and
    // offset sit beside them (xy scale, zw offset). Plain dictionaries, so that a cloned material
    // (Instantiate) gets copies of its own.
    internal static class ShaderValues
    {
        public static Dictionary<int, object> New() { return new Dictionary<int, object>(); }

        public static void CopyInto(Dictionary<int, object> from, Dictionary<int, object> to)
        {
            to.Clear();
            foreach (var kv in from) to[kv.Key] = kv.Value;
        }

        public static float GetFloat(Dictionary<int, object> d, int id)
        {
            return d.TryGetValue(id, out object v) && v is float f ? f : 0f;
        }
        public static Color GetColor(Dictionary<int, object> d, int id, Color fallback)
        {
            if (!d.TryGetValue(id, out object v)) return fallback;
            if (v is Color c) return c;
            if (v is Vector4 w) return new Color(w.x, w.y, w.z, w.w);
            return fallback;
        }
        public static Vector4 GetVector(Dictionary<int, object> d, int id)
        {
            if (!d.TryGetValue(id, out object v)) return Vector4.zero;
            if (v is Vector4 w) return w;
            if (v is Color c) return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
        }
        public static Matrix4x4 GetMatrix(Dictionary<int, object> d, int id)
        {
            return d.TryGetValue(id, out object v) && v is Matrix4x4 m ? m : Matrix4x4.identity;
        }
        public static Texture GetTexture(Dictionary<int, object> d, int id)
        {
            return d.TryGetValue(id, out object v) ? v as Texture : null;
        }
        public static T[] GetArray<T>(Dictionary<int, object> d, int id)
        {
            return d.TryGetValue(id, out object v) && v is T[] a ? (T[])a.Clone() : null;
        }
        public static void SetArray<T>(Dictionary<int, object> d, int id, T[] values)
        {
            if (values == null) throw new ArgumentNullException("values");
            d[id] = values.Clone();
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly HashSet<string> s_globalKeywords = new HashSet<string>();
        internal static readonly Dictionary<int, object> s_globals = ShaderValues.New();

        // the properties this shader declares (filled by whoever loads its description)
        internal readonly HashSet<int> m_declared = new HashSet<int>();
        int m_renderQueue = 2000;

        internal Shader(string shaderName) { name = shaderName; }

        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = -1;
        public static int globalMaximumLOD { get; set; } = -1;
        public int renderQueue { get { return m_renderQueue; } internal set { m_renderQueue = value; } }
        public int passCount { get { return 1; } }
        public static string globalRenderPipeline { get; set; } = "";

        // one shader object per name: finding a name twice gives the same shader
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            name = new string(name.AsSpan());
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader s) || !s)
                {
                    s = new Shader(name);
                    s.m_isAsset = true;
                    s_shaders[name] = s;
                }
                return s;
            }
        }

        // ids are handed out in first-asked order and never change for a name
        public static int PropertyToID(string name)
        {
            if (name == null) name = "";
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id))
                {
                    id = s_ids.Count + 1;
                    s_ids[name] = id;
                }
                return id;
            }
        }

        internal void DeclareProperty(string name) { m_declared.Add(PropertyToID(name)); }

        public static void EnableKeyword(string keyword) { lock (s_globalKeywords) s_globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { lock (s_globalKeywords) s_globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { lock (s_globalKeywords) return s_globalKeywords.Contains(keyword); }

        public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
        public static void SetGlobalFloat(int nameID, float value) { s_globals[nameID] = value; }
        public static void SetGlobalInt(string name, int value) { SetGlobalFloat(name, value); }
        public static void SetGlobalInt(int nameID, int value) { SetGlobalFloat(nameID, value); }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalVector(int nameID, Vector4 value) { s_globals[nameID] = value; }
        public static void SetGlobalColor(string name, Color value) { SetGlobalColor(PropertyToID(name), value); }
        public static void SetGlobalColor(int nameID, Color value) { s_globals[nameID] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { SetGlobalMatrix(PropertyToID(name), value); }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { s_globals[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { SetGlobalTexture(PropertyToID(name), value); }
        public static void SetGlobalTexture(int nameID, Texture value) { s_globals[nameID] = value; }
        public static void SetGlobalFloatArray(string name, float[] values) { SetGlobalFloatArray(PropertyToID(name), values); }
        public static void SetGlobalFloatArray(int nameID, float[] values) { ShaderValues.SetArray(s_globals, nameID, values); }
        public static void SetGlobalVectorArray(string name, Vector4[] values) { SetGlobalVectorArray(PropertyToID(name), values); }
        public static void SetGlobalVectorArray(int nameID, Vector4[] values) { ShaderValues.SetArray(s_globals, nameID, values); }
        public static void SetGlobalMatrixArray(string name, Matrix4x4[] values) { SetGlobalMatrixArray(PropertyToID(name), values); }
        public static void SetGlobalMatrixArray(int nameID, Matrix4x4[] values) { ShaderValues.SetArray(s_globals, nameID, values); }

        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static float GetGlobalFloat(int nameID) { return ShaderValues.GetFloat(s_globals, nameID); }
        public static int GetGlobalInt(string name) { return (int)GetGlobalFloat(name); }
        public static int GetGlobalInt(int nameID) { return (int)GetGlobalFloat(nameID); }
        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(int nameID) { return ShaderValues.GetVector(s_globals, nameID); }
        public static Color GetGlobalColor(string name) { return GetGlobalColor(PropertyToID(name)); }
        public static Color GetGlobalColor(int nameID) { return ShaderValues.GetColor(s_globals, nameID, new Color(0f, 0f, 0f, 0f)); }
        public static Matrix4x4 GetGlobalMatrix(string name) { return GetGlobalMatrix(PropertyToID(name)); }
        public static Matrix4x4 GetGlobalMatrix(int nameID) { return ShaderValues.GetMatrix(s_globals, nameID); }
        public static Texture GetGlobalTexture(string name) { return GetGlobalTexture(PropertyToID(name)); }
        public static Texture GetGlobalTexture(int nameID) { return ShaderValues.GetTexture(s_globals, nameID); }

        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        internal readonly Dictionary<int, object> m_values = ShaderValues.New();
        internal readonly Dictionary<int, Vector4> m_st = new Dictionary<int, Vector4>();
        readonly HashSet<string> m_keywords = new HashSet<string>();
        readonly Dictionary<string, string> m_tags = new Dictionary<string, string>();
        Shader m_shader;
        int m_renderQueue = -1;

        static readonly int s_colorId = Shader.PropertyToID("_Color");
        static readonly int s_mainTexId = Shader.PropertyToID("_MainTex");

        public Material(Shader shader) { m_shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            CopyAll(source);
        }
        [Obsolete("Creating materials from shader source string is no longer supported. Use Shader assets instead.")]
        public Material(string contents) { m_shader = Shader.Find("Hidden/InternalErrorShader"); }

        void CopyAll(Material source)
        {
            m_shader = source.m_shader;
            m_renderQueue = source.m_renderQueue;
            ShaderValues.CopyInto(source.m_values, m_values);
            m_st.Clear(); foreach (var kv in source.m_st) m_st[kv.Key] = kv.Value;
            m_keywords.Clear(); m_keywords.UnionWith(source.m_keywords);
            m_tags.Clear(); foreach (var kv in source.m_tags) m_tags[kv.Key] = kv.Value;
            enableInstancing = source.enableInstancing;
            globalIlluminationFlags = source.globalIlluminationFlags;
        }

        public Shader shader { get { return m_shader; } set { m_shader = value; } }

        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : (m_shader ? m_shader.renderQueue : 2000); }
            set { m_renderQueue = value; }
        }
        public int rawRenderQueue { get { return m_renderQueue; } }
        public int passCount { get { return m_shader ? m_shader.passCount : 0; } }
        public bool enableInstancing { get; set; }
        public bool doubleSidedGI { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        public Color color { get { return ShaderValues.GetColor(m_values, s_colorId, Color.white); } set { m_values[s_colorId] = value; } }
        public Texture mainTexture { get { return GetTexture(s_mainTexId); } set { SetTexture(s_mainTexId, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(s_mainTexId); } set { SetTextureOffset(s_mainTexId, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(s_mainTexId); } set { SetTextureScale(s_mainTexId, value); } }

        // ---- keywords ----
        public string[] shaderKeywords
        {
            get { string[] a = new string[m_keywords.Count]; m_keywords.CopyTo(a); return a; }
            set { m_keywords.Clear(); if (value != null) foreach (string k in value) if (!string.IsNullOrEmpty(k)) m_keywords.Add(k); }
        }
        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }

        // ---- tags ----
        public void SetOverrideTag(string tag, string val)
        {
            if (string.IsNullOrEmpty(val)) m_tags.Remove(tag); else m_tags[tag] = val;
        }
        public string GetTag(string tag, bool searchFallbacks) { return GetTag(tag, searchFallbacks, ""); }
        public string GetTag(string tag, bool searchFallbacks, string defaultValue)
        {
            return m_tags.TryGetValue(tag, out string v) ? v : defaultValue;
        }

        public bool SetPass(int pass) { return pass >= 0 && pass < passCount; }
        public int FindPass(string passName) { return -1; }
        public string GetPassName(int pass) { return ""; }
        public void SetShaderPassEnabled(string passName, bool enabled) { }
        public bool GetShaderPassEnabled(string passName) { return true; }

        // a property exists when it was set on this material or its shader declares it
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return m_values.ContainsKey(nameID) || (m_shader && m_shader.m_declared.Contains(nameID)); }

        // ---- setters ----
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetInteger(string name, int value) { SetFloat(name, value); }
        public void SetInteger(int nameID, int value) { SetFloat(nameID, value); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_values[nameID] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_values[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_values[nameID] = value; }
        public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(int nameID, Vector2 value) { Vector4 st = ST(nameID); m_st[nameID] = new Vector4(st.x, st.y, value.x, value.y); }
        public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
        public void SetTextureScale(int nameID, Vector2 value) { Vector4 st = ST(nameID); m_st[nameID] = new Vector4(value.x, value.y, st.z, st.w); }
        public void SetFloatArray(string name, float[] values) { SetFloatArray(Shader.PropertyToID(name), values); }
        public void SetFloatArray(int nameID, float[] values) { ShaderValues.SetArray(m_values, nameID, values); }
        public void SetFloatArray(string name, List<float> values) { SetFloatArray(name, values.ToArray()); }
        public void SetVectorArray(string name, Vector4[] values) { SetVectorArray(Shader.PropertyToID(name), values); }
        public void SetVectorArray(int nameID, Vector4[] values) { ShaderValues.SetArray(m_values, nameID, values); }
        public void SetVectorArray(string name, List<Vector4> values) { SetVectorArray(name, values.ToArray()); }
        public void SetMatrixArray(string name, Matrix4x4[] values) { SetMatrixArray(Shader.PropertyToID(name), values); }
        public void SetMatrixArray(int nameID, Matrix4x4[] values) { ShaderValues.SetArray(m_values, nameID, values); }

        // ---- getters ----
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return ShaderValues.GetFloat(m_values, nameID); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public int GetInteger(string name) { return (int)GetFloat(name); }
        public int GetInteger(int nameID) { return (int)GetFloat(nameID); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return ShaderValues.GetColor(m_values, nameID, nameID == s_colorId ? Color.white : new Color(0f, 0f, 0f, 0f)); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return ShaderValues.GetVector(m_values, nameID); }
        public Matrix4x4 GetMatrix(string name) { return GetMatrix(Shader.PropertyToID(name)); }
        public Matrix4x4 GetMatrix(int nameID) { return ShaderValues.GetMatrix(m_values, nameID); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return ShaderValues.GetTexture(m_values, nameID); }
        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
        public Vector2 GetTextureOffset(int nameID) { Vector4 st = ST(nameID); return new Vector2(st.z, st.w); }
        public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
        public Vector2 GetTextureScale(int nameID) { Vector4 st = ST(nameID); return new Vector2(st.x, st.y); }
        Vector4 ST(int nameID) { return m_st.TryGetValue(nameID, out Vector4 st) ? st : new Vector4(1f, 1f, 0f, 0f); }
        public float[] GetFloatArray(string name) { return ShaderValues.GetArray<float>(m_values, Shader.PropertyToID(name)); }
        public Vector4[] GetVectorArray(string name) { return ShaderValues.GetArray<Vector4>(m_values, Shader.PropertyToID(name)); }
        public Matrix4x4[] GetMatrixArray(string name) { return GetMatrixArray(Shader.PropertyToID(name)); }
        public Matrix4x4[] GetMatrixArray(int nameID) { return ShaderValues.GetArray<Matrix4x4>(m_values, nameID); }
        public string[] GetTexturePropertyNames() { return new string[0]; }
        public int[] GetTexturePropertyNameIDs() { List<int> r = new List<int>(); foreach (var kv in m_values) if (kv.Value is Texture) r.Add(kv.Key); return r.ToArray(); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            Shader keep = m_shader;
            CopyAll(mat);
            m_shader = keep;
        }

        // blends the colors and floats both materials hold
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in start.m_values)
            {
                if (!end.m_values.TryGetValue(kv.Key, out object e)) continue;
                if (kv.Value is float a && e is float b) m_values[kv.Key] = Mathf.Lerp(a, b, t);
                else if (kv.Value is Color ca && e is Color cb) m_values[kv.Key] = Color.Lerp(ca, cb, t);
            }
        }

        public int ComputeCRC()
        {
            unchecked
            {
                int h = m_shader ? m_shader.name.GetHashCode() : 0;
                foreach (string k in m_keywords) h = h * 31 + k.GetHashCode();
                foreach (var kv in m_values)
                    if (kv.Value is float || kv.Value is Color || kv.Value is Vector4) h = h * 31 + kv.Key * 17 + kv.Value.GetHashCode();
                return h;
            }
        }

        // deep copy used when the engine clones a material (Instantiate, Renderer.material)
        internal Material CloneMaterial() { Material m = new Material(this); m.name = name + " (Instance)"; return m; }
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> m_values = ShaderValues.New();

        public bool isEmpty { get { return m_values.Count == 0; } }
        public void Clear() { m_values.Clear(); }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_values[nameID] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_values[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_values[nameID] = value; }
        public void SetFloatArray(string name, float[] values) { ShaderValues.SetArray(m_values, Shader.PropertyToID(name), values); }
        public void SetVectorArray(string name, Vector4[] values) { ShaderValues.SetArray(m_values, Shader.PropertyToID(name), values); }
        public void SetMatrixArray(string name, Matrix4x4[] values) { ShaderValues.SetArray(m_values, Shader.PropertyToID(name), values); }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return ShaderValues.GetFloat(m_values, nameID); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return ShaderValues.GetColor(m_values, nameID, new Color(0f, 0f, 0f, 0f)); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return ShaderValues.GetVector(m_values, nameID); }
        public Matrix4x4 GetMatrix(string name) { return GetMatrix(Shader.PropertyToID(name)); }
        public Matrix4x4 GetMatrix(int nameID) { return ShaderValues.GetMatrix(m_values, nameID); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return ShaderValues.GetTexture(m_values, nameID); }

        internal void CopyFrom(MaterialPropertyBlock other) { ShaderValues.CopyInto(other.m_values, m_values); }
    }
}
