// Stand-in for UnityEngine.Shader and Material: shaders found by name,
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
        /// <summary>
        /// Every shader starts at queue 2000 here, and Find never changes it; in Unity a shader's
        /// queue comes from its own Queue tag, so transparent or overlay shaders report other
        /// values.
        /// </summary>
        int m_renderQueue = 2000;

        internal Shader(string shaderName) { name = shaderName; }

        /// <summary>
        /// isSupported is fixed at true here, whereas Unity gives false for a shader that the
        /// current graphics hardware or API cannot run.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int renderQueue { get { return m_renderQueue; } internal set { m_renderQueue = value; } }
        /// <summary>
        /// Fixed at one pass; Unity reports the number of passes the shader's active subshader
        /// really has.
        /// </summary>
        public int passCount { get { return 1; } }

        // one shader object per name: finding a name twice gives the same shader
        public static Shader Find(string name)
        {
            // Any non-empty name yields a shader here, made on its first request; Unity returns
            // null when no shader of that name is loaded or included in the build.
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

        public static void EnableKeyword(string keyword) { lock (s_globalKeywords) s_globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { lock (s_globalKeywords) s_globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { lock (s_globalKeywords) return s_globalKeywords.Contains(keyword); }

        public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
        public static void SetGlobalFloat(int nameID, float value) { s_globals[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalVector(int nameID, Vector4 value) { s_globals[nameID] = value; }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { s_globals[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { SetGlobalTexture(PropertyToID(name), value); }
        public static void SetGlobalTexture(int nameID, Texture value) { s_globals[nameID] = value; }

        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static float GetGlobalFloat(int nameID) { return ShaderValues.GetFloat(s_globals, nameID); }
        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(int nameID) { return ShaderValues.GetVector(s_globals, nameID); }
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
        public int passCount { get { return m_shader ? m_shader.passCount : 0; } }
        public bool enableInstancing { get; set; }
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
            // Only tags set through SetOverrideTag are seen, and searchFallbacks is ignored; Unity
            // also looks up the tags the shader itself declares, and those of its fallbacks when
            // asked, so a tag such as RenderType is found there without any override.
            return m_tags.TryGetValue(tag, out string v) ? v : defaultValue;
        }

        /// <summary>
        /// This only checks the pass index against passCount; Unity also activates the pass for
        /// immediate drawing, which never happens here.
        /// </summary>
        public bool SetPass(int pass) { return pass >= 0 && pass < passCount; }

        // a property exists when it was set on this material or its shader declares it
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return m_values.ContainsKey(nameID) || (m_shader && m_shader.m_declared.Contains(nameID)); }

        // ---- setters ----
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_values[nameID] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_values[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_values[nameID] = value; }
        public void SetTextureOffset(int nameID, Vector2 value) { Vector4 st = ST(nameID); m_st[nameID] = new Vector4(st.x, st.y, value.x, value.y); }
        public void SetTextureScale(int nameID, Vector2 value) { Vector4 st = ST(nameID); m_st[nameID] = new Vector4(value.x, value.y, st.z, st.w); }
        public void SetMatrixArray(int nameID, Matrix4x4[] values) { ShaderValues.SetArray(m_values, nameID, values); }

        // ---- getters ----
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return ShaderValues.GetFloat(m_values, nameID); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return ShaderValues.GetColor(m_values, nameID, nameID == s_colorId ? Color.white : new Color(0f, 0f, 0f, 0f)); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return ShaderValues.GetVector(m_values, nameID); }
        public Matrix4x4 GetMatrix(int nameID) { return ShaderValues.GetMatrix(m_values, nameID); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return ShaderValues.GetTexture(m_values, nameID); }
        public Vector2 GetTextureOffset(int nameID) { Vector4 st = ST(nameID); return new Vector2(st.z, st.w); }
        public Vector2 GetTextureScale(int nameID) { Vector4 st = ST(nameID); return new Vector2(st.x, st.y); }
        Vector4 ST(int nameID) { return m_st.TryGetValue(nameID, out Vector4 st) ? st : new Vector4(1f, 1f, 0f, 0f); }
        public Matrix4x4[] GetMatrixArray(string name) { return GetMatrixArray(Shader.PropertyToID(name)); }
        public Matrix4x4[] GetMatrixArray(int nameID) { return ShaderValues.GetArray<Matrix4x4>(m_values, nameID); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            Shader keep = m_shader;
            CopyAll(mat);
            m_shader = keep;
        }

        // deep copy used when the engine clones a material (Instantiate, Renderer.material)
        internal Material CloneMaterial() { Material m = new Material(this); m.name = name + " (Instance)"; return m; }
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }
}
