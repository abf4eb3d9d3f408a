/*
 * Radial motion blur for another camera, hooked through its CameraRenderImageProxy. Update
 * acquires and releases the target camera and proxy subscription as the colour-correction effect
 * does. Each render passes 1 - m_blurAmount to the blur material and blits the current frame into
 * a persistent, downsampled m_accumTexture. That buffer is then combined with the sharp source by
 * the alpha-blend material, using a focus centre and radius. Enabling resets the blur amount.
 * Disabling zeroes it, releases materials and history, and unsubscribes.
 */
using System;
using UnityEngine;
using Common;

namespace IxriNix.Gfx
{
  [ExecuteInEditMode]
  [AddComponentMenu("Image Effects/Camera/RadialMotionBlur")]
  public class RadialMotionBlur : PostEffectsBase 
  {
    /// <summary>
    /// Clamped to 0..0.9 on every render. It is reset to 0.8 on enable and set to 0 on disable.
    /// </summary>
    public float m_blurAmount = Default_BlurAmount;
    /// <summary>
    /// Used as a right shift. A value of 2 makes a 1920x1080 source accumulate at 480x270.
    /// </summary>
    [Range(0, 2)]
    public int m_downsample = Default_downsample;

    /// <summary>
    /// The radius is sent to the shader as its reciprocal, so 0.5 becomes 2.
    /// </summary>
    [Range(0, 1)]
    public float m_focusRadius = Default_focusRadius;
    [Range(0, 1)]
    public float m_focusX = Default_focusX;
    [Range(0, 1)]
    public float m_focusY = Default_focusY;
    
    /// <summary>
    /// The history buffer carried between frames. It is created on the first render at the size in
    /// effect then, and later size changes take effect only after Release.
    /// </summary>
    RenderTexture m_accumTexture;
    Material m_blurMaterial = null;
    Material m_alphaBlendMaterial = null;

    public Transform m_target;
    public string m_cameraSearchPattern;
    public string m_cameraExcludePattern;
    public bool m_autoSearchCamera;

    private Transform           m_lastTarget;
    private CameraRenderImageProxy m_proxy;
    
    /// <summary>
    /// Releasing here clears the history, so enabling again starts from a fresh frame.
    /// </summary>
    void OnDisable()
    {
      Release();

      m_blurAmount = 0f;
      m_lastTarget = m_target;

      bool firstAttached;
      m_proxy = TryGetProxy(out firstAttached);
      if (null != m_proxy)
      {
        m_proxy.onRenderImage -= _OnRenderImage;
        m_proxy = null;
      }
    }

    void OnEnable()
    {
      m_blurAmount = Default_BlurAmount;
      m_lastTarget = m_target;

      bool firstAttached;
      m_proxy = TryGetProxy(out firstAttached);
      if (null != m_proxy)
      {
        m_proxy.onRenderImage += _OnRenderImage;
      }
    }

    protected override void OnFinish()
    {
      Release();

      base.OnFinish();
    }

    /// <summary>
    /// firstAttached is true whenever a search ran, which lets Update subscribe only once per
    /// acquired proxy.
    /// </summary>
    private CameraRenderImageProxy TryGetProxy(out bool firstAttached)
    {
      if (null != m_target && null == m_proxy)
      {
        firstAttached = true;

        Camera camera = m_target.GetComponentInChildren<Camera>(true);
        if (null != camera)
        {
          m_proxy = camera.gameObject.RequireComponent<CameraRenderImageProxy>();
        }
      }
      else
      {
        firstAttached =  false;
      }
      return m_proxy;
    }

    /// <summary>
    /// Materials are freed with DestroyObject and the texture with DestroyImmediate. Each field is
    /// then cleared so CheckResource and DoRenderImage rebuild them.
    /// </summary>
    public void Release()
    {
      if (null != m_blurMaterial)
      {
        m_blurMaterial.DestroyObject();
        m_blurMaterial = null;
      }
      if (null != m_alphaBlendMaterial)
      {
        m_alphaBlendMaterial.DestroyObject();
        m_alphaBlendMaterial = null;
      }

      if (null != m_accumTexture)
      {
        DestroyImmediate(m_accumTexture);
        m_accumTexture = null;
      }
    }

    public const float Min_BlurAmount = 0f;
    public const float Max_BlurAmount = 0.9f;
    public const float Default_BlurAmount = 0.8f;
    public const int Default_downsample = 2;

    public const float Default_focusRadius = 0.5f;
    public const float Default_focusX = 0.5f;
    public const float Default_focusY = 0.5f;

    public const string Shader_Blur = "Ares/PostProcess/MotionBlur";
    public const string Shader_AlphaBlend = "Hidden/RadialBlurBlender";

