/*
 * Renders a depth-of-field effect by drawing scene depth with a second camera and using it to mix
 * a blurred copy of the frame with the original. Awake creates the blur material and a hidden-role
 * depth camera that follows the main camera. Update moves that camera to match and renders opaque
 * and transparent-cutout depth into textures with replacement shaders. OnRenderImage creates those
 * textures at screen size on the first frame, then downsamples, blurs and composites. OnDestroy
 * releases the textures, camera object and material.
 */
using UnityEngine;

public class FxDepthOfField : MonoBehaviour
{

    /// <summary>
    /// 虚化，偏移
    /// </summary>
    [Range(0f, 1f)]
    public float Factor = 1.0f;

    /// <summary>
    /// Used as a bit shift: 2 divides each side of the blur target by 4.
    /// </summary>
    [Range(0f, 6f)]
    public int DownSampleNum = 2;

    [Range(0f, 20f)]
    public float BlurSpreadSize = 3.0f;

    [Range(0f, 8f)]
    public int BlurIterations = 3;

    /// <summary>
    /// Replacement-shader tag passed to RenderWithShader. Only objects whose shader has this tag,
    /// with a matching subshader value in the replacement shader, are drawn into depth.
    /// </summary>
    public string Tag = "RenderType";

    public bool m_debug = false;

    /// <summary>
    /// When true, depth is still rendered but the frame is passed through unblurred.
    /// </summary>
    public bool m_depthTexOnly = true;
    public bool m_useOpaque = true;
    public Material m_blurMat;
    /// <summary>
    /// Placeholder sizes; OnRenderImage overwrites both with the source size before the textures
    /// are created.
    /// </summary>
    protected int m_depthTexWidth = 256;
    protected int m_depthTexHeight = 256;
    public bool m_useTransprent = false;

    protected Shader m_depthShaderOpaque = null;
    protected Shader m_depthShaderTransparentCutout = null;

    protected Camera m_mainCamera = null;
    protected Camera m_depthCamera = null;
    public RenderTexture m_depthTexTransparentCutout = null;
    public RenderTexture m_depthTexOpaque = null;

    void Awake()
    {
        Debug.LogError("Start");
        // Camera.main is resolved once here; the depth camera and Update both depend on it, so a
        // main camera must exist at Awake.
        m_mainCamera = Camera.main;
        SetupMat();

        SetupDepthCamera();
    }

    void OnEnable()
    {
        Debug.LogError("OnEnable");
        // The depth camera is kept disabled so it never renders on its own schedule; Update drives
        // it explicitly with RenderWithShader.
        m_depthCamera.enabled = false;
    }

    void OnDisable()
    {
        Debug.LogError("OnDisable");
        m_depthCamera.enabled = false;
        m_depthCamera.targetTexture = null;
    }

    void OnDestroy()
    {
        Debug.LogError("OnDestroy");
        if (null != m_depthTexTransparentCutout) GameObject.Destroy(m_depthTexTransparentCutout);
        if (null != m_depthTexOpaque) GameObject.Destroy(m_depthTexOpaque);
        // The depth camera lives on its own GameObject, so that whole object is destroyed, not
        // just the component.
        GameObject.Destroy(m_depthCamera.gameObject);
        GameObject.Destroy(m_blurMat);
        m_depthCamera = null;
        m_depthTexTransparentCutout = null;
        m_depthTexOpaque = null;
        m_blurMat = null;
    }

    private void SetupMat()
    {
        Shader depthShader = SolriTra.ShaderCache.Find("Custom/DepthOfField");
        m_blurMat = new Material(depthShader);
        m_blurMat.hideFlags = HideFlags.DontSave;
        m_depthShaderTransparentCutout = SolriTra.ShaderCache.Find("Custom/RenderDepthTransparentCutout");
        m_depthShaderOpaque = SolriTra.ShaderCache.Find("Custom/RenderDepthOpaque");
    }

    private void SetupDepthCamera()
    {
        if (null == m_depthCamera)
        {
            GameObject go = new GameObject();
            go.name = "DepthCamera";
            // The depth camera shares the main camera's parent and local transform, so it starts
            // at the same pose in the same space.
            go.transform.parent = m_mainCamera.transform.parent;
            go.transform.localPosition = m_mainCamera.transform.localPosition;
            go.transform.localRotation = m_mainCamera.transform.localRotation;
            go.transform.localScale = m_mainCamera.transform.localScale;
            m_depthCamera = go.AddComponent<Camera>();
            m_depthCamera.CopyFrom(m_mainCamera);
            // Clears the tag copied with the camera settings so Camera.main, which looks up the
            // MainCamera tag, does not return this camera.
            m_depthCamera.tag = "Untagged";
            // Pixels where nothing is drawn clear to white, and nothing beyond 30 units is drawn.
            // The depth camera renders before cameras with higher depth values.
            m_depthCamera.backgroundColor = Color.white;
            m_depthCamera.clearFlags = CameraClearFlags.SolidColor;
            m_depthCamera.depth = -1;
            m_depthCamera.farClipPlane = 30f;
        }
    }

