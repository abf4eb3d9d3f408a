/*
 * A camera image effect that makes the camera render a depth texture while the component is
 * enabled and restores the camera's previous depth mode when it is disabled or destroyed. Each
 * frame it draws the source through a material created lazily from a shader found by name. _Factor
 * and _Offset are passed only when the material declares them. If no shader is found, the frame is
 * copied through unchanged.
 */
using SolriTra;
using System;
using UnityEngine;

/// <summary>
/// 穿透显示深度
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class RenderDepth : MonoBehaviour
{
    /// <summary>
    /// Sent as _Factor, and only when the material has that property.
    /// </summary>
    public float m_factor = 20;
    public float m_blurOffset = 1.0f;

    /// <summary>
    /// Captured in Awake, before OnEnable overrides the mode, so OnDisable and OnDestroy can
    /// restore it.
    /// </summary>
    private DepthTextureMode m_depthMode;
    private Shader m_shader;
    private Material m_mat;
    private Camera m_camera;

    /// <summary>
    /// Checked once when the material is created, so HasProperty is not queried every frame.
    /// </summary>
    private bool m_hasfactor;
    private bool m_hasoffset;

    private void Awake()
    {
        m_camera = transform.GetComponent<Camera>();
        m_depthMode = m_camera.depthTextureMode;
    }

    private void OnEnable()
    {
        m_camera.depthTextureMode = DepthTextureMode.Depth;
    }

    private void OnDisable()
    {
        m_camera.depthTextureMode = m_depthMode;
    }

    private void OnDestroy()
    {
        m_camera.depthTextureMode = m_depthMode;
        m_shader = null;
        m_camera = null;
        if (m_mat != null)
            UnityEngine.Object.DestroyImmediate(m_mat);
        m_mat = null;
    }

    /// <summary>
    /// The shader lookup is retried every frame until it succeeds, and the material is created
    /// once. A true result means both the shader and the material exist.
    /// </summary>
    private bool CheckResources()
    {
        if (m_shader == null)
        {
            m_shader = ShaderCache.Find("Ares/PostProcess/RenderDepth");
        }
        if (m_mat == null && m_shader != null)
        {
            m_mat = new Material(m_shader);
            m_hasfactor = m_mat.HasProperty("_Factor");
            m_hasoffset = m_mat.HasProperty("_Offset");
        }
        return m_shader != null;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }
        if(m_hasfactor)
        {
            m_mat.SetFloat("_Factor", m_factor);
        }
        if (m_hasoffset)
        {
            m_mat.SetFloat("_Offset", m_blurOffset);
        }
        Graphics.Blit(source, destination, m_mat);
    }
}
