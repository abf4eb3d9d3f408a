/*
 * Depth of field for the camera on this object. The source is downsampled, blurred by alternating
 * passes 0 and 1 of the Gaussian material, then blended with the sharp image by pass 1 of the
 * depth-of-field material around a focal depth normalised to 0..1. Both materials are created in
 * OnAwake. Open and Hiddent switch the effect on and off, and Get finds or adds it on a camera.
 */
using UnityEngine;

namespace IxriNix.Gfx
{
  [ExecuteInEditMode]
  public class DepthOfFiled : PostEffectsBase
  {
    [Range(0, 100)]
    public float focalDistance = 10f;

    [Range(0, 100)]
    public float nearBlurScale = 0;

    [Range(0, 1000)]
    public float farBlurScale = 50;

    [Header("下采样次数")]
    [Range(1, 5)]
    public int downSample = 2;

    [Header("迭代次数")]
    [Range(0, 4)]
    public int iterations = 3;

    [Header("模糊半径")]
    [Range(0.2f, 3.0f)]
    public float blurSpread = 0.6f;

    /// <summary>
    /// Added to the target's normalised depth, only when a target is set.
    /// </summary>
    [Range(0, 1)]
    public float targetRota;
    public Transform target;
    private Material _Material1;
    private Material _Material2;

    private Camera _mainCam;

    public Camera MainCam
    {
      get
      {
        if (_mainCam == null) { _mainCam = this.GetComponent<Camera>(); }
        return _mainCam;
      }
    }

    /// <summary>
    /// Sets the focus and blur options and enables the component. Iterations and blurSpread keep
    /// their current values.
    /// </summary>
    public void Open( Transform tar, float fcocalDistance = 10 , int dnsample  = 1 , float nearScale = 0 , float farScale = 50 )
    {
      this.target = tar;
      this.focalDistance = fcocalDistance;
      this.downSample = dnsample;
      this.nearBlurScale = nearScale;
      this.farBlurScale = farScale;
      this.enabled = true;
    }

    public void Hiddent()
    {
      this.enabled = false;
    }

    protected override void OnAwake()
    {
      Shader gaussianShader = SolriTra.ShaderCache.Find("PostEffect/GaussianBlur");
      _Material1 = CheckShaderAndCreateMaterial(gaussianShader,_Material1);

      Shader dofShader = SolriTra.ShaderCache.Find("Ares/PostProcess/DepthOfField/DepthOfField");
      _Material2 = CheckShaderAndCreateMaterial(dofShader, _Material2);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
      if (_Material1)
      {
        float focal = Mathf.Clamp(focalDistance, MainCam.nearClipPlane, MainCam.farClipPlane);
        // For example, 1920x1080 with downSample 2 gives a 960x540 buffer.
        int width = source.width / downSample;
        int height = source.height / downSample;
        RenderTexture temporary = RenderTexture.GetTemporary(width, height, 0, source.format);
        temporary.filterMode = FilterMode.Bilinear;
        Graphics.Blit(source, temporary);

        // Each iteration runs two passes and releases its input. With blurSpread 0.6 the blur size
        // goes 1, 1.6, 2.2. With 0 iterations the plain downsampled copy is used.
        for (var i = 0; i < iterations; i++)
        {
          _Material1.SetFloat("_BlurSize", 1.0f + i * blurSpread);
          RenderTexture swapTempTexture = RenderTexture.GetTemporary(width, height, 0);
          Graphics.Blit(temporary, swapTempTexture, _Material1, 0);
          RenderTexture.ReleaseTemporary(temporary);

          temporary = swapTempTexture;
          swapTempTexture = RenderTexture.GetTemporary(width, height, 0);
          Graphics.Blit(temporary, swapTempTexture, _Material1, 1);
          RenderTexture.ReleaseTemporary(temporary);

          temporary = swapTempTexture;
        }

        _Material2.SetTexture("_BlurTex", temporary);
        // With a target, its view-space depth is divided by the far plane, then targetRota is
        // added. Otherwise focalDistance is converted.
        float focal01 = target ? MainCam.WorldToViewportPoint(target.position).z / MainCam.farClipPlane + targetRota : FocalDistance01(focalDistance);
        _Material2.SetFloat("_focalDistance",focal01);
        _Material2.SetFloat("_nearBlurScale", nearBlurScale);
        _Material2.SetFloat("_farBlurScale", farBlurScale);
        Graphics.Blit(source, destination, _Material2, 1);

        RenderTexture.ReleaseTemporary(temporary);
      }
    }

    /// <summary>
    /// Places a point (distance - near) along the camera's forward axis, so its view depth divided
    /// by (far - near) normalises it. With near 0.3, far 1000 and distance 10 this gives 9.7/999.7,
    /// about 0.0097.
    /// </summary>
    private float FocalDistance01(float distance)
    {
      return MainCam.WorldToViewportPoint((distance - MainCam.nearClipPlane) * MainCam.transform.forward + MainCam.transform.position).z / (MainCam.farClipPlane - MainCam.nearClipPlane);
    }

    /// <summary>
    /// Returns null for a null camera. When forceRequire is set, a missing component is added.
    /// </summary>
    public static DepthOfFiled Get( Camera cam, bool forceRequire = true)
    {
      if(cam != null)
      {
        var rss =  CalraBex.CachedMonoBehaviour.GetComponent<DepthOfFiled>(cam.transform);
        if (forceRequire && rss == null)
        {
            rss = CalraBex.CachedMonoBehaviour.RequireComponent<DepthOfFiled>(cam.gameObject);
        }
        return rss;
      }
      return null;
    }
  }
}
