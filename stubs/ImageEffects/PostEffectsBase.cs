// Stand-in for the Standard Assets image-effect base PostEffectsBase, in the project's variant
// (OnAwake/OnFinish virtuals): support checks and the materials the effect creates for its shaders.
using System.Collections.Generic;
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    protected bool m_isSupported = true;
    readonly List<Material> m_createdMaterials = new List<Material>();

    void Awake()
    {
        OnAwake();
    }

    void OnDestroy()
    {
        OnFinish();
    }

    protected virtual void OnAwake()
    {
    }

    // Destroys the materials this effect created.
    protected virtual void OnFinish()
    {
        foreach (Material m in m_createdMaterials)
        {
            if (m != null) DestroyImmediate(m);
        }
        m_createdMaterials.Clear();
    }

    // Returns m2Create when it already uses shader s, else a new material for s; null (and the
    // effect disabled) when the shader is missing or not supported.
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (s == null)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }
        if (s.isSupported && m2Create != null && m2Create.shader == s)
            return m2Create;
        if (!s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + s.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }
        m2Create = new Material(s);
        m2Create.hideFlags = HideFlags.DontSave;
        m_createdMaterials.Add(m2Create);
        return m2Create;
    }

    // Marks the effect supported; with needDepth the camera it sits on also renders depth.
    protected bool CheckSupport(bool needDepth)
    {
        m_isSupported = true;
        if (needDepth)
        {
            Camera cam = GetComponent<Camera>();
            if (cam != null) cam.depthTextureMode |= DepthTextureMode.Depth;
        }
        return m_isSupported;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    protected void NotSupported()
    {
        enabled = false;
        m_isSupported = false;
    }
}
