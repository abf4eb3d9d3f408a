/*
 * Builds lookup tables over the shaders listed in m_shaders: name to shader, groups keyed by the
 * shader's ShadowCaster tag, as sets of shaders and as sets of names, and per-shader properties.
 * CheckInit builds these tables once, while m_shaderLut is still null. It runs from OnInitialize
 * and again from every _Find. A temporary material made from the first supported shader is reused
 * to read each shader's tag, and it is destroyed when the build ends. The static methods go
 * through the shared instance when it is valid, and otherwise fall back to Shader.Find or to empty
 * results.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderCollection : CalraBex.MonoSingleton<ShaderCollection>
{
    /// <summary>
    /// Name of the tag read from each shader; its value makes a group key such as
    /// "ShadowCaster=Yes".
    /// </summary>
    public const string Shader_ReplacementTag = "ShadowCaster";
    public const string Shader_ReplacementTag_Value = "Yes";
    public const string Shader_ReplacementTag_ValueSkinning = "Yes-Skinning";

    /// <summary>
    /// Bit flags combined with |=; Unknown is 0, meaning no flags.
    /// </summary>
    public enum ShaderProps
    {
        Unknown,
        NeedNormal = 0x00000001,
    }

    private Dictionary<string, Shader> m_shaderLut = null;
    private Dictionary<string, HashSet<Shader>> m_shaderGroups = null;
    private Dictionary<string, HashSet<string>> m_shaderNameGroups = null;
    /// <summary>
    /// For each shader: the group keyword, or an empty string when the shader has no tag, paired
    /// with its ShaderProps bits as an int.
    /// </summary>
    private Dictionary<Shader, KeyValuePair<string, int>> m_shaderProps;

    protected override void OnInitialize()
    {
        LogFile.Instance.Log("ShaderCollection.OnInitialize");
        CheckInit();
    }

    protected override void OnUninitialize()
    {
        LogFile.Instance.Log("ShaderCollection.OnUninitialize");
        // With m_shaderLut null, a later CheckInit runs again, and with m_shaders also null it
        // would build an empty name table.
        m_shaderLut = null;
        m_shaders = null;
    }

    private bool CheckShaderNeedNormal(string shaderName, Shader shader)
    {
        // A plain case-sensitive substring test on the shader name: any name containing "xray^",
        // "rim^" or "hero^" counts.
        if (shaderName.Contains("xray^") || shaderName.Contains("rim^") || shaderName.Contains("hero^"))
        {
            return true;
        }

        return false;
    }

    private void CheckInit()
    {
        // A null m_shaderLut marks the tables as not built; m_shaderProps is recreated at the same
        // moment.
        if (m_shaderLut == null)
        {
            m_shaderProps = new Dictionary<Shader, KeyValuePair<string, int>>();

            m_shaderLut = new Dictionary<string, Shader>(m_shaders != null ? m_shaders.Length : 0);

            if (m_shaders != null)
            {
                LogFile.Instance.Log("ShaderCollection Count: {0}", m_shaders.Length);

                Material shaderTestHelperMaterial = null;

                try
                {
                    for (int j = 0; j < m_shaders.Length; ++j)
                    {
                        Shader shader = m_shaders[j];
                        // Null or unsupported shaders get no entry in any table, so _Find falls
                        // back to Shader.Find for them.
                        if (shader == null || !shader.isSupported) continue;

                        // A single material serves the whole loop, because GetTag is read through
                        // a material and swapping its shader is enough.
                        if (shaderTestHelperMaterial == null)
                        {
                            shaderTestHelperMaterial = new Material(shader);
                        }

                        string key = shader.name;

                        if (!m_shaderLut.ContainsKey(key))
                        {
                            m_shaderLut.Add(key, shader);
                        }
                        else
                        {
                            // On a duplicate name the first shader stays in the name table, but
                            // the later one is still grouped and given properties below.
                            LogFile.Instance.LogError("Shader {0} already in cache.", key);
                        }

                        shaderTestHelperMaterial.shader = shader;

                        // Ends up either empty or holding just the group keyword, and becomes the
                        // string half of the property pair.
                        var sb = Common.StringUtils.newStringBuilder;

                        // With searchFallbacks false, only this shader's own tag is read; an empty
                        // string means the tag is absent.
                        string replacementVal = shaderTestHelperMaterial.GetTag(Shader_ReplacementTag, false);

                        if (!string.IsNullOrEmpty(replacementVal))
                        {
                            string keyword = Shader_ReplacementTag + "=" + replacementVal;

                            sb.Append(keyword);

                            if (m_shaderGroups == null) m_shaderGroups = new Dictionary<string, HashSet<Shader>>();

                            HashSet<Shader> group = null;

                            if (!m_shaderGroups.TryGetValue(keyword, out group))
                            {
                                group = new HashSet<Shader>();
                                m_shaderGroups.Add(keyword, group);
                            }

                            // The name is recorded only when the shader is new to the group, so
                            // the name sets follow the shader sets.
                            if (group.Add(shader))
                            {
                                if (m_shaderNameGroups == null) m_shaderNameGroups = new Dictionary<string, HashSet<string>>();

                                HashSet<string> shaderNameGroup = null;

                                if (!m_shaderNameGroups.TryGetValue(keyword, out shaderNameGroup))
                                {
                                    shaderNameGroup = new HashSet<string>();
                                    m_shaderNameGroups.Add(keyword, shaderNameGroup);
                                }

                                shaderNameGroup.Add(key);
                            }
                        }

                        var shaderProps = ShaderProps.Unknown;

                        if (CheckShaderNeedNormal(key, shader))
                        {
                            shaderProps |= ShaderProps.NeedNormal;
                        }

                        // Example: a shader named "fx/rim^glow" whose tag is "Yes" is stored as
                        // ("ShadowCaster=Yes", 1).
                        m_shaderProps[shader] = new KeyValuePair<string, int>(sb.ToString(), (int)shaderProps);
                    }
                }
                finally
                {
                    // Runs even if the loop throws, so the helper material is destroyed even when
                    // the build fails.
                    if (shaderTestHelperMaterial != null)
                    {
                        DestroyImmediate(shaderTestHelperMaterial);
                    }
                }
            }
        }
    }

    public Shader[] m_shaders;

    public int Count
    {
        get
        {
            if (m_shaders == null) return 0;
            return m_shaders.Length;
        }
    }

    /// <summary>
    /// Returns the cached shader when present; otherwise Shader.Find decides.
    /// </summary>
    private Shader _Find(string name)
    {
        CheckInit();
        Shader ret = null;
        if (m_shaderLut != null)
        {
            m_shaderLut.TryGetValue(name, out ret);
        }
        return ret != null ? ret : Shader.Find(name);
    }

    private bool _IsShaderInGroup(string key, Shader shader)
    {
        if (m_shaderGroups != null)
        {
            HashSet<Shader> output = null;

            if (m_shaderGroups.TryGetValue(key, out output))
            {
                return output.Contains(shader);
            }
        }

        return false;
    }

    private bool _IsShaderNameInGroup(string key, string shaderName)
    {
        if (m_shaderNameGroups != null)
        {
            HashSet<string> output = null;

            if (m_shaderNameGroups.TryGetValue(key, out output))
            {
                return output.Contains(shaderName);
            }
        }

        return false;
    }

    private KeyValuePair<string, int> _GetShaderProps(Shader shader)
    {
        var output = new KeyValuePair<string, int>(string.Empty, 0);

        if (m_shaderProps != null)
        {
            // On a miss, TryGetValue overwrites output with the default pair, so the key is null
            // rather than the empty string.
            m_shaderProps.TryGetValue(shader, out output);
            return output;
        }

        return output;
    }

    /// <summary>
    /// key must be in the full "ShadowCaster=value" form, such as "ShadowCaster=Yes-Skinning".
    /// </summary>
    public static bool IsShaderInGroup(string key, Shader shader)
    {
        return valid ? sharedInstance._IsShaderInGroup(key, shader) : false;
    }

    public static bool IsShaderNameInGroup(string key, string shaderName)
    {
        return valid ? sharedInstance._IsShaderNameInGroup(key, shaderName) : false;
    }

    public static KeyValuePair<string, int> GetShaderProps(Shader shader)
    {
        return valid ? sharedInstance._GetShaderProps(shader) : new KeyValuePair<string, int>(string.Empty, 0);
    }

    public static Shader Find(string name)
    {
        return valid ? sharedInstance._Find(name) : Shader.Find(name);
    }
}
