/*
 * Drives a post-process screen distortion whose _Factor rises and then falls. Update raises
 * m_factor with an accelerating speed until it passes m_max, then lowers it at a slowing speed.
 * When it drops below m_min, the component disables itself and calls the callback stored by Reset
 * once. OnRenderImage passes the factor to the shader, or copies the image unchanged if the shader
 * is missing. OnEnable calls Reset(null), so a callback must be given through Reset after
 * enabling, or it is wiped.
 */
using SolriTra;
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class FloorJump : MonoBehaviour
{
    public bool m_updateable = true;
    public bool m_inverse = true;   //反向效果(默认高频=>低频)
    [Range(0, 0.05f)]
    public float m_factor;
    public float m_max = 0.05f;
    public float m_incSpeed = 0.015f;
    public float m_decSpeed = 0.11f;
    public float m_incAcc = 0.96f;
    public float m_decAcc = 1.01f;
    public float m_min;

    bool m_increase = true;

    float m_incSpeedf = 0.05f;
    float m_decSpeedf = 0.08f;
    Action m_onFinished;
    Shader m_shader;
    Material m_mat;

    void Awake()
    {
    }

    void OnEnable()
    {
        Reset(null);
    }

    void OnDestroy()
    {
        m_shader = null;

        if (m_mat != null)
        {
            UnityEngine.Object.DestroyImmediate(m_mat);
        }
        m_mat = null;
    }

    void Update()
    {
        if (!m_updateable)
        {
            return;
        }

        // At the start the factor is 0, which is not below the default m_min of 0, so the end is
        // only reached after the fall phase.
        if (m_factor > m_max)
        {
            m_increase = false;
        }
        else if (m_factor < m_min)
        {
            this.enabled = false;
            // The field is cleared before the call, so a callback that calls Reset with a new one
            // keeps it.
            Action onFinished = m_onFinished;
            m_onFinished = null;
            if (onFinished != null)
            {
                onFinished();
            }
        }

        if (m_increase)
        {
            // Raising a value below 1 to the power 0.96 grows it each frame, so the rise speeds up
            // frame by frame.
            m_incSpeedf = (float)Math.Pow(m_incSpeedf, m_incAcc);

            // Example: 0.015 becomes about 0.0177 after one frame.
            m_factor += Time.deltaTime * m_incSpeedf;
        }
        else
        {
            // Raising to 1.01 shrinks the speed, e.g. 0.11 becomes about 0.108. The clamp below
            // keeps the fall at least 0.01 per second so it still finishes.
            m_decSpeedf = (float)Math.Pow(m_decSpeedf, m_decAcc);
            if (m_decSpeedf < 0.01f) { m_decSpeedf = 0.01f; }
                m_factor -= Time.deltaTime * m_decSpeedf;
        }
    }

    bool CheckResources()
    {
        if (m_shader == null)
        {
            m_shader = ShaderCache.Find("Custom/PostProcess/FloorJump");
        }
        if (m_mat == null && m_shader != null)
        {
            m_mat = new Material(m_shader);
        }

        return m_shader != null;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }

        // In inverse mode the sign flips during the fall.
        if (m_inverse) { m_mat.SetFloat("_Factor", m_increase ? m_factor : -m_factor); }
        else { m_mat.SetFloat("_Factor", m_factor); }
        Graphics.Blit(source, destination, m_mat);
    }

    public void Reset(Action onfinished)
    {
        m_increase = true;
        m_factor = 0;
        m_onFinished = onfinished;
        // Restores the starting speeds, because Update changes these working copies each frame.
        m_incSpeedf = m_incSpeed;
        m_decSpeedf = m_decSpeed;
    }

}
