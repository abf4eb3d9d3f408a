using UnityEngine;

namespace IxriNix.Gfx
{
  /// <summary>
  /// Colour grading on the camera it sits on: per-channel curves baked into a 256x4 lookup texture
  /// (rows 0..2 red, green, blue), then saturation and contrast, applied in OnRenderImage. After
  /// changing the curves call UpdateParameters so the lookup is rebuilt.
  /// </summary>
  [ExecuteInEditMode]
  [RequireComponent(typeof(Camera))]
  public class ColorCorrectionCurves : PostEffectsBase
  {
    public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float saturation = 1f;
    public float contrast = 0f;

    Shader m_shader;
    Material m_material;
    Texture2D m_rgbChannelTex;
    bool m_updateTextures = true;

    protected override void OnFinish()
    {
      if (m_rgbChannelTex)
      {
        DestroyImmediate(m_rgbChannelTex);
        m_rgbChannelTex = null;
      }
      m_material = null;
      base.OnFinish();
    }

    bool CheckResources()
    {
      CheckSupport(false);
      if (null == m_shader)
      {
        m_shader = SolriTra.ShaderCache.Find("Ares/PostProcess/ColorCorrectionCurvesSimple");
      }
      m_material = CheckShaderAndCreateMaterial(m_shader, m_material);
      if (!m_rgbChannelTex)
      {
        m_rgbChannelTex = new Texture2D(256, 4, TextureFormat.RGB24, false, true);
        m_rgbChannelTex.hideFlags = HideFlags.DontSave;
        m_rgbChannelTex.wrapMode = TextureWrapMode.Clamp;
        m_rgbChannelTex.filterMode = FilterMode.Point;
      }
      if (!m_isSupported)
        ReportAutoDisable();
      return m_isSupported;
    }

    public void UpdateParameters()
    {
      CheckResources();
      if (m_rgbChannelTex != null && redChannel != null && greenChannel != null && blueChannel != null)
      {
        for (int x = 0; x < 256; ++x)
        {
          float t = x / 255f;
          float r = Mathf.Clamp01(redChannel.Evaluate(t));
          float g = Mathf.Clamp01(greenChannel.Evaluate(t));
          float b = Mathf.Clamp01(blueChannel.Evaluate(t));
          m_rgbChannelTex.SetPixel(x, 0, new Color(r, r, r, r));
          m_rgbChannelTex.SetPixel(x, 1, new Color(g, g, g, g));
          m_rgbChannelTex.SetPixel(x, 2, new Color(b, b, b, b));
        }
        m_rgbChannelTex.Apply();
      }
      m_updateTextures = false;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
      if (!CheckResources() || m_material == null)
      {
        Graphics.Blit(source, destination);
        return;
      }
      if (m_updateTextures)
      {
        UpdateParameters();
      }
      m_material.SetTexture("_RgbTex", m_rgbChannelTex);
      m_material.SetFloat("_Saturation", saturation);
      m_material.SetFloat("_Contrast", contrast);
      Graphics.Blit(source, destination, m_material);
    }
  }
}
