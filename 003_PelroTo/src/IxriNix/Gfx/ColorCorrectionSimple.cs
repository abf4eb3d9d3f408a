/*
 * Colour-grades another camera's image with three per-channel curves plus saturation and contrast,
 * by hooking that camera's CameraRenderImageProxy event rather than rendering on this object. Each
 * frame, Update settles on a target: this object's own Camera, or else a tag and wildcard search.
 * It subscribes _OnRenderImage on the first acquisition of a proxy and unsubscribes when the
 * target changes or is lost. On render, CheckResources creates the material and a 256x4 lookup
 * texture if they are missing. UpdateParameters bakes the curves into that texture, and a single
 * material blit applies it. m_proxy and m_lastTarget are the state shared by the enable, disable,
 * update and render paths.
 */
using UnityEngine;
using IxriNix.Base;
using Common;

namespace IxriNix.Gfx
{
  [ExecuteInEditMode]
  public class ColorCorrectionSimple : PostEffectsBase
  {
    public float m_saturation = 1;
    
    /// <summary>
    /// Each curve is sampled over inputs 0 to 1 and its output is clamped to 0..1. Red, green and
    /// blue go into rows 0, 1 and 2 of rgbChannelTex.
    /// </summary>
    public AnimationCurve m_redChannel;
    public AnimationCurve m_greenChannel;
    public AnimationCurve m_blueChannel;
    public float m_contrast;
    /// <summary>
    /// The proxy goes on the first Camera in this transform's children, inactive ones included.
    /// When it is null, Update fills it from this object's Camera or from the auto search.
    /// </summary>
    public Transform m_target;
    public string m_cameraSearchPattern;
    /// <summary>
    /// The exclude pattern is checked before the search pattern, so a camera name matching both is
    /// skipped.
    /// </summary>
    public string m_cameraExcludePattern;
    public bool m_autoSearchCamera;

    /// <summary>
    /// This is the m_target value last seen, so Update can detect a reassignment and drop the old
    /// subscription.
    /// </summary>
    private Transform           m_lastTarget;
    private CameraRenderImageProxy m_proxy;
    public CameraRenderImageProxy proxy { get { return m_proxy; } }

    /// <summary>
    /// Makes the first successful render bake the curves once. Start sets it again.
    /// </summary>
    bool  m_updateTexturesOnStartup = true;

    public void Start()
    {
      m_updateTexturesOnStartup = true;
    }

    protected override void OnFinish()
    {
      Release();

      base.OnFinish();
    }

    /// <summary>
    /// Searches only when a target exists and no proxy is cached. firstAttached is true whenever
    /// that search ran, even if no camera was found. Callers subscribe only then, so Update does
    /// not subscribe a cached proxy a second time.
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
    /// The proxy may be looked up or created here only so it can be unsubscribed. It is then
    /// cleared so OnEnable or Update attaches again.
    /// </summary>
    void OnDisable()
    {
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
      m_lastTarget = m_target;

      bool firstAttached;
      m_proxy = TryGetProxy(out firstAttached);
      if (null != m_proxy)
      {
        m_proxy.onRenderImage += _OnRenderImage;
      }
    }
    Shader shader;
    Texture2D rgbChannelTex;
    Material ccMaterial;

    /// <summary>
    /// The shader reference is kept, so a later CheckResources rebuilds the material without
    /// searching again.
    /// </summary>
    void Release()
    {
      if (ccMaterial)
      {
        DestroyImmediate(ccMaterial);
        ccMaterial = null;
      }
      if (rgbChannelTex)
      {
        DestroyImmediate(rgbChannelTex);
        rgbChannelTex = null;
      }
    }

