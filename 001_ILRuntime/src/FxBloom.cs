/*
 * Adds a bloom post effect to a camera in three material passes. It extracts bright pixels into a
 * smaller render target, blurs that target with repeated vertical-then-horizontal passes, and
 * blends the result over the source image. CheckResources lazily finds the shaders and builds the
 * materials. It runs on enable and again each frame before rendering, and OnDisable destroys the
 * materials.
 */
using UnityEngine;
using CalraBex;
using SolriTra;
using UnityEngine.Rendering;

[ExecuteAlways]
public class FxBloom : CachedMonoBehaviour
{
    /// <summary>
    /// Divisor applied to the source size for the bloom targets; it must be positive. For example,
    /// a 1366×768 source with 4 gives 341×192 after integer division.
    /// </summary>
    [SerializeField]
    private int m_downSampleFactor = 4;
    /// <summary>
    /// Each iteration costs two full blits: one vertical and one horizontal.
    /// </summary>
    [SerializeField]
    private int m_blurIterations = 1;
    [SerializeField,Range(0.25f,5f)]
    private float m_blurSize = 1f;
    [SerializeField,Range(0f,2f)]
    private float m_threshhold = 0.78f;
    [SerializeField,Range(0f,2.5f)]
    private float m_intensity = 0.75f;

    private Shader m_downSampleShader = null;
    private Shader m_gaussianBlurShader = null;
    private Shader m_compositeShader = null;

    private Material m_downSampleMaterial = null;
    private Material m_gaussianBlurMaterial = null;
    private Material m_compositeMaterial = null;



    public int DownSampleFactor
    {
        get
        {
            return m_downSampleFactor;
        }
        set
        {
            m_downSampleFactor = value;
        }
    }
    public int BlurIterations
    {
        get
        {
            return m_blurIterations;
        }
        set
        {
            m_blurIterations = value;
        }
    }
    public float BlurSize
    {
        get
        {
            return m_blurSize;
        }
        set
        {
            m_blurSize = value;
        }
    }
    public float Threshhold
    {
        get
        {
            return m_threshhold;
        }
        set
        {
            m_threshhold = value;
        }
    }
    public float Intensity
    {
        get
        {
            return m_intensity;
        }
        set
        {
            m_intensity = value;
        }
    }
    protected override void OnFinish()
    {
        // Reuses OnDisable so the three materials are destroyed when the base class finishes this
        // component.
        OnDisable();
    }
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        CheckResources();

        // Only the extract shader is checked; if it is missing or unsupported, the component
        // switches itself off and the frame goes unprocessed.
        if(m_downSampleShader == null || !m_downSampleShader.isSupported)
        {
            this.enabled = false;
            return;
        }

        int width = source.width / m_downSampleFactor;
        int height = source.height / m_downSampleFactor;

        RenderTexture currentRes = RenderTexture.GetTemporary(width, height, 0, source.format);
        currentRes.filterMode = FilterMode.Bilinear;
        currentRes.wrapMode = TextureWrapMode.Clamp;

        // The extract pass reads threshold and intensity from the z and w components.
        m_downSampleMaterial.SetVector("_Parameter", new Vector4(1f, 0f, m_threshhold, m_intensity));
        Graphics.Blit(source, currentRes, m_downSampleMaterial);

        // Texel size of the downsampled target, not the source, so blur offsets scale with the
        // reduced resolution. For example, width 480 and blur size 1 give an x step of about
        // 0.00208.
        float w = 1f / width;
        float h = 1f / height;

        // The xy components carry positive steps and zw the negated steps, scaled by m_blurSize.
        m_gaussianBlurMaterial.SetVector("_MainTex_TexelSize", new Vector4(m_blurSize * w, m_blurSize * h,
                                                                           -m_blurSize * w, -m_blurSize * h));

        for(int i = 0; i < m_blurIterations; ++i)
        {
            // The USE_VBLUR keyword selects the vertical variant; the second half of the loop
            // clears it for the horizontal pass.
            m_gaussianBlurMaterial.EnableKeyword("USE_VBLUR");
            RenderTexture tmp = RenderTexture.GetTemporary(width, height, 0, source.format);
            tmp.filterMode = FilterMode.Bilinear;
            tmp.wrapMode = TextureWrapMode.Clamp;
            Graphics.Blit(currentRes, tmp, m_gaussianBlurMaterial);
            // Ping-pong: once its contents are copied, the previous target is released and the new
            // one becomes current, so only one blurred target is held between passes.
            RenderTexture.ReleaseTemporary(currentRes);
            currentRes = tmp;

            m_gaussianBlurMaterial.DisableKeyword("USE_VBLUR");
            tmp = RenderTexture.GetTemporary(width, height, 0, source.format);
            tmp.filterMode = FilterMode.Bilinear;
            tmp.wrapMode = TextureWrapMode.Clamp;
            Graphics.Blit(currentRes, tmp, m_gaussianBlurMaterial);
            RenderTexture.ReleaseTemporary(currentRes);
            currentRes = tmp;

        }

        // The blurred texture is bound before the composite blit and released only after it, since
        // the blit still reads it.
        m_compositeMaterial.SetTexture("_BloomTex", currentRes);
        Graphics.Blit(source, destination, m_compositeMaterial);
        RenderTexture.ReleaseTemporary(currentRes);
    }

    void OnDisable()
    {
        if(m_downSampleMaterial != null)
        {
            Destroy(m_downSampleMaterial);
            m_downSampleMaterial = null;
        }
        if(m_gaussianBlurMaterial != null)
        {
            Destroy(m_gaussianBlurMaterial);
            m_gaussianBlurMaterial = null;
        }
        if(m_compositeMaterial != null)
        {
            Destroy(m_compositeMaterial);
            m_compositeMaterial = null;
        }
    }

    void OnEnable()
    {
        CheckResources();
    }

    /// <summary>
    /// Each shader and material is created only while its field is null, so repeated calls each
    /// frame cost only null checks. A material is built only if its shader was found and is
    /// supported.
    /// </summary>
    private void CheckResources()
    {
        if(m_downSampleShader == null)
        {
            m_downSampleShader = ShaderCache.Find("Ares/PostProcess/BloomExtractPass");
        }

        if(m_gaussianBlurShader == null)
        {
            m_gaussianBlurShader = ShaderCache.Find("Ares/PostProcess/BloomGaussianBlurPass");
        }

        if(m_compositeShader == null)
        {
            m_compositeShader = ShaderCache.Find("Ares/PostProcess/BloomCompositePass");
        }


        if(m_downSampleMaterial == null && m_downSampleShader != null && m_downSampleShader.isSupported)
        {
            m_downSampleMaterial = new Material(m_downSampleShader);
        }

        if (m_gaussianBlurMaterial == null && m_gaussianBlurShader != null && m_gaussianBlurShader.isSupported)
        {
            m_gaussianBlurMaterial = new Material(m_gaussianBlurShader);
        }

        if (m_compositeMaterial == null && m_compositeShader != null && m_compositeShader.isSupported)
        {
            m_compositeMaterial = new Material(m_compositeShader);
        }
    }

    /// <summary>
    /// A null camera returns null. With forceRequire set and no component present, RequireComponent
    /// is used on the camera's GameObject.
    /// </summary>
    public static FxBloom Get(Camera cam, bool forceRequire = true)
    {
        if(cam != null)
        {
            var component = GetComponent<FxBloom>(cam.transform);
            if(forceRequire && component == null)
            {
                component = RequireComponent<FxBloom>(cam.gameObject);
            }
            return component;
        }
        return null;
    }
}
