/*
 * A camera image effect that chains up to seven optional full-screen passes over the rendered
 * frame, always in the same order: brightness/saturation/contrast, vignette, bloom, Gaussian blur,
 * motion blur, volume light and tone mapping. Awake builds each pass's material once, from a
 * shader looked up by name. A pass runs only when its toggle is set and its material exists. Each
 * pass writes its result back into the source texture, so the next pass reads the previous one's
 * output, and the final source is copied to the destination. Open methods set a toggle and enable
 * the component, Close methods clear it, and Set methods only store values that the next rendered
 * frame reads.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class PostEffect3DUI : MonoBehaviour
{
    /// <summary>
    /// Built in Awake, and rebuilt in OnEnable if missing. ToneMapping reinitializes it every frame
    /// from the toe, shoulder and gamma fields and uploads its uniforms.
    /// </summary>
    private HableCurve m_HableCurve;

    /// <summary>
    /// Each public or private *_Toggle field gates one pass in OnRenderImage. At run time the Open
    /// and Close methods below set them, and Close reads all seven.
    /// </summary>
    public bool brightnessSaturationAndContrast_Toggle;

    /// <summary>
    /// Each material field is filled once in Awake by GetMaterial. It stays null if the shader is
    /// missing or unsupported, and the matching pass is then always skipped.
    /// </summary>
    private Material briSatCon_Material;

    [Range(0f, 3f)]
    public float brightness = 1f;

    [Range(0f, 3f)]
    public float saturation = 1f;

    [Range(0f, 3f)]
    public float contrast = 1f;

    [Range(0f, 1f)]
    public float hueShift;

    [Space(20f)]
    public bool vignette_Toggle;

    private Material vignette_Material;

    private Material toneMapping_Material;

    [Range(0.05f, 3f)]
    public float vignette_Intensity = 1.5f;

    [Range(1f, 6f)]
    public float vignette_Roundness = 5f;

    [Range(0.05f, 5f)]
    public float vignette_Smoothness = 5f;

    [Space(20f)]
    public bool tonneMapping_Toggle;

    [Range(0f, 1f)]
    public float toe_Strength;

    [Range(0f, 1f)]
    public float toe_Length = 0.5f;

    [Range(0f, 1f)]
    public float shoulder_Strength;

    [Range(0f, 1f)]
    public float shoulder_Angle;

    public float shoulder_Length = 0.5f;

    [Range(0.001f, 10f)]
    public float gamma = 1f;

    [Space(20f)]
    public bool bloom_Toggle;

    [Range(0f, 10f)]
    public int bloom_iterations = 3;

    [Range(0.2f, 10f)]
    public float bloom_blurSpread = 0.6f;

    /// <summary>
    /// The source size is divided by this with integer division, so 1920x1080 at 2 gives 960x540.
    /// SetBloomValue raises values of 0 or below to 1.
    /// </summary>
    [Range(1f, 10f)]
    public int bloom_downSample = 2;

    [Range(0f, 4f)]
    public float bloom_luminanceThreshold = 0.6f;

    [Range(0f, 2f)]
    public float bloom_Intensity = 0.5f;

    [Header("后处理摄像机要在哪些层级中取亮度区域")]
    [SerializeField]
    private Camera postCamera;

    private Camera currCamera;

    private Material bloom_Material;

    [Space(20f)]
    [Space(20f)]
    public bool gaussianBlur_Toggle;

    [Range(0f, 4f)]
    public int gaussianBlur_iterations = 3;

    [Range(0.2f, 3f)]
    public float gaussianBlur_blurSpread = 0.6f;

    [Range(1f, 8f)]
    public int gaussianBlur_downSample = 2;

    private Material gaussianBlur_Material;

    [Space(20f)]
    public bool motionBlur_Toggle;

    private Material motionBlur_Material;

    /// <summary>
    /// This is a RenderTexture the component owns, not a pooled temporary. It keeps its contents
    /// between frames, is recreated when the source size changes, and is destroyed in OnDestroy.
    /// </summary>
    private RenderTexture motionBlur_AccumulationTexture;

    /// <summary>
    /// The shader receives one minus this value, so 0.5 sends 0.5 and 0.9 sends 0.1.
    /// </summary>
    [Range(0f, 0.9f)]
    public float motionBlur_blurAmount = 0.5f;

    [Space(20f)]
    private bool volumeLight_Toggle;

    private bool volumeLight_Debug;

    private Material volumeLight_Material;

    /// <summary>
    /// The sun fields through _MaskTex are stored only by SetVolumeLight. VolumeLight pushes them
    /// to its material on every frame it runs. Until they are set, they hold zero vectors, a
    /// default color and null textures.
    /// </summary>
    private Vector4 sunParams;

    private Vector4 sunDir;

    private Texture _SunIntensityTex;

    private Texture _SunGlareTex;

    private Vector4 SunShafts_SunPos;

    private Vector4 sunColorIntensity;

    private Color sunColor;

    private Texture _MaskTex;

    /// <summary>
    /// Turns the component off through NotSupported when the platform reports no image effect
    /// support.
    /// </summary>
    protected void CheckResources()
    {
        if (!CheckSupport())
        {
            NotSupported();
        }
    }

    protected bool CheckSupport()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            Debug.LogWarning("This platform does not support image effects or render textures.");
            return false;
        }
        return true;
    }

    protected void NotSupported()
    {
        base.enabled = false;
    }

    /// <summary>
    /// The incoming material is passed along, so a material already bound to the same shader is
    /// reused rather than recreated.
    /// </summary>
    protected Material GetMaterial(string shaderName, Material material)
    {
        Shader shader = ShaderCollection.Find(shaderName);
        material = CheckShaderAndCreateMaterial(shader, material);
        return material;
    }

    /// <summary>
    /// Returns null for a null or unsupported shader. It returns the given material when that
    /// material already uses this shader, and otherwise creates a new material.
    /// </summary>
    protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
    {
        if (shader == null)
        {
            return null;
        }
        if (shader.isSupported && material && material.shader == shader)
        {
            return material;
        }
        if (!shader.isSupported)
        {
            return null;
        }
        material = new Material(shader);
        // DontSave keeps the material out of the scene and away from unused-asset unloading, which
        // is why OnDestroy has to destroy it explicitly.
        material.hideFlags = HideFlags.DontSave;
        if ((bool)material)
        {
            return material;
        }
        return null;
    }

    /// <summary>
    /// GetMaterial is called nowhere else, so a shader that cannot be found here keeps its pass off
    /// for the life of this component.
    /// </summary>
    private void Awake()
    {
        m_HableCurve = new HableCurve();
        briSatCon_Material = GetMaterial("PostEffect/BrightnessSaturationAndContrast", briSatCon_Material);
        vignette_Material = GetMaterial("PostEffect/Vignette", vignette_Material);
        gaussianBlur_Material = GetMaterial("PostEffect/GaussianBlur", gaussianBlur_Material);
        bloom_Material = GetMaterial("PostEffect/Bloom", bloom_Material);
        motionBlur_Material = GetMaterial("PostEffect/MotionBlur", motionBlur_Material);
        volumeLight_Material = GetMaterial("PostEffect/VolumeLight", volumeLight_Material);
        toneMapping_Material = GetMaterial("PostEffect/ToneMapping", toneMapping_Material);
    }

    /// <summary>
    /// Guarantees ToneMapping a curve object to initialize after the component is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        if (m_HableCurve == null)
        {
            m_HableCurve = new HableCurve();
        }
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (null == src)
        {
            currCamera = GetComponent<Camera>();
            currCamera.depthTextureMode = DepthTextureMode.Depth;
        }
        // A shared full-size scratch target with no depth buffer. Most passes render into it and
        // copy back into src; it is released before the final copy.
        RenderTexture temporary = RenderTexture.GetTemporary(src.width, src.height, 0);
        // The order matters: tone mapping runs last and so shapes the output of bloom, blur and
        // volume light.
        BriSatCon(temporary, src);
        Vignette(temporary, src);
        Bloom(temporary, src);
        GaussianBlur(temporary, src);
        MotionBlur(temporary, src);
        VolumeLight(temporary, src);
        ToneMapping(temporary, src);
        RenderTexture.ReleaseTemporary(temporary);
        // src now holds every enabled pass's result. With all toggles off, this is a plain copy.
        Graphics.Blit(src, dest);
    }

    /// <summary>
    /// The tone mapping material is not among those destroyed here. The serialized postCamera is
    /// a scene camera, so only the reference to it is dropped.
    /// </summary>
    private void OnDestroy()
    {
        DestroyObj(briSatCon_Material);
        DestroyObj(vignette_Material);
        DestroyObj(bloom_Material);
        DestroyObj(gaussianBlur_Material);
        DestroyObj(motionBlur_Material);
        DestroyObj(volumeLight_Material);
        DestroyObj(motionBlur_AccumulationTexture);
        postCamera = null;
        currCamera = null;
    }

    /// <summary>
    /// Pass 0 renders into buffer0, and the result is copied back so that src carries it to the
    /// next pass.
    /// </summary>
    private void BriSatCon(RenderTexture buffer0, RenderTexture src)
    {
        if (brightnessSaturationAndContrast_Toggle && briSatCon_Material != null)
        {
            briSatCon_Material.SetFloat("_Brightness", brightness);
            briSatCon_Material.SetFloat("_Saturation", saturation);
            briSatCon_Material.SetFloat("_Contrast", contrast);
            briSatCon_Material.SetFloat("_HueShift", hueShift);
            Graphics.Blit(src, buffer0, briSatCon_Material, 0);
            Graphics.Blit(buffer0, src);
        }
    }

    /// <summary>
    /// Only stores the values. They take effect on the next frame where the toggle is on.
    /// </summary>
    public void SetBriSatConValue(float brightness = 1f, float saturation = 1f, float contrast = 1f, float hueShift = 0f)
    {
        this.brightness = brightness;
        this.saturation = saturation;
        this.contrast = contrast;
        this.hueShift = hueShift;
    }

    /// <summary>
    /// Setting enabled is needed because Close may have disabled the component, and a disabled
    /// component receives no OnRenderImage calls.
    /// </summary>
    public void OpenBriSatCon()
    {
        brightnessSaturationAndContrast_Toggle = true;
        base.enabled = true;
    }

    /// <summary>
    /// Close disables the component only if no other toggle is still on.
    /// </summary>
    public void CloseBriSatCon()
    {
        brightnessSaturationAndContrast_Toggle = false;
        Close();
    }

    /// <summary>
    /// The data flows the other way from BriSatCon: src is first copied into buffer0 with bilinear
    /// filtering, then the vignette shader writes from buffer0 back into src. The filter mode stays
    /// set on the shared buffer for later passes.
    /// </summary>
    private void Vignette(RenderTexture buffer0, RenderTexture src)
    {
        if (vignette_Toggle && vignette_Material != null)
        {
            buffer0.filterMode = FilterMode.Bilinear;
            Graphics.Blit(src, buffer0);
            vignette_Material.SetFloat("_VignetteIntensity", vignette_Intensity);
            vignette_Material.SetFloat("_VignetteRoundness", vignette_Roundness);
            vignette_Material.SetFloat("_VignetteSmoothness", vignette_Smoothness);
            Graphics.Blit(buffer0, src, vignette_Material);
        }
    }

    public void SetVignetteValue(float vignette_Intensity = 1.5f, float vignette_Roundness = 5f, float vignette_Smoothness = 5f)
    {
        this.vignette_Intensity = vignette_Intensity;
        this.vignette_Roundness = vignette_Roundness;
        this.vignette_Smoothness = vignette_Smoothness;
    }

    public void OpenVignette()
    {
        vignette_Toggle = true;
        base.enabled = true;
    }

    public void CloseVignette()
    {
        vignette_Toggle = false;
        Close();
    }

    /// <summary>
    /// The curve is rebuilt every frame from the six fields, so changes in the inspector apply at
    /// once. Its segment vectors are uploaded before pass 0 renders into buffer0, and the result is
    /// copied back.
    /// </summary>
    private void ToneMapping(RenderTexture buffer0, RenderTexture postRenderTexture)
    {
        if (tonneMapping_Toggle && toneMapping_Material != null)
        {
            m_HableCurve.Init(toe_Strength, toe_Length, shoulder_Strength, shoulder_Length, shoulder_Angle, gamma);
            toneMapping_Material.SetVector("_CustomToneCurve", m_HableCurve.uniforms.curve);
            toneMapping_Material.SetVector("_ToeSegmentA", m_HableCurve.uniforms.toeSegmentA);
            toneMapping_Material.SetVector("_ToeSegmentB", m_HableCurve.uniforms.toeSegmentB);
            toneMapping_Material.SetVector("_MidSegmentA", m_HableCurve.uniforms.midSegmentA);
            toneMapping_Material.SetVector("_MidSegmentB", m_HableCurve.uniforms.midSegmentB);
            toneMapping_Material.SetVector("_ShoSegmentA", m_HableCurve.uniforms.shoSegmentA);
            toneMapping_Material.SetVector("_ShoSegmentB", m_HableCurve.uniforms.shoSegmentB);
            Graphics.Blit(postRenderTexture, buffer0, toneMapping_Material, 0);
            Graphics.Blit(buffer0, postRenderTexture);
        }
    }

    /// <summary>
    /// Stores the six curve parameters for ToneMapping to rebuild the curve from on its next frame.
    /// </summary>
    public void SetToneMappingValue(bool useAces = false, float toe_Strength = 0f, float toe_Length = 0.5f, float shoulder_Strength = 1f, float shoulder_Length = 0.5f, float shoulder_Angle = 0f, float gamma = 1f)
    {
        this.toe_Strength = toe_Strength;
        this.toe_Length = toe_Length;
        this.shoulder_Strength = shoulder_Strength;
        this.shoulder_Length = shoulder_Length;
        this.shoulder_Angle = shoulder_Angle;
        this.gamma = gamma;
    }

    public void OpenToneMappingn()
    {
        tonneMapping_Toggle = true;
        base.enabled = true;
    }

    public void CloseToneMapping()
    {
        tonneMapping_Toggle = false;
        Close();
    }

    /// <summary>
    /// Pass 0 extracts areas above the luminance threshold into a downsampled texture. Passes 1 and
    /// 2 blur that texture repeatedly, and pass 3 combines src with the blurred result through
    /// _Bloom into temp, which is then copied back.
    /// </summary>
    private void Bloom(RenderTexture temp, RenderTexture postRenderTexture)
    {
        if (bloom_Toggle && bloom_Material != null)
        {
            bloom_Material.SetFloat("_LuminanceThreshold", bloom_luminanceThreshold);
            // The intensity is doubled before upload, so the default 0.5 reaches the shader as
            // 1.0.
            bloom_Material.SetFloat("_Intensity", bloom_Intensity * 2f);
            int width = postRenderTexture.width / bloom_downSample;
            int height = postRenderTexture.height / bloom_downSample;
            RenderTexture temporary = RenderTexture.GetTemporary(width, height, 0);
            temporary.filterMode = FilterMode.Bilinear;
            if (postRenderTexture != null && postCamera != null)
            {
                Graphics.Blit(postRenderTexture, temporary, bloom_Material, 0);
            }
            else
            {
                Graphics.Blit(postRenderTexture, temporary, bloom_Material, 0);
            }
            // _BlurSize grows by the spread on each round. With 3 iterations and a spread of 0.6,
            // it takes the values 1, 1.6 and 2.2. With 0 iterations, only the bright-pass result
            // is composited.
            for (int i = 0; i < bloom_iterations; i++)
            {
                bloom_Material.SetFloat("_BlurSize", 1f + (float)i * bloom_blurSpread);
                RenderTexture temporary2 = RenderTexture.GetTemporary(width, height, 0);
                Graphics.Blit(temporary, temporary2, bloom_Material, 1);
                // Each intermediate target is released as soon as it has been read, so at most two
                // downsampled temporaries are alive at once.
                RenderTexture.ReleaseTemporary(temporary);
                temporary = temporary2;
                temporary2 = RenderTexture.GetTemporary(width, height, 0);
                Graphics.Blit(temporary, temporary2, bloom_Material, 2);
                RenderTexture.ReleaseTemporary(temporary);
                temporary = temporary2;
            }
            // _Bloom must be bound before pass 3 reads it, and the texture is released only after
            // that composite.
            bloom_Material.SetTexture("_Bloom", temporary);
            Graphics.Blit(postRenderTexture, temp, bloom_Material, 3);
            Graphics.Blit(temp, postRenderTexture);
            RenderTexture.ReleaseTemporary(temporary);
        }
    }

    public void SetBloomValue(LayerMask cullingLayer, int bloom_iterations = 3, float bloom_blurSpread = 0.6f, int bloom_downSample = 2, float bloom_luminanceThreshold = 0.6f, float bloom_Intensity = 0.5f)
    {
        this.bloom_iterations = bloom_iterations;
        this.bloom_blurSpread = bloom_blurSpread;
        // The clamp to at least 1 keeps Bloom's size division from dividing by zero.
        bloom_downSample = ((bloom_downSample <= 0) ? 1 : bloom_downSample);
        this.bloom_downSample = bloom_downSample;
        this.bloom_luminanceThreshold = bloom_luminanceThreshold;
        this.bloom_Intensity = bloom_Intensity;
    }

    public void OpenBloom()
    {
        bloom_Toggle = true;
        base.enabled = true;
    }

    public void CloseBloom()
    {
        bloom_Toggle = false;
        Close();
    }

    /// <summary>
    /// The incoming buffer0 is replaced by this method's own downsampled temporary, so the shared
    /// full-size buffer is left untouched. With the default of 2, a 1920x1080 frame is blurred at
    /// 960x540 and scaled back up into src by the final copy.
    /// </summary>
    private void GaussianBlur(RenderTexture buffer0, RenderTexture postRenderTexture)
    {
        if (gaussianBlur_Toggle && gaussianBlur_Material != null)
        {
            int width = postRenderTexture.width / gaussianBlur_downSample;
            int height = postRenderTexture.height / gaussianBlur_downSample;
            buffer0 = RenderTexture.GetTemporary(width, height, 0);
            buffer0.filterMode = FilterMode.Bilinear;
            Graphics.Blit(postRenderTexture, buffer0);
            // Each round runs material passes 0 and 1 with a growing _BlurSize, releasing each
            // input right after use. With 0 iterations, the frame is only downsampled and
            // upsampled.
            for (int i = 0; i < gaussianBlur_iterations; i++)
            {
                gaussianBlur_Material.SetFloat("_BlurSize", 1f + (float)i * gaussianBlur_blurSpread);
                RenderTexture temporary = RenderTexture.GetTemporary(width, height, 0);
                Graphics.Blit(buffer0, temporary, gaussianBlur_Material, 0);
                RenderTexture.ReleaseTemporary(buffer0);
                buffer0 = temporary;
                temporary = RenderTexture.GetTemporary(width, height, 0);
                Graphics.Blit(buffer0, temporary, gaussianBlur_Material, 1);
                RenderTexture.ReleaseTemporary(buffer0);
                buffer0 = temporary;
            }
            Graphics.Blit(buffer0, postRenderTexture);
            RenderTexture.ReleaseTemporary(buffer0);
        }
    }

    /// <summary>
    /// Like SetBloomValue, this raises a downSample of 0 or below to 1, so GaussianBlur never
    /// divides by zero.
    /// </summary>
    public void SetGaussianBlurValue(int gaussianBlur_iterations = 3, float gaussianBlur_blurSpread = 0.6f, int gaussianBlur_downSample = 2)
    {
        this.gaussianBlur_iterations = gaussianBlur_iterations;
        this.gaussianBlur_blurSpread = gaussianBlur_blurSpread;
        this.gaussianBlur_downSample = ((gaussianBlur_downSample <= 0) ? 1 : gaussianBlur_downSample);
    }

    public void OpenGaussianBlur()
    {
        gaussianBlur_Toggle = true;
        base.enabled = true;
    }

    public void CloseGaussianBlur()
    {
        gaussianBlur_Toggle = false;
        Close();
    }

    /// <summary>
    /// The parameter is replaced by the persistent accumulation texture.
    /// </summary>
    private void MotionBlur(RenderTexture accumulationTexture, RenderTexture postRenderTexture)
    {
        if (motionBlur_Toggle && motionBlur_Material != null)
        {
            motionBlur_Material.SetFloat("_BlurAmount", 1f - motionBlur_blurAmount);
            // This blends into a texture that keeps the result of the previous frames.
            if (motionBlur_AccumulationTexture == null || motionBlur_AccumulationTexture.width != postRenderTexture.width || motionBlur_AccumulationTexture.height != postRenderTexture.height)
            {
                // DestroyObj ignores null, which covers the first frame.
                DestroyObj(motionBlur_AccumulationTexture);
                motionBlur_AccumulationTexture = new RenderTexture(postRenderTexture.width, postRenderTexture.height, 0);
                motionBlur_AccumulationTexture.hideFlags = HideFlags.HideAndDontSave;
                // Seeding the new texture with the current frame avoids blending the first frame
                // with empty contents.
                Graphics.Blit(postRenderTexture, motionBlur_AccumulationTexture);
            }
            accumulationTexture = motionBlur_AccumulationTexture;
            // The material blends the current frame over the accumulated previous frames, and the
            // accumulated result becomes src.
            Graphics.Blit(postRenderTexture, accumulationTexture, motionBlur_Material);
            Graphics.Blit(accumulationTexture, postRenderTexture);
        }
    }

    public void SetMotionBlurValue(float motionBlur_blurAmount = 0.5f)
    {
        this.motionBlur_blurAmount = motionBlur_blurAmount;
    }

    public void OpenMotionBlur()
    {
        motionBlur_Toggle = true;
        base.enabled = true;
    }

    public void CloseMotionBlur()
    {
        motionBlur_Toggle = false;
        Close();
    }

    /// <summary>
    /// Pass 0 renders into buffer0. Pass 1 then runs three times, ping-ponging between the
    /// temporary and buffer0, with the x component of PI_sunShaftsParams set to sunParams.x, then
    /// 0.025, then 0.01. Pass 2 combines the frame and the shafts, and the result is copied into
    /// src.
    /// </summary>
    private void VolumeLight(RenderTexture buffer0, RenderTexture postRenderTexture)
    {
        // When the debug flag is set, the pass runs even if the toggle is off.
        if ((volumeLight_Debug || volumeLight_Toggle) && volumeLight_Material != null)
        {
            // The first upload restores sunParams, because the previous frame ended with x set to
            // 0.01.
            volumeLight_Material.SetVector("PI_sunShaftsParams", sunParams);
            volumeLight_Material.SetVector("PS_ProjSunPos", sunDir);
            volumeLight_Material.SetTexture("g_SunIntensityTex1", _SunIntensityTex);
            volumeLight_Material.SetTexture("g_SunglareTex1", _SunGlareTex);
            volumeLight_Material.SetVector("SunShafts_SunPos", SunShafts_SunPos);
            volumeLight_Material.SetVector("sunShaftsParams", sunColorIntensity);
            volumeLight_Material.SetColor("SunColor", sunColor);
            volumeLight_Material.SetTexture("_MaskTex", _MaskTex);
            int width = postRenderTexture.width;
            int height = postRenderTexture.height;
            RenderTexture temporary = RenderTexture.GetTemporary(width, height, 0);
            Graphics.Blit(postRenderTexture, buffer0, volumeLight_Material, 0);
            Graphics.Blit(buffer0, temporary, volumeLight_Material, 1);
            // Only x changes between the blur steps; y, z and w keep the values from sunParams.
            Vector4 vector = new Vector4(0.025f, sunParams.y, sunParams.z, sunParams.w);
            volumeLight_Material.SetVector("PI_sunShaftsParams", vector);
            Graphics.Blit(temporary, buffer0, volumeLight_Material, 1);
            vector.x = 0.01f;
            volumeLight_Material.SetVector("PI_sunShaftsParams", vector);
            Graphics.Blit(buffer0, temporary, volumeLight_Material, 1);
            Graphics.Blit(temporary, buffer0);
            // Pass 2 reads the original frame and the shaft result through these two bindings.
            volumeLight_Material.SetTexture("g_InputTex", postRenderTexture);
            volumeLight_Material.SetTexture("g_ShaftTex1", buffer0);
            Graphics.Blit(temporary, temporary, volumeLight_Material, 2);
            Graphics.Blit(temporary, postRenderTexture);
            RenderTexture.ReleaseTemporary(temporary);
        }
    }

    public void SetVolumeLight(Vector4 sunParams, Vector4 sunDir, Vector4 SunShafts_SunPos, Vector4 sunColorIntensity, Color sunColor, Texture _SunIntensityTex, Texture _SunGlareTex, Texture _MaskTex)
    {
        this.sunParams = sunParams;
        this.sunDir = sunDir;
        this.SunShafts_SunPos = SunShafts_SunPos;
        this.sunColorIntensity = sunColorIntensity;
        this.sunColor = sunColor;
        this._SunIntensityTex = _SunIntensityTex;
        this._SunGlareTex = _SunGlareTex;
        this._MaskTex = _MaskTex;
    }

    public void OpenVolumeLight()
    {
        base.enabled = true;
        volumeLight_Toggle = true;
    }

    /// <summary>
    /// Unlike the other Close methods, this only clears the toggle and leaves the component's
    /// enabled state as it is.
    /// </summary>
    public void CloseVolumeLight()
    {
        volumeLight_Toggle = false;
    }

    /// <summary>
    /// Through OpenVolumeLight, this also sets the toggle and enables the component.
    /// </summary>
    public void OpenVolumeLightDebug()
    {
        volumeLight_Debug = true;
        OpenVolumeLight();
    }

    /// <summary>
    /// The toggle is left as it is, so the pass keeps running if the toggle was on.
    /// </summary>
    public void CloseVolumeLightDebug()
    {
        volumeLight_Debug = false;
    }

    /// <summary>
    /// Checks all seven toggles. The volume-light debug flag is not part of the test.
    /// </summary>
    public void Close()
    {
        if (!brightnessSaturationAndContrast_Toggle && !vignette_Toggle && !bloom_Toggle && !gaussianBlur_Toggle && !motionBlur_Toggle && !volumeLight_Toggle && !tonneMapping_Toggle)
        {
            base.enabled = false;
        }
    }

    private void DestroyObj(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // DestroyImmediate is used because the component also runs in edit mode, where Destroy
            // is not available.
            UnityEngine.Object.DestroyImmediate(obj);
        }
    }

    private void DestroyRT(RenderTexture renderTexture)
    {
        if (renderTexture != null)
        {
            // This is meant for textures from GetTemporary: it returns them to the pool. Setting
            // the parameter to null affects only the local copy.
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = null;
        }
    }
}