    private void SetupDepthTex()
    {
        // Formats are tried from the smallest single-channel option down to 16-bit colour formats,
        // each with a 16-bit depth buffer. Both textures always share one format. If none is
        // supported, the component disables itself.
        if (null == m_depthTexOpaque)
        {
            if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.R8))
            {
                LogFile.Instance.Log("SupportsRenderTextureFormat: R8");
                m_depthTexOpaque = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.R8);
                m_depthTexTransparentCutout = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.R8);
            }
            else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RHalf))
            {
                LogFile.Instance.Log("SupportsRenderTextureFormat: RHalf");
                m_depthTexOpaque = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.RHalf);
                m_depthTexTransparentCutout = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.RHalf);
            }
            else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565))
            {
                LogFile.Instance.Log("SupportsRenderTextureFormat: RGB565");
                m_depthTexOpaque = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.RGB565);
                m_depthTexTransparentCutout = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.RGB565);
            }
            else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
            {
                LogFile.Instance.Log("SupportsRenderTextureFormat: ARGB4444");
                m_depthTexOpaque = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.ARGB4444);
                m_depthTexTransparentCutout = new RenderTexture(m_depthTexWidth, m_depthTexHeight, 16, RenderTextureFormat.ARGB4444);
            }
            else
            {
                this.enabled = false;
                return;
            }
        }
        // Reached only when both textures exist, so the cutout texture is also non-null here.
        if (null != m_depthTexOpaque)
        {
            m_depthTexOpaque.wrapMode = TextureWrapMode.Clamp;
            m_depthTexOpaque.filterMode = FilterMode.Bilinear;
            m_depthTexTransparentCutout.wrapMode = TextureWrapMode.Clamp;
            m_depthTexTransparentCutout.filterMode = FilterMode.Bilinear;
        }
    }

    void Update()
    {
        // World pose is copied every frame, so the depth view matches the main camera even if
        // either moves.
        m_depthCamera.transform.position = m_mainCamera.transform.position;
        m_depthCamera.transform.rotation = m_mainCamera.transform.rotation;
        // The depth camera has a single target, so it is retargeted before each render. When both
        // flags are set, cutout depth is drawn first and opaque depth second.
        if (m_useTransprent)
        {
            m_depthCamera.targetTexture = m_depthTexTransparentCutout;
            m_depthCamera.RenderWithShader(m_depthShaderTransparentCutout, this.Tag);
        }
        if (m_useOpaque)
        {
            m_depthCamera.targetTexture = m_depthTexOpaque;
            m_depthCamera.RenderWithShader(m_depthShaderOpaque, this.Tag);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The textures are created lazily here because the screen size is only known from the
        // first source image.
        if (null == m_depthTexOpaque)
        {
            m_depthTexWidth = source.width;
            m_depthTexHeight = source.height;
            SetupDepthTex();
        }
        if (m_depthTexOnly)
        {
            Graphics.Blit(source, destination);
            return;
        }
        if (m_blurMat)
        {
            // With DownSampleNum 2, ds is 0.25; a spread of 3 then gives a sample offset of 0.75.
            float ds = 1.0f / (1.0f * (1 << DownSampleNum));
            m_blurMat.SetFloat("_DownSampleValue", this.BlurSpreadSize * ds);

            source.filterMode = FilterMode.Bilinear;
            // For example, a 1920×1080 source with shift 2 gives a 480×270 blur target.
            int rtW = source.width >> DownSampleNum;
            int rtH = source.height >> DownSampleNum;
            RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rt.filterMode = FilterMode.Bilinear;

            // Pass 0 downsamples the source into the small target.
            Graphics.Blit(source, rt, m_blurMat, 0);
            for (int i = 0; i < BlurIterations; i++)
            {
                float iterationOffs = (i * 1.0f);
                // Each iteration widens the offset by its index. With the numbers above, the
                // offsets are 0.75, 1.75 and 2.75 for three iterations.
                m_blurMat.SetFloat("_DownSampleValue", this.BlurSpreadSize * ds + iterationOffs);

                RenderTexture rt1 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
                // Passes 1 and 2 blur in turn. Each writes to a fresh temporary texture and
                // releases the old one, so only one blurred texture survives the loop.
                Graphics.Blit(rt, rt1, m_blurMat, 1);
                RenderTexture.ReleaseTemporary(rt);
                rt = rt1;

                rt1 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
                Graphics.Blit(rt, rt1, m_blurMat, 2);
                RenderTexture.ReleaseTemporary(rt);
                rt = rt1;
            }
            // The flags that chose which depth textures Update rendered also decide which ones are
            // bound here.
            if (m_useOpaque)
            {
                m_blurMat.SetTexture("_DepthTex", m_depthTexOpaque);
            }
            if (m_useTransprent)
            {
                m_blurMat.SetTexture("_DepthTex1", m_depthTexTransparentCutout);
            }
            m_blurMat.SetTexture("_OriTex", source);
            m_blurMat.SetFloat("_Factor", this.Factor);
            // Pass 3 reads the blurred image from the blit source and the sharp frame from
            // _OriTex. It mixes them using the bound depth textures and _Factor.
            Graphics.Blit(rt, destination, m_blurMat, 3);

            RenderTexture.ReleaseTemporary(rt);
        }
    }
}