    /// <summary>
    /// Materials are created only while the component is enabled. A missing or unsupported shader
    /// is logged and tried again on the next call. The method returns true only when both materials
    /// exist.
    /// </summary>
    bool CheckResource()
    {
      if (!CheckSupport(false))
      {
        Release();
        return false;
      }
      if (enabled)
      {
        if (null == m_blurMaterial)
        {
          Shader shader = Shader.Find(Shader_Blur);
          if (null != shader && shader.isSupported)
          {
            m_blurMaterial = new Material(shader);
          }
          else
          {
            LogFile.Instance.Log("Shader: {0} not found.", Shader_Blur);
          }
        }
        if (null == m_alphaBlendMaterial)
        {
          Shader shader = Shader.Find(Shader_AlphaBlend);
          if (null != shader && shader.isSupported)
          {
            m_alphaBlendMaterial = new Material(shader);
          }
          else
          {
            LogFile.Instance.Log("Shader: {0} not found.", Shader_AlphaBlend);
          }
        }
      }
      else
      {
        Release();
      }
      return m_blurMaterial != null && m_alphaBlendMaterial != null;
    }

    /// <summary>
    /// Update first drops the subscription if m_target was reassigned. It then fills a null target
    /// from this object's Camera, or from the tag and wildcard search when auto search is on. It
    /// subscribes on a newly acquired proxy and detaches when no target remains.
    /// </summary>
    void Update()
    {
      if (m_lastTarget != m_target)
      {
        if (null != m_proxy)
        {
          m_proxy.onRenderImage -= _OnRenderImage;
          m_proxy = null;
        }
        m_proxy = null;
        m_lastTarget = m_target;
      }

      if (null == m_target)
      {
        Camera camera = GetComponent<Camera>();
        if (null != camera)
        {
          m_target = camera.transform;
        }
      }

      if (m_autoSearchCamera && null == m_target)
      {
        if (Camera.allCamerasCount > 0)
        {
          Camera[] cameras = Camera.allCameras;

          string searchTag = tag;
          for (int i = 0; i < cameras.Length; ++i)
          {
            Camera camera = cameras[i];
            if (camera.CompareTag(searchTag))
            {
              if (!string.IsNullOrEmpty(m_cameraExcludePattern))
              {
                if (StringUtils.MatchWildcard(camera.name, m_cameraExcludePattern, false)) continue;
              }
              
              if (string.IsNullOrEmpty(m_cameraSearchPattern))
              {
                m_target = camera.transform;
                break;
              }
              else if (!string.IsNullOrEmpty(m_cameraSearchPattern))
              {
                if (StringUtils.MatchWildcard(camera.name, m_cameraSearchPattern, false))
                {
                  m_target = camera.transform;
                  break;
                }
              }
            }
          }
        }
      }

      if (null != m_target)
      {
        if (null == m_proxy)
        {
          bool firstAttached;
          TryGetProxy(out firstAttached);
          if (firstAttached && null != m_proxy)
          {
            m_proxy.onRenderImage += _OnRenderImage;
          }
        }
      }
      else
      {
        if (null != m_proxy)
        {
          m_proxy.onRenderImage -= _OnRenderImage;
          m_proxy = null;
        }
      }
    }

    /// <summary>
    /// When the materials cannot be made, the image is copied through unchanged.
    /// </summary>
    void DoRenderImage(RenderTexture source, RenderTexture destination)
    {
      if (!CheckResource())
      {
        Graphics.Blit(source, destination);
        return;
      }

      m_alphaBlendMaterial.SetVector("_focus", new Vector4(m_focusX, m_focusY, 1 / m_focusRadius, 0));
      m_alphaBlendMaterial.SetTexture("_BackgroundTex", source);
      if (null == m_accumTexture)
      {
        DestroyImmediate(m_accumTexture);
        // The buffer is seeded with the current frame, so accumulation does not start from an
        // empty buffer.
        m_accumTexture = new RenderTexture(source.width >> m_downsample, source.height >> m_downsample, 0);
        m_accumTexture.hideFlags = HideFlags.HideAndDontSave;
        Graphics.Blit(source, m_accumTexture);
      }
      // clamp the motion blur that it will not complete vanish when _BlurAmount is 1.0
      m_blurAmount = Mathf.Clamp(m_blurAmount, Min_BlurAmount, Max_BlurAmount);

      // At the default 0.8 this sends 0.2, and the 0.9 cap keeps it at or above 0.1.
      m_blurMaterial.SetFloat("_AccumOrig", 1 - m_blurAmount);

      // Marks the reuse of the buffer's previous contents as intended, since the blit builds on
      // the last frame.
      m_accumTexture.MarkRestoreExpected();
      Graphics.Blit(source, m_accumTexture, m_blurMaterial);

      // combine
      Graphics.Blit(m_accumTexture, destination, m_alphaBlendMaterial);
    }

    /// <summary>
    /// A stale owner or a lost target makes the handler resubscribe through Update. The frame is
    /// skipped if no proxy results.
    /// </summary>
    void _OnRenderImage(CameraRenderImageProxy owner, RenderTexture source, RenderTexture destination)
    {
      if (owner != m_proxy || null == m_target)
      {
        if (null != m_proxy)
        {
          m_proxy.onRenderImage -= _OnRenderImage;
          m_proxy = null;
        }
        Update();

        if (null == m_proxy)
        {
          return;
        }
      }
      DoRenderImage(source, destination);
    }
  }
}
