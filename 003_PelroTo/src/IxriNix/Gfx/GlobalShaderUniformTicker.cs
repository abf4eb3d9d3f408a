/*
 * Publishes a scaled, wrapping time to shaders through the global vector _ClampedTime, which is
 * refreshed every frame.
 */
using IxriNix.Base;
using System;
using UnityEngine;

namespace IxriNix.Gfx
{
  [ExecuteInEditMode]
  public class GlobalShaderUniformTicker : CalraBex.MonoSingleton<GlobalShaderUniformTicker>
  {
    private const string    ShaderPropName_ClampedTime = "_ClampedTime";
    private int             m_shaderPropId_ClampedTime;

    [Range(0f, 100f)]
    public float            m_timeScale = 1;

    [Range(1, 1000)]
    public float            m_timeRange = 600;

    private Vector4         m_clampedTime = Vector4.zero;

    public void Start()
    {
      // The property ID is cached here, and Update relies on it.
      m_shaderPropId_ClampedTime = Shader.PropertyToID(ShaderPropName_ClampedTime);
    }

    public void Update()
    {
      float time = Time.timeSinceLevelLoad * m_timeScale;
      // Wraps the time into 0..m_timeRange. For example, 650 seconds at scale 1 with a range of
      // 600 becomes 50.
      time %= m_timeRange;
      m_clampedTime = new Vector4(time / 20f, time, time * 2f, time * 3f);

      Shader.SetGlobalVector(m_shaderPropId_ClampedTime, m_clampedTime);
    }
  }
}
