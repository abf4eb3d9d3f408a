/*
 * Renders the camera image through a gray-scale material, passing m_parameter to its _Parameter
 * vector each frame. SetEnable(false) starts x at 2 and w at 0, and OnRenderImage moves both to 1
 * at m_fadeSpeed per second, 0.5 s at the default 2. SetEnable(true) sets both to 1 at once. Until
 * SetEnable or OnEnable sets m_start, frames pass through unchanged.
 */
using UnityEngine;
using SolriTra;

public class GrayScale : MonoBehaviour
{
    private Material m_material;

    private Vector4 m_parameter = new Vector4(1, 1, 1, 2);
    private float m_fadeSpeed = 2f;
    private bool m_grayToColor = true;

    private float m_startTime;
    private float m_totalTime;

    private bool m_start = false;

    private void CheckResource()
    {
        if (m_material == null)
        {
            // Loaded on the first started frame; if the shader is not found, the component
            // disables itself.
            Shader shader = ShaderCache.Find("Ares/PostProcess/GrayScale");

            if (shader == null)
            {
                enabled = false;
                return;
            }

            m_material = new Material(shader);
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if(!m_start)
        {
            Graphics.Blit(source, destination);
            return;
        }

        CheckResource();
        if (m_material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        if (!m_grayToColor)
        {
            m_parameter.w += m_fadeSpeed * Time.deltaTime;
            if (m_parameter.w > 1f)
            {
                m_parameter.w = 1f;
            }

            m_parameter.x -= m_fadeSpeed * Time.deltaTime;
            if (m_parameter.x < 1)
            {
                m_parameter.x = 1;
            }
        }
        else
        {
            // This branch does not animate; it only keeps w from going below 0.
            if(m_parameter.w < 0)
            {
                m_parameter.w = 0f;
            }
        }

        

        m_material.SetVector("_Parameter", m_parameter);
        Graphics.Blit(source, destination, m_material);
    }

    private void OnEnable()
    {
        // Inside OnEnable, enabled is true, so enabling the component starts the effect in
        // gray-to-color mode.
        m_start = enabled;
        m_grayToColor = true;
    }

    public void SetEnable(bool enable = true)
    {
        m_grayToColor = enable;
        m_start = true;

        m_startTime = Time.time;
        m_totalTime = 1 / m_fadeSpeed;
        if (!m_grayToColor)
        {
            m_parameter.x = 2;
            m_parameter.w = 0f;
        }
        else
        {
            m_parameter.x = 1;
            m_parameter.w = 1f;
        }
    }

    public void SwitchState()
    {
        SetEnable(!m_grayToColor);
    }


}