    /// <summary>
    /// Returns false and frees resources when CheckSupport fails.
    /// </summary>
    bool CheckResources()
    {
      if (!CheckSupport(false))
      {
        Release();
        return false;
      }
      if(null == shader)
      {
        shader = SolriTra.ShaderCache.Find("Ares/PostProcess/ColorCorrectionCurvesSimple");
      }
      ccMaterial = CheckShaderAndCreateMaterial(shader, ccMaterial);

      // The texture is created only after a material exists. It is 256 wide, one texel per 8-bit
      // input level, and linear. Point filtering and clamping make the shader read exact table
      // entries.
      if (!rgbChannelTex)
      {
        if (null != ccMaterial)
        {
          rgbChannelTex = new Texture2D(256, 4, TextureFormat.RGB24, false, true);
          rgbChannelTex.hideFlags = HideFlags.DontSave;
          rgbChannelTex.wrapMode = TextureWrapMode.Clamp;
          rgbChannelTex.filterMode = FilterMode.Point;
        }  
      }

      if (!m_isSupported)
        ReportAutoDisable();
          
      return m_isSupported;
    }

    public void UpdateParameters()
    {
      // Bakes only when resources exist and all three curves are assigned. Otherwise the table
      // keeps its earlier contents.
      if (CheckResources()&& rgbChannelTex != null && m_redChannel!= null && m_greenChannel != null && m_blueChannel != null)
      {
        // Each step of 1/255 moves to the column floor(zc*255). A red curve returning 1.3 at some
        // input is stored as 1. The value fills every component of the row, so the shader can read
        // any channel.
        for (float zc = 0.0f; zc <= 1.0f; zc += 1.0f / 255.0f)
        {
          float zbr = Mathf.Clamp(m_redChannel.Evaluate(zc),0,1);
          float zbg = Mathf.Clamp(m_greenChannel.Evaluate(zc),0,1);
          float zbb = Mathf.Clamp(m_blueChannel.Evaluate(zc),0,1);
          rgbChannelTex.SetPixel((int)Mathf.Floor(zc * 255.0f), 0, new Color(zbr, zbr, zbr, zbr));
          rgbChannelTex.SetPixel((int)Mathf.Floor(zc * 255.0f), 1, new Color(zbg, zbg, zbg, zbg));
          rgbChannelTex.SetPixel((int)Mathf.Floor(zc * 255.0f), 2, new Color(zbb, zbb, zbb, zbb));
        }
        // Uploads the SetPixel changes. Without this call the shader keeps sampling the old table.
        rgbChannelTex.Apply();
      }
    }

    /// <summary>
    /// The render path bakes only once per startup flag, so curve edits made afterwards need this
    /// call to take effect.
    /// </summary>
    [ReflectionPreservedAttribute]
    public void UpdateTextures()
    {
        UpdateParameters();

    }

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

      // Falls back to a Camera on this same object before trying the auto search.
      if (null == m_target)
      {
        Camera camera = GetComponent<Camera>();
        if (null != camera)
        {
          m_target = camera.transform;
        }
      }

      // Takes the first camera that shares this object's tag and is not excluded. With no search
      // pattern any such camera matches, otherwise its name must match.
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

      // Subscribes only on the first acquisition of a proxy. With no target, any old subscription
      // is removed.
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
    /// An event from a proxy that is no longer current, or one arriving after the target is lost,
    /// triggers a resubscribe through Update. The frame is skipped if nothing could be attached.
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

      // Copies the image through unchanged so the camera still shows a picture when resources are
      // unavailable.
      if (!CheckResources())
      {
        Graphics.Blit(source, destination);
        return;
      }
      if (m_updateTexturesOnStartup)
      {
        UpdateParameters();
        m_updateTexturesOnStartup = false;
      }

      // Saturation and contrast are pushed every frame, so edits to them apply at once, unlike
      // curve edits.
      if (ccMaterial != null && rgbChannelTex != null)
      {
        ccMaterial.mainTexture = source;
        ccMaterial.SetTexture("_RgbTex", rgbChannelTex);
        ccMaterial.SetFloat("_Saturation", m_saturation);
        ccMaterial.SetFloat("_Contrast", m_contrast);
        Graphics.Blit(source, destination, ccMaterial);
      }
    }
  }
}
