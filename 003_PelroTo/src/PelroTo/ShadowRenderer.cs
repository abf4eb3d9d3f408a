/*
 * Renders the shadow casters in view into an offscreen color texture from an orthographic camera,
 * then publishes that texture, a world-to-shadow-clip matrix, an intensity and depth parameters as
 * global shader values. Once enabled, DoReset builds the texture and configures the camera, then
 * registers _LateUpdate as a global late-update callback. Each frame _LateUpdate collects
 * candidate renderers per model, refits the camera around their view-space bounds and updates the
 * globals. It then draws static and skinned casters in up to two replacement-shader passes and can
 * blur the result in place. Renderers that must not cast are moved to layer 0 only for the length
 * of those passes. The USE_PROJECTOR_SHADOW and USE_SIMPLE_SHADOW keywords are switched globally
 * or per receiver material, depending on projector mode and the global receiver flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxriNix.Base;
using SolriTra;

using UnityEngine;
using UnityEngine.Rendering;

namespace PelroTo {

    // ShadowRenderer 支持动态修改环境设置
    // 调整 Shadow Intensity (影子强度) : 数值越小，影子会越明显，叠加后越浓，反之越淡
    // 调整 Shadow Resolution (影子深度图分辨率) : 数值越大，影子越精细，叠加效果越表现其差异
    // 调整 Shadow Direction (影子投射方向) : 数值即相机的指向（Euler Angle）
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class ShadowRenderer : MonoSingleton<ShadowRenderer> {
        #region object pool
        /// <summary>
        /// Per-frame snapshot of one candidate renderer. It keeps the layer the renderer had when
        /// collected, so _LateUpdate can put it back, and the final cast decision made by
        /// _CollectRenderers or, in edit mode, by shadowCastingMode alone.
        /// </summary>
        struct RendererInfo {
            internal Renderer renderer;
            internal int layer;
            internal bool castShadows;
        }
        #endregion

        #region field
        /// <summary>
        /// Width and height of the square shadow map. SetShadowResolution keeps it a power of two
        /// between 64 and the device's maximum texture size.
        /// </summary>
        private int m_shadowResolution = 2048;
        /// <summary>
        /// Always 1 / m_shadowResolution. _Blur multiplies it by m_blurSize so the blur offset is
        /// in UV units, e.g. 0.5 * (1/2048) ≈ 0.000244 at the defaults.
        /// </summary>
        private float m_texelSize = 1f / 2048;
        /// <summary>
        /// Reused list that _CollectRenderers refills each play-mode frame. _LateUpdate walks it to
        /// swap layers and then restore them, so it must not be rebuilt between those two steps.
        /// </summary>
        private List<RendererInfo> m_renderers = new List<RendererInfo>();
        /// <summary>
        /// -1 until _CreateRenderBuffers sets 0. The value 1 lets _LateUpdate clear the map only
        /// once when casters disappear and decide whether a blur is due.
        /// </summary>
        private int m_targetDirty                                                               = -1;   // = 1 光影已绘制，未清除; = 0 光影清理后未绘制

        // 视距优化，超出范围不显示阴影
        private float m_maxShadowCasterDistanceSq                                               = Default_MaxShadowCasterDistanceSq;

        // 禁用局部层时对应的阴影绘制层
        public LayerMask    m_layerMask                                                         = 0;

        /// <summary>
        /// Camera taken from this GameObject in _SetupCamera. It stays disabled and renders only
        /// through the explicit RenderWithShader calls in _LateUpdate.
        /// </summary>
        private Camera          m_shadowMapCamera;
        private Transform       m_shadowMapCameraTransform;
        /// <summary>
        /// Replacement shader for the static pass. _LateUpdate renders nothing while it is null.
        /// </summary>
        private Shader          m_renderDepthShader;
        /// <summary>
        /// Replacement shader for skinned casters. It may be null or unsupported, and then the
        /// skinned pass is skipped.
        /// </summary>
        private Shader          m_skinningRenderDepthShader;
        /// <summary>
        /// Created lazily by _CheckShader only while enabled with projector mode and blur on, and
        /// destroyed otherwise.
        /// </summary>
        private Material        m_blurMat;
        /// <summary>
        /// Eight child transforms of the camera, placed at the corners of the last fitted caster
        /// box. Only gizmo drawing uses them.
        /// </summary>
        private Transform[]     m_bounders;
        /// <summary>
        /// Shadow map the camera renders into and that _Update publishes globally.
        /// _CreateRenderBuffers creates it and _DestroyBuffers drops it on each DoReset before
        /// quit.
        /// </summary>
        private RenderTexture   m_depthMap;
        /// <summary>
        /// Set by OnAppQuit. Once true, DoReset stops rebuilding resources and only turns shadows
        /// off.
        /// </summary>
        private bool            m_hasQuit;
        private bool            m_isSupported;
        private bool            m_isSupportedForSkinnedMesh;
        /// <summary>
        /// While false, the global receiver keywords stay off and receivers depend on the
        /// per-material keywords set by EnableInstancedShadowReceivers.
        /// </summary>
        private bool            m_globalReceiverEnabled;
        /// <summary>
        /// Reference count of DisableLocalLayer requests. The local player layer is excluded
        /// whenever the count is above zero.
        /// </summary>
        private int             m_disableLocalLayer;

        #endregion

        #region Const

        // 阴影摄像机投影角度
        public const float  MaxProjAngleDeg                                                     = 30.0f;

        // 阴影摄像机默认投影角度
        public const float  DefaultProjAngleDeg                                                 = 45.0f;

        // 视野范围
        private const float Default_MaxShadowCasterDistanceSq                                   = 30.0f * 30.0f;

        /// <summary>
        /// Tag key used by both replacement passes. Unity draws an object only if its shader
        /// carries this tag, using the replacement subshader whose tag value matches.
        /// </summary>
        public const string Shader_ReplacementTag                                               = "ShadowCaster";
        /// <summary>
        /// Fallback values that _CheckRenderer reads from the material tag: "Yes" counts as a
        /// static caster and "Yes-Skinning" as a skinned one.
        /// </summary>
        public const string Shader_ReplacementTag_Value                                         = "Yes";
        public const string Shader_ReplacementTag_ValueSkinning                                 = "Yes-Skinning";

        /// <summary>
        /// Group keys passed to ShaderCache.IsShaderInGroup. A shader in the static group still
        /// counts as skinned when its material enables _VERTEX_SKINNING.
        /// </summary>
        public const string ShaderGroupKey_ShadowCaster_Static                                  = "ShadowCaster=Yes";
        public const string ShaderGroupKey_ShadowCaster_Skinning                                = "ShadowCaster=Yes-Skinning";
        public const string ShaderKeyword_Skinnings                                             = "_VERTEX_SKINNING";

        /// <summary>
        /// Replacement shader for non-projector mode; projector mode uses Shader_Projector instead.
        /// </summary>
        public const string Shader_WriteDepth                                                   = "Ares/Common/write_depth";

        // 阴影投影器shader. 可设置参数:
        // 投影强度intensity, 影子混合颜色       tintColor, 影子投射范围  projClipFar, 阴影混合模式 USE_PROJECTOR_SHADOW / USE_SIMPLE_SHADOW
        public const string Shader_Projector                                                    = "Ares/Common/shadow_projector";

        // 支持蒙皮的阴影绘制shader
        public const string Shader_SMeshWriteDepth                                              = "Ares/Common/skinning#write_depth";

        // 支持蒙皮的阴影投射Shader
        public const string Shader_SMeshProjector                                               = "Ares/Common/skinning#shadow_projector";

        // 模糊Shader
        public const string Shader_Blur                                                         = "Ares/Common/gaussian_blur";

        // shadow glsl parameters
        public static int  ShaderPropId_World2ShadowProj                                        = 0;
        /// <summary>
        /// These IDs stay 0 until OnInitialize resolves them with Shader.PropertyToID.
        /// </summary>
        public static int  ShaderPropId_ShadowMap                                               = 0;
        public static int  ShaderPropId_ShadowIntensity                                         = 0;
        public static int  ShaderPropId_ShadowDepthBufferParams                                 = 0;
        public static int  ShaderPropId_TintColor                                               = 0;
        public static int  ShaderPropId_ZWrite                                                  = 0;

        /// <summary>
        /// Two-slot scratch array shared by every _Blur call. Slot 0 holds the shadow map and slot
        /// 1 a temporary texture, so the ping-pong needs no array per call.
        /// </summary>
        private static RenderTexture[]                          __pingpong_buffer               = new RenderTexture[2];

        // 根据摄像机获取当前场景接收阴影的物体
        public static Camera                                    curCamera                       = null;
        /// <summary>
        /// Substrings matched against shader names in EnableInstancedShadowReceivers to pick the
        /// receiver materials whose keywords are set.
        /// </summary>
        public static readonly string[]                         ShaderTags_ShadowReceiver       = new string[] { "litmap", "t4m", "opaque_build" };
        #endregion

        #region current camera
        /// <summary>
        /// Falls back to Camera.main when no camera was assigned. Because of Unity's overloaded
        /// null test, a destroyed assigned camera also falls back.
        /// </summary>
        public static Camera CurCamera {
            get {
                if(curCamera == null) {
                    return Camera.main;
                }
                // 获取当前正在渲染场景的摄像机
                return curCamera;
            }
            set {
                if(curCamera != value) {
                    curCamera = value;
                }
            }
        }
        #endregion

        #region const
        /// <summary>
        /// True only after _SetupCamera has found a supported main replacement shader.
        /// </summary>
        public bool isSupported {
            get { return m_isSupported; }
        }

        /// <summary>
        /// Set together with isSupported. It is false when the skinning replacement shader is
        /// missing or unsupported.
        /// </summary>
        public bool isSupportedForSkinnedMesh {
            get { return m_isSupportedForSkinnedMesh; }
        }

        public bool globalReceiverEnabled {
            set { m_globalReceiverEnabled = value; }
            get { return m_globalReceiverEnabled; }
        }

        public float maxShadowCasterDistanceSq {
            set {
                // Zero restores the default 900 (30 units squared). A negative value is stored as
                // given and turns off the distance test in _CollectRenderers, which only culls
                // when the limit is positive.
                if(value != 0) {
                    m_maxShadowCasterDistanceSq = value;
                } else {
                    m_maxShadowCasterDistanceSq = Default_MaxShadowCasterDistanceSq;
                }
            }
            get { return m_maxShadowCasterDistanceSq; }
        }

        public bool localLayerDisabled {
            get { return m_disableLocalLayer > 0; /* 局部层禁用标记 */ }
        }

        public void SetDebugMode(bool on) {
            m_debug = on;
        }
        #endregion

        #region local battle
        /// <summary>
        /// 禁用玩家阴影绘制
        /// 背景: 战斗中，队友对象很多，阴影开销很大; 此外有视奕设定的话，视奕战中，过场时影子显示错误
        /// </summary>
        public bool DisableLocalLayer(bool disable, bool force = false) {
            // Refused while the current mask includes the cutscene actor layer. Otherwise requests
            // are counted: two disables and one enable leave the count at 1, so the local player
            // stays excluded. force sets the count straight to 1 or 0, and the return value says
            // whether the layer is disabled after the call.
            LayerMask mask = m_layerMask;
            if((mask & GetCutsceneModeLayerMask()) == 0) {
                if(!force) {
                    m_disableLocalLayer += disable ? 1 : -1;
                } else {
                    m_disableLocalLayer = disable ? 1 : 0;
                }
    
                // An enable without a matching disable would make the count negative. It is
                // floored at 0 so that one later disable still takes effect.
                if(m_disableLocalLayer < 0) {
                    m_disableLocalLayer = 0;
                }
    
                // The mask is written to both the field and the camera, so the change survives a
                // later _SetupCamera, which copies m_layerMask into the camera.
                if(m_disableLocalLayer > 0) {
                    mask &= ~LayerUtils.LayerToMask(LayerUtils.LocalPlayer);
                } else {
                    mask |= LayerUtils.LayerToMask(LayerUtils.LocalPlayer);
                }
                m_layerMask = mask;
                if(m_shadowMapCamera != null) {
                    m_shadowMapCamera.cullingMask = mask;
                    LogFile.Instance.Log("DisableLocalLayer: change shadow camera culling mask = {0}", mask);
                }
    
            } else {
                LogFile.Instance.LogWarning("DisableLocalLayer failed while cutscene is playing!");
            }
            return m_disableLocalLayer > 0;
        }
        #endregion

        #region component Init/UnInit

        /// <summary>
        /// Resolves the shader property IDs that _Update and _CreateRenderBuffers rely on and logs
        /// the device's render texture format support. It then moves the object under the shared
        /// root and configures the camera.
        /// </summary>
        protected override void OnInitialize() {
            LogFile.Instance.Log("ShadowRenderer.OnInitialize()");
            // init shader parameters
            ShaderPropId_World2ShadowProj = Shader.PropertyToID("_MyWorld2ShadowProj");
            ShaderPropId_ShadowMap = Shader.PropertyToID("_MyShadowMap");
            ShaderPropId_ShadowIntensity = Shader.PropertyToID("_ShadowIntensity");
            ShaderPropId_ShadowDepthBufferParams = Shader.PropertyToID("_ShadowDepthBufferParams");
            ShaderPropId_TintColor = Shader.PropertyToID("_TintColor");
            ShaderPropId_ZWrite = Shader.PropertyToID("_ZWrite");
            // check support of render texture formats [
            {
                // Only logs support for every RenderTextureFormat value on this platform.
                // _CreateRenderBuffers queries support again when it picks its format.
                var formats = Enum.GetValues(typeof(RenderTextureFormat));
                StringBuilder sb = Common.StringUtils.newStringBuilder;
                sb.AppendLine("Check supported render texture format on " + Application.platform);
                for(int i = 0; i < formats.Length; i++) {
                    var format = (RenderTextureFormat)formats.GetValue(i);
                    bool yes = SystemInfo.SupportsRenderTextureFormat(format);
                    sb.AppendFormat("{0} = {1}\r\n", format, yes);
                }
                LogFile.Instance.Log(sb.ToString());
            } 
            // ] check support of render texture formats
            gameObject.name = string.Format("[{0}]", typeof(ShadowRenderer).Name);
            transform.parent = Common.Root.root;
            // precache closures
            FuncModelIt = this._CollectRenderers;
            // Both delegates are cached once, so ForEach and the late-update register and
            // unregister calls receive the same instance instead of a new allocation each time.
            LateUpdateFunc = this._LateUpdate;
            _SetupCamera();
        }

        /// <summary>
        /// Releases the shadow map, the blur material and the corner markers. The camera component
        /// stays on the GameObject.
        /// </summary>
        protected override void OnUninitialize() {
            _DestroyBuffers();
            _DestroyBounders();
            LogFile.Instance.Log("ShadowRenderer.OnUninitialize");
        }
        #endregion

        #region private api
        /// <summary>
        /// Keeps the blur material in step with the switches, so it exists only while enabled, in
        /// projector mode and with blur on. If the blur shader is missing or unsupported, m_blur is
        /// turned off so later frames stop asking for it.
        /// </summary>
        private void _CheckShader() {
            if(enabled && m_projectorMode && m_blur) {
                if(m_blurMat == null) {
                    Shader shader = ShaderCache.Find(Shader_Blur);
                    if(shader != null && shader.isSupported) {
                        m_blurMat = new Material(shader);
                    } else {
                        m_blur = false;
                        LogFile.Instance.Log("Shader: {0} not found.", Shader_Blur);
                    }
                }
            } else if(m_blurMat != null) {
                Common.UnityUtils.DestroyObject(m_blurMat);
                m_blurMat = null;
            }
        }

        /// <summary>
        /// 创建渲染阴影贴图的Buffer
        /// </summary>
        private void _CreateRenderBuffers() {
            // Allocates only when no map exists and the component is enabled, so repeated calls
            // keep the current texture. Formats are tried from R8 down to ARGB4444. If the device
            // supports none of them, the component disables itself and returns before any keyword
            // or camera setup.
            if(m_depthMap == null && enabled) {
                if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.R8)) {
                    LogFile.Instance.Log("SupportsRenderTextureFormat: R8");
                    m_depthMap = new RenderTexture(m_shadowResolution, m_shadowResolution, 0, RenderTextureFormat.R8);
                } else if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RHalf)) {
                    LogFile.Instance.Log("SupportsRenderTextureFormat: RHalf");
                    m_depthMap = new RenderTexture(m_shadowResolution, m_shadowResolution, 0, RenderTextureFormat.RHalf);
                } else if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565)) {
                    LogFile.Instance.Log("SupportsRenderTextureFormat: RGB565");
                    m_depthMap = new RenderTexture(m_shadowResolution, m_shadowResolution, 0, RenderTextureFormat.RGB565);
                } else if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444)) {
                    LogFile.Instance.Log("SupportsRenderTextureFormat: ARGB4444");
                    m_depthMap = new RenderTexture(m_shadowResolution, m_shadowResolution, 0, RenderTextureFormat.ARGB4444);
                } else {
                    enabled = false;
                    return;
                }

                // Clamp keeps sampling from wrapping around the map edges, and bilinear
                // interpolates between neighbouring texels.
                if(m_depthMap != null) {
                    m_depthMap.wrapMode = TextureWrapMode.Clamp;
                    m_depthMap.filterMode = FilterMode.Bilinear;
                }
            }

            // Runs even when no new map was allocated, so the blur material always matches the
            // current settings.
            _CheckShader();

            // 设置shader keyword USE_PROJECTOR_SHADOW USE_SIMPLE_SHADOW
            if(enabled) {
                // With the global receiver on, exactly one of the two mode keywords is enabled
                // globally. Otherwise both are turned off and receivers depend on per-material
                // keywords.
                if(m_globalReceiverEnabled) {
                    if(m_projectorMode) {
                        Shader.DisableKeyword("USE_SIMPLE_SHADOW");
                        Shader.EnableKeyword("USE_PROJECTOR_SHADOW");
                    } else {
                        Shader.DisableKeyword("USE_PROJECTOR_SHADOW");
                        Shader.EnableKeyword("USE_SIMPLE_SHADOW");
                    }
                } else {
                    DisableGlobalShaders();
                }
                Shader.SetGlobalVector(ShaderPropId_TintColor, Vector4.one);
                // 渲染阴影贴图的摄像机需要离线渲染，不能开启gameObject，与component null等价
                m_shadowMapCamera.enabled = false;
                // offscreen buffer
                m_shadowMapCamera.targetTexture = m_depthMap;
                // Marks the map as cleared, so _LateUpdate will not clear it again until something
                // has been drawn.
                m_targetDirty = 0;
                LogFile.Instance.Log("ShadowRenderer : enabled");
                enabled = true;
                // force publishes the globals, including the new texture, right away. The map is
                // then cleared to the camera's white background.
                _Update(true);
                _ClearShadowMap();
            } else {  // 将其禁用
                      // destroy buffers
                DisableGlobalShaders();
                m_shadowMapCamera.targetTexture = null;
                m_shadowMapCamera.enabled = false;
                LogFile.Instance.Log("ShadowRenderer : disabled");
                enabled = false;
            }
        }

        /// <summary>
        /// 创建阴影绘制摄像机
        /// </summary>
        private void _SetupCamera() {
            // Configures the camera only while enabled. When disabled, an existing camera is just
            // switched off and detached from its target.
            if(enabled) {
                LogFile.Instance.Log("ShadowRenderer._SetupCamera");
                if(m_shadowMapCamera == null) {
                    m_shadowMapCamera = Common.UnityUtils.RequireComponent<Camera>(this.gameObject);
                    m_shadowMapCameraTransform = m_shadowMapCamera.transform;
                }
                // White solid-color clearing, with depth -1 and the camera kept disabled so
                // Unity's normal camera loop never renders it.
                m_shadowMapCamera.cullingMask = m_layerMask;
                m_shadowMapCamera.backgroundColor = Color.white;
                m_shadowMapCamera.clearFlags = CameraClearFlags.SolidColor;
                m_shadowMapCamera.depth = -1;
                m_shadowMapCamera.orthographic = true;
                m_shadowMapCamera.enabled = false;                          // render only explicitly
                m_shadowMapCamera.depthTextureMode = DepthTextureMode.None;
        
                // Projector mode picks the projector shader pair, otherwise the depth-writing
                // pair. The skinning shader is optional and only decides
                // isSupportedForSkinnedMesh.
                string shader_name = m_projectorMode ? Shader_Projector : Shader_WriteDepth;
                string skin_shader_name = m_projectorMode ? Shader_SMeshProjector : Shader_SMeshWriteDepth;
                
                Shader shader = ShaderCache.Find(shader_name);
                Shader skinShader = ShaderCache.Find(skin_shader_name);
        
                if(shader != null && shader.isSupported) {
                    m_renderDepthShader = shader;
                    m_skinningRenderDepthShader = skinShader;
                    m_isSupportedForSkinnedMesh = (m_skinningRenderDepthShader != null) && m_skinningRenderDepthShader.isSupported;
                    m_isSupported = true;
                } else {
                    // Without a supported main shader the component disables itself. isSupported
                    // keeps its previous value.
                    LogFile.Instance.Log("Shader: {0} not found or not support", shader_name);
                    m_shadowMapCamera.enabled = false;
                    m_shadowMapCamera.targetTexture = null;
                    if(enabled) {
                        enabled = false;
                    }
                }
            } else if(m_shadowMapCamera != null) {
                m_shadowMapCamera.enabled = false;
                m_shadowMapCamera.targetTexture = null;
            }
        }

        /// <summary>
        /// 生成渲染阴影的摄像机
        /// </summary>
        private void _CreateRenderCamera(RenderTexture target) {
            // Reapplies the camera settings before attaching the target, so a mode change also
            // swaps the replacement shaders.
            _SetupCamera();
            m_shadowMapCamera.targetTexture = target;
        }

        /// <summary>
        /// 销毁绘制阴影Buffer
        /// </summary>
        private void _DestroyBuffers() {
            // Both are rebuilt on demand: the map by _CreateRenderBuffers and the blur material by
            // _CheckShader.
            if(m_depthMap != null) {
                Common.UnityUtils.DestroyObject(m_depthMap);
                m_depthMap = null;
            }
            if(m_blurMat != null) {
                Common.UnityUtils.DestroyObject(m_blurMat);
                m_blurMat = null;
            }
        }

        /// <summary>
        /// 销毁边界标记物体
        /// </summary>
        private void _DestroyBounders() {
            // Destroys the marker GameObjects and drops the array, so _CheckBounders creates them
            // again when next needed.
            if(m_bounders != null) {
                for(int i = 0; i < m_bounders.Length; i++) {
                    if(m_bounders[i] != null) {
                        Common.UnityUtils.DestroyObject(m_bounders[i].gameObject);
                    }
                }
                m_bounders = null;
            }
        }

        /// <summary>
        /// 阴影摄像机相关参数更新
        /// </summary>
        private void _Update(bool force = false) {
            // force skips the enabled check, for callers that publish while setting the component
            // up.
            if(!enabled && !force) {
                return;
            }
            // A,B Matrix
            Matrix4x4 m1;
            {
                // On Windows the projection goes through GL.GetGPUProjectionMatrix with
                // renderIntoTexture true, which adapts it to Direct3D clip-space and
                // render-texture conventions. Other platforms use the camera's matrix as it is.
                var platform = Application.platform;
                if(platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.WindowsPlayer) {
                    m1 = GL.GetGPUProjectionMatrix(m_shadowMapCamera.projectionMatrix, true);
                } else {
                    m1 = m_shadowMapCamera.projectionMatrix;
                }
            }
    
            Matrix4x4 m2 = m_shadowMapCamera.worldToCameraMatrix;
            // Projection times view maps a world position into the shadow camera's clip space;
            // this is the matrix published as _MyWorld2ShadowProj.
            var m3 = m1 * m2;

            Shader.SetGlobalMatrix(ShaderPropId_World2ShadowProj, m3);
            Shader.SetGlobalTexture(ShaderPropId_ShadowMap, m_depthMap);

            // Uploaded inverted: the default intensity 0.4 is sent as 0.6, and the result is
            // clamped to 0..1 after the inversion.
            float value = m_shadowIntensity;
            value = Mathf.Clamp01(1.0f - value);
            Shader.SetGlobalFloat(ShaderPropId_ShadowIntensity, value);
            // _ShadowDepthBufferParams
            float f = m_shadowMapCamera.farClipPlane;
            float n = m_shadowMapCamera.nearClipPlane;
            float A = 1 - f / n;
            float B = f / n;
            var shadowDepthBufferParams = new Vector4(A, B, A / f, B / f);
            Shader.SetGlobalVector(ShaderPropId_ShadowDepthBufferParams, shadowDepthBufferParams);
        }

        /// <summary>
        /// Blurs the map in place with a two-pass filter repeated m_blurRepeat times. Each repeat
        /// blits source to the temporary and back, so after every full repeat the result sits in
        /// the original texture again and the temporary can be released. A repeat count of 0 leaves
        /// the map unchanged.
        /// </summary>
        private void _Blur(RenderTexture source) {
            if(!m_blur || source == null) {
                return;
            }
            _CheckShader();
            
            int w = source.width;
            int h = source.width;
            // The offset per tap is m_blurSize texels, converted to UV units through m_texelSize.
            m_blurMat.SetFloat(ShaderCache.PropId_TexelSize, m_blurSize * m_texelSize);
            RenderTexture rt1 = source;
            RenderTexture rt2 = RenderTexture.GetTemporary(w, h, 0, source.format);
            if(rt2 == null) {
                return;
            }
            int from = 0, to = 1;
            var buffers = __pingpong_buffer;
            buffers[0] = rt1;
            buffers[1] = rt2;
            try {
                for(int i = 0; i < m_blurRepeat; i++) {
                    // #STEP-1 V-Blur
                    m_blurMat.DisableKeyword("USE_VBLUR");
                    Graphics.Blit(buffers[from], buffers[to], m_blurMat);
                    // from and to swap after every blit, so the first pass of a repeat goes from
                    // slot 0 to slot 1 and the second from slot 1 back to slot 0.
                    from = (from + 1) % 2;
                    to = (to + 1) % 2;
                    // #STEP-2 H-Blur
                    m_blurMat.EnableKeyword("USE_VBLUR");
                    Graphics.Blit(buffers[from], buffers[to], m_blurMat);
                    from = (from + 1) % 2;
                    to = (to + 1) % 2;
                }
            } finally {
                // Released in finally, so a failing blit does not keep the pooled texture.
                RenderTexture.ReleaseTemporary(rt2);
            }
        }

        /// <summary>
        /// Creates the eight corner markers once. Existing children named __bound0 to __bound7
        /// found with Transform.Find are reused rather than duplicated, and each marker is parented
        /// to the camera and passed to ResetTransform.
        /// </summary>
        private void _CheckBounders() {
            if(m_bounders == null) {
                m_bounders = new Transform[8];
                for(int i = 0; i < 8; i++) {
                    var name = string.Format("__bound{0}", i);
                    Transform tsm = m_shadowMapCameraTransform.Find(name);
                    m_bounders[i] = (tsm != null) ? tsm : new GameObject(name).transform;
                    m_bounders[i].parent = m_shadowMapCameraTransform;
                    Common.UnityUtils.ResetTransform(m_bounders[i].gameObject);
                }
            }
        }

        /// <summary>
        /// Rounds to the next multiple of step above the truncated quotient: 5.6 gives 6, an exact
        /// 8.0 gives 9, and -0.5 truncates to 0 and gives 1.
        /// </summary>
        private static float _RoundStep (float value, float step = 1.0f) {
            int s = (int)(value / step);
            return step * (s + 1);
        }

        /// <summary>
        /// Rebuilds m_renderers for this frame by running the per-model callback through
        /// ModelInfoCache.ForEach for the current camera. With no camera the list stays empty. The
        /// counters are reset here and refilled later by _CheckRenderer.
        /// </summary>
        private void _CollectRenderers() {
            m_renderers.Clear();
            m_staticRendererCount = 0;
            m_skinningRendererCount = 0;
            Camera camera = CurCamera;
            if(camera != null) {
                ModelInfoCache.ForEach<Camera>(camera, FuncModelIt);
            }
        }

        /// <summary>
        /// Decides whether a renderer takes part and in which pass, adding to the static or the
        /// skinned count. It rejects renderers with shadow casting off or with a layer outside
        /// layerMask. It then classifies by the shader of the first shared material, falling back
        /// to that material's ShadowCaster tag value.
        /// </summary>
        bool _CheckRenderer(Renderer r, int layerMask) {
            // Do not cast a shadow.
            if(r.shadowCastingMode == ShadowCastingMode.Off || (((1 << r.gameObject.layer) & layerMask) == 0)) {
                return false;
            }
            var m = r.sharedMaterial;
            if(m == null) {
                return false;
            }

            if(ShaderCache.IsShaderInGroup(ShaderGroupKey_ShadowCaster_Static, m.shader)) {
                if(!m.IsKeywordEnabled(ShaderKeyword_Skinnings)) {
                    m_staticRendererCount++;
                } else {
                    m_skinningRendererCount++;
                }
                return true;
            } else if(ShaderCache.IsShaderInGroup(ShaderGroupKey_ShadowCaster_Skinning, m.shader)) {
                m_skinningRendererCount++;
                return true;
            } // shader key not found
            var tag = m.GetTag(Shader_ReplacementTag, false);
            if(tag == Shader_ReplacementTag_Value) {
                m_staticRendererCount++;
                return true;
            } else if(tag == Shader_ReplacementTag_ValueSkinning) {
                m_skinningRendererCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fits the shadow camera around all accepted casters. Each caster's world box is padded
        /// and its eight corners are moved into the camera's current view space, keeping a running
        /// min and max. The camera is then moved and resized to that box while its viewing
        /// direction stays the same.
        /// </summary>
        private void _UpdateProjection() {
            if(m_shadowMapCamera != null) {
                _CheckBounders();
                int layerMask = m_shadowMapCamera.cullingMask;
                List<RendererInfo> renderers = null;

                // In play mode candidates come from the model cache with per-model culling. In the
                // editor every Renderer in the scene is taken, and its cast flag comes only from
                // shadowCastingMode.
                if(Application.isPlaying) {
                    _CollectRenderers();
                    renderers = m_renderers;
                } else {
                    var r = FindObjectsOfType<Renderer>();
                    renderers = new List<RendererInfo>(r.Length);
                    for(int i = 0; i < r.Length; i++) {
                        var renderer = r[i];
                        if(renderer != null) {
                            renderers.Add(new RendererInfo() {
                                    renderer = renderer,
                                    layer = renderer.gameObject.layer,
                                    castShadows = renderer.shadowCastingMode != ShadowCastingMode.Off
                            });
                        }
                    }
                }

                if(renderers.Count > 0) {
                    Matrix4x4 mw2c = m_shadowMapCamera.worldToCameraMatrix;
                    Matrix4x4 mc2w = m_shadowMapCamera.cameraToWorldMatrix;
                    // Cube Boundes Point
                    Vector3 p = Vector3.zero;
                    Vector3 s_min = Vector3.zero, s_max = Vector3.zero;
                    Vector3 s_center = Vector3.zero;
                    Vector2 x_range = Vector2.zero, y_range = Vector2.zero, z_range = Vector2.zero;

                    Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                    Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                    int rendererCount = 0;
                    for(int i = 0; i < renderers.Count; i++) {
                        Renderer r = renderers[i].renderer;
                        // The counters that _LateUpdate reads are incremented inside
                        // _CheckRenderer, once per renderer accepted here.
                        if(!renderers[i].castShadows || !_CheckRenderer(r, layerMask)) {
                            continue;
                        }
                        ++rendererCount;
                        var bound = r.bounds;
                        var e = bound.extents;
                        // Pads by a quarter of the largest extent. Bounds.Expand grows the size,
                        // so extents (1, 2, 0.5) give s = 2, the size grows by 0.5 and every
                        // extent by 0.25.
                        var s = Mathf.Max(e.x, e.y);
                        s = Mathf.Max(s, e.z);
                        bound.Expand(Vector3.one * s * 0.25f); // 边缘调整，避免由于反锯齿等遗漏
                        s_min = bound.min;
                        s_max = bound.max;
                        x_range.Set(s_min.x, s_max.x);
                        y_range.Set(s_min.y, s_max.y);
                        z_range.Set(s_min.z, s_max.z);

                        for(int ix = 0; ix < 2; ix++) {
                            for(int iy = 0; iy < 2; iy++) {
                                for(int iz = 0; iz < 2; iz++) {
                                    // Visits all eight corners; the loop variable names differ
                                    // from the axes they index, but every min/max pairing is
                                    // covered.
                                    p.Set(x_range[iz], y_range[iy], z_range[ix]);
                                    p = mw2c.MultiplyPoint(p); // get point in camera's view space
                                    if(p.x < min.x) {
                                        min.x = p.x;
                                    }
                                    if(p.y < min.y) {
                                        min.y = p.y;
                                    }
                                    if(p.z < min.z) {
                                        min.z = p.z;
                                    }
                                    if(p.x > max.x) {
                                        max.x = p.x;
                                    }
                                    if(p.y > max.y) {
                                        max.y = p.y;
                                    }
                                    if(p.z > max.z) {
                                        max.z = p.z;
                                    }
                                }
                            }
                        }
                    }
                    // Skipped when no renderer passed, which leaves the camera where it was.
                    if(rendererCount > 0) {
                        Bounds bs = new Bounds();
                        bs.min = min;
                        bs.max = max;

                        // Adds one unit to each dimension of the view-space box; its centre does
                        // not move.
                        bs.Expand(Vector3.one); // 边缘调整，避免由于反锯齿等遗漏

                        // The camera goes to the box's x,y centre on its max-z face; Unity view
                        // space looks down -z, so this is the face nearest the camera. Example:
                        // view min (-3,-2,-10) and max (5,4,-2) give viewCenter (1,1,-2), width 9
                        // and height 7 after padding, orthographicSize _RoundStep(5.6) = 6 and
                        // aspect 9/7.
                        Vector3 viewCenter = new Vector3(0.5f * (min.x + max.x),
                                0.5f * (min.y + max.y),
                                max.z);
                        viewCenter = mc2w.MultiplyPoint(viewCenter); // back to world view
                        float width = bs.max.x - bs.min.x;
                        float height = bs.max.y - bs.min.y;
                        Vector3 boundsCenter = bs.center;
                        boundsCenter = mc2w.MultiplyPoint(boundsCenter);
                        m_shadowMapCamera.orthographicSize = _RoundStep(0.8f * height, 1.0f);
                        m_shadowMapCamera.aspect = width / height;
                        m_shadowMapCameraTransform.position = viewCenter;
                        // The target lies straight along the camera's -z from viewCenter, and up
                        // is the camera's own up. LookAt therefore keeps the current direction, so
                        // the fit only changes position and size; the direction is set elsewhere,
                        // for example by ResetToDefaultDirection.
                        m_shadowMapCameraTransform.LookAt(boundsCenter, mc2w.MultiplyVector(Vector3.up));
                        // Markers use the unpadded min and max, with index = z*4 + y*2 + x, an
                        // order that OnDrawGizmos relies on.
                        x_range.Set(min.x, max.x);
                        y_range.Set(min.y, max.y);
                        z_range.Set(min.z, max.z);
                        var ix = 0;
                        for(int i = 0; i < 2; i++) {
                            for(int j = 0; j < 2; j++) {
                                for(int k = 0; k < 2; k++) {
                                    p.Set(x_range[k], y_range[j], z_range[i]);
                                    p = mc2w.MultiplyPoint(p); // back to world view
                                    // set bounders' pos
                                    m_bounders[ix].position = p;
                                    ix++;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        

        #region public api

        /// <summary>
        /// Turns both receiver mode keywords off globally.
        /// </summary>
        public static void DisableGlobalShaders() {
            Shader.DisableKeyword("USE_PROJECTOR_SHADOW");
            Shader.DisableKeyword("USE_SIMPLE_SHADOW");
        }

        /// <summary>
        /// 切换投影模式
        /// </summary>
        public void SetMode(bool projectMode) {
            // Only a real change triggers DoReset, which rebuilds the map and picks the
            // replacement shaders for the new mode.
            if(m_projectorMode != projectMode) {
                m_projectorMode = projectMode;
                DoReset(this.enabled);
            }
        }

        /// <summary>
        /// Shared rebuild path for OnEnable, OnDisable, SetMode and SetShadowResolution; it reads
        /// this.enabled, not the active argument. While running it recreates the map and camera and
        /// registers _LateUpdate again. Otherwise, or after quit, it leaves _LateUpdate
        /// unregistered and turns the receiver keywords off.
        /// </summary>
        public void DoReset(bool active) {
            if(!m_hasQuit) {
                _DestroyBuffers();
                if(this.enabled) {
                    _CreateRenderBuffers();
                }
                // enabled is checked again because _CreateRenderBuffers may have disabled the
                // component when no format was supported.
                if(this.enabled) {
                    _CreateRenderCamera(m_depthMap);
                }
            }
            // The callback is always unregistered first and registered again only when running.
            Common.UnityUtils.UnregisterGlobalLateUpdate(LateUpdateFunc, 0);
            if(!this.enabled || m_hasQuit) {
                DisableGlobalShaders();
                EnableInstancedShadowReceivers(false);
                return;
            }
            Common.UnityUtils.RegisterGlobalLateUpdate(LateUpdateFunc, 0);
            EnableInstancedShadowReceivers(true);
        }

        public void OnDisable() {
            DoReset(false);
        }

        public void OnEnable() {
            DoReset(true);
        }

        /// <summary>
        /// Only records the quit; later resets from OnDisable then skip rebuilding resources.
        /// </summary>
        protected override void OnAppQuit() {
            m_hasQuit = true;
        }

        public int GetShadowResolution() {
            return m_shadowResolution;
        }

        /// <summary>
        /// Mask of the play-mode shadow-casting layers. LocalPlayer is included unless the
        /// singleton exists and has the local layer disabled. It only computes the mask and applies
        /// nothing to the camera.
        /// </summary>
        public static int GetPlayModeLayerMask() {
            int mask = LayerUtils.LayerToMask(LayerUtils.IgnoreRaycast) |
                LayerUtils.LayerToMask(LayerUtils.Role) |
                LayerUtils.LayerToMask(LayerUtils.RemotePlayer) |
                LayerUtils.LayerToMask(LayerUtils.MissionObj) |
                LayerUtils.LayerToMask(LayerUtils.UnselectableObj);
            var instance = sharedInstance;
            if(instance != null && instance.localLayerDisabled) {
                mask &= ~LayerUtils.LayerToMask(LayerUtils.LocalPlayer);
            } else {
                mask |= LayerUtils.LayerToMask(LayerUtils.LocalPlayer);
            }
            return mask;
        }

        /// <summary>
        /// DisableLocalLayer refuses to act while m_layerMask contains this layer.
        /// </summary>
        public static int GetCutsceneModeLayerMask() {
            return LayerUtils.LayerToMask(LayerUtils.CutsceneActor);
        }

        /// <summary>
        /// Replaces the whole mask, including any local-player exclusion made by DisableLocalLayer.
        /// The reference count is kept, so the next DisableLocalLayer call applies it again.
        /// </summary>
        public void SetLayerMask(LayerMask layerMask) {
            m_layerMask = layerMask;
            if(m_shadowMapCamera != null) {
                m_shadowMapCamera.cullingMask = layerMask;
            }
        }

        // RT分辨率需要是2^N
        public void SetShadowResolution(int size) {
            // Sizes that are not powers of two go through MathLib.Right_PowerOf2, and the result
            // is then clamped to 64..SystemInfo.maxTextureSize. 32 becomes 64, while 1024 stays
            // and sets the texel size to 1/1024. DoReset then reallocates the map if enabled.
            if(!MathLib.IsPowerOfTwo(size)) {
                size = (int)(MathLib.Right_PowerOf2((uint)size));
            }
            m_shadowResolution = Mathf.Clamp(size, 64, SystemInfo.maxTextureSize);
            m_texelSize = 1f / m_shadowResolution;
            this.DoReset(enabled);
        }

        public void ResetCullingDistance() {
            m_maxShadowCasterDistanceSq = Default_MaxShadowCasterDistanceSq;
        }

        public void ResetToDefaultDirection() {
            // Replaces any previous rotation: 45 degrees about the x axis turns the forward vector
            // from +z to about (0, -0.707, 0.707), so the camera looks down at 45 degrees.
            this.transform.rotation = Quaternion.AngleAxis(DefaultProjAngleDeg, Vector3.right);
        }

        /// <summary>
        /// Global counterpart of the per-material overload: the mode keyword is on only while
        /// enabled with the global receiver on.
        /// </summary>
        public void ResetShaderKeyword() {
            if(enabled && m_globalReceiverEnabled) {
                if(m_projectorMode) {
                    Shader.DisableKeyword("USE_SIMPLE_SHADOW");
                    Shader.EnableKeyword("USE_PROJECTOR_SHADOW");
                } else {
                    Shader.DisableKeyword("USE_PROJECTOR_SHADOW");
                    Shader.EnableKeyword("USE_SIMPLE_SHADOW");
                }
            } else {
                DisableGlobalShaders();
            }
        }
        /// <summary>
        /// Sets keywords on one material whatever m_globalReceiverEnabled is: the mode keyword
        /// while enabled, otherwise both keywords off.
        /// </summary>
        public void ResetShaderKeyword(Material mat) {
            if(mat != null) {
                if(enabled) {
                    if(m_projectorMode) {
                        mat.DisableKeyword("USE_SIMPLE_SHADOW");
                        mat.EnableKeyword("USE_PROJECTOR_SHADOW");
                    } else {
                        mat.DisableKeyword("USE_PROJECTOR_SHADOW");
                        mat.EnableKeyword("USE_SIMPLE_SHADOW");
                    }
                } else {
                    mat.DisableKeyword("USE_PROJECTOR_SHADOW");
                    mat.DisableKeyword("USE_SIMPLE_SHADOW");
                }
            }
        }

        // 开启对Instanced接收Shadow
        public void EnableInstancedShadowReceivers(bool yes) {
            // With yes false while enabled and with the global receiver on, only the global
            // keywords are set. In every other case the global keywords go off and the receiver
            // materials of each ShadowReceiver-tagged renderer get per-material keywords. When yes
            // is true, materials not yet instanced are first replaced by copies.
            if(m_globalReceiverEnabled && enabled && !yes) {
                if(m_projectorMode) {
                    Shader.DisableKeyword("USE_SIMPLE_SHADOW");
                    Shader.EnableKeyword("USE_PROJECTOR_SHADOW");
                } else {
                    Shader.DisableKeyword("USE_PROJECTOR_SHADOW");
                    Shader.EnableKeyword("USE_SIMPLE_SHADOW");
                }
                return;
            } // yes == true or m_globalReceiverEnabled == false or enabled == false
            DisableGlobalShaders();

            // FindGameObjectsWithTag returns only active objects, so receivers activated later are
            // not handled until the next call.
            var go = GameObject.FindGameObjectsWithTag("ShadowReceiver");
            // Maps an original material to its replacement for this call only, so a material
            // shared by several receivers is copied once per call rather than once per renderer.
            var cacheMats = new Dictionary<Material, Material>();
            for(int i = 0; i < go.Length; i++) {
                Renderer r = go[i].GetComponent<Renderer>();
                if(r != null) {
                    var mats = r.sharedMaterials;
                    if(mats != null) {
                        int changedMats = 0;
                        for(int imat = 0; imat < mats.Length; imat++) {
                            var mat = mats[imat];
                            if(mat == null) {
                                continue;
                            }
                            Material newMat = null; // default instance mat
                            if(cacheMats.TryGetValue(mat, out newMat) && newMat != null) {
                                mats[imat] = newMat;
                                changedMats++;
                                continue;
                            }
                            if(mat != null && mat.shader != null) {
                                var shaderName = mat.shader.name;
                                for(int n = 0; n < ShaderTags_ShadowReceiver.Length; n++) {
                                    if(shaderName.Contains(ShaderTags_ShadowReceiver[n])) {
                                        // Names containing (Clone) are treated as already
                                        // instanced and only have their keywords refreshed.
                                        if(mat.name.Contains("(Clone)")) {
                                            newMat = mat;
                                        } else {
                                            // With yes false, an original material is left as it
                                            // is and cached as itself.
                                            if(!yes) {
                                                cacheMats[mat] = mat;
                                                break;
                                            }
                                            newMat = ObjectEx.Instantiate(mats[imat]) as Material;
                                        }
                                        mats[imat] = newMat;
                                        this.ResetShaderKeyword(newMat);
                                        changedMats++;
                                        cacheMats[mat] = newMat;
                                        break;
                                    }
                                }
                            }
                        }
                        // r.materials is written only when some slot was replaced, so renderers
                        // without receiver materials are left alone.
                        if(changedMats > 0) {
                            r.materials = mats;
                        }
                    }
                }
            }
        }
        #endregion // public methods

        #region callback
        private void _DrawLine(int from, int to) {
            Gizmos.DrawLine(m_bounders[from].transform.position,
                    m_bounders[to].transform.position);
        }
        /// <summary>
        /// Draws the 12 edges of the marker box. With index = z*4 + y*2 + x, edges 0-1-3-2 form the
        /// lower view-z face, 4-5-7-6 the upper one, and 0-4, 1-5, 3-7, 2-6 join the two.
        /// </summary>
        public void OnDrawGizmos() {
            if(m_bounders != null) {
                Gizmos.color = Color.red;
                _DrawLine(0, 1);
                _DrawLine(1, 3);
                _DrawLine(3, 2);
                _DrawLine(2, 0);

                _DrawLine(4, 5);
                _DrawLine(5, 7);
                _DrawLine(7, 6);
                _DrawLine(6, 4);

                _DrawLine(0, 4);
                _DrawLine(1, 5);
                _DrawLine(3, 7);
                _DrawLine(2, 6);
            }
        }

        /// <summary>
        /// Logs the name and current value of each instance field found by reflection, public and
        /// non-public.
        /// </summary>
        private void _Dump() {
            StringBuilder sb = Common.StringUtils.newStringBuilder;
            System.Reflection.FieldInfo[] fieldInfos = this.GetType().GetFields(System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance);
            for(int i = 0; i < fieldInfos.Length; i++) {
                sb.AppendFormat("{0} {1} = {2}\n",
                        fieldInfos[i].DeclaringType.Name,
                        fieldInfos[i].Name,
                        fieldInfos[i].GetValue(this));
            }
            LogFile.Instance.Log(sb.ToString());
        }

        /// <summary>
        /// Binds the shadow map as the active target and clears color and depth to the camera's
        /// background color. The previous active target is restored even if the clear throws.
        /// </summary>
        private void _ClearShadowMap() {
            if(m_shadowMapCamera != null) {
                var h = RenderTexture.active;
                try {
                    RenderTexture.active = m_depthMap;
                    GL.Clear(true, true, m_shadowMapCamera.backgroundColor);
                } finally {
                    RenderTexture.active = h;
                }
            }
        }

        /// <summary>
        /// Per-frame body registered by DoReset. The camera must be refitted before _Update reads
        /// its matrices, and layers are swapped only around the render calls. With no casters the
        /// map is cleared once, then left alone until casters return.
        /// </summary>
        private void _LateUpdate() {
            _UpdateProjection();
            if(m_staticRendererCount + m_skinningRendererCount > 0) {
                _Update();
                if(m_shadowMapCamera != null && m_renderDepthShader != null) {
                    m_targetDirty = 1;
                    m_shadowMapCamera.clearFlags = CameraClearFlags.SolidColor;
                    try {
                        // Renderers vetoed by distance, frustum or cast settings are moved to
                        // layer 0, so the culling mask drops them whenever layer 0 is not in it.
                        // The finally block restores each original layer.
                        for(int i = 0; i < m_renderers.Count; i++) {
                            var renderInfo = m_renderers[i];
                            if(!renderInfo.castShadows) {
                                renderInfo.renderer.gameObject.layer = 0;
                            }
                        }
                        if(m_staticRendererCount > 0) {
                            // Replacement rendering draws only objects whose shader has the
                            // ShadowCaster tag, using the subshader whose tag value matches. The
                            // static pass clears the map first.
                            m_shadowMapCamera.RenderWithShader(m_renderDepthShader, Shader_ReplacementTag);
                        }
                        if(m_skinningRendererCount > 0 && m_skinningRenderDepthShader != null) {
                            // 非蒙皮模型为不透明，缓存不清除，直接叠加蒙皮模型渲染。
                            if(m_staticRendererCount > 0) {
                                m_shadowMapCamera.clearFlags = CameraClearFlags.Nothing;
                            }
                            m_shadowMapCamera.RenderWithShader(m_skinningRenderDepthShader, Shader_ReplacementTag);
                        }
                    } finally {
                        // restore layer
                        for(int i = 0; i < m_renderers.Count; i++) {
                            var renderInfo = m_renderers[i];
                            if(!renderInfo.castShadows) {
                                renderInfo.renderer.gameObject.layer = renderInfo.layer;
                            }
                        }
                    }
                }
                // Blurs while the map holds drawn casters in projector mode. _CheckShader may turn
                // m_blur off or leave no material, so the material is checked again.
                if(m_targetDirty == 1 && m_projectorMode && m_blur) {
                    _CheckShader();
                    if(m_blurMat != null) {
                        _Blur(m_depthMap); // need double buffering
                    }
                }
            } else {
                // Clears only on the change from drawn to empty, not on every frame without
                // casters.
                if(m_targetDirty == 1) {
                    m_targetDirty = 0;
                    _ClearShadowMap();
                }
            }
        }

        /// <summary>
        /// _CheckRenderer fills these counts inside _UpdateProjection, and _LateUpdate reads them
        /// right after to choose the passes. They are reset at the start of each play-mode
        /// collection.
        /// </summary>
        private int m_staticRendererCount = 0;
        private int m_skinningRendererCount = 0;
        
        // 遍历模型时收集阴影渲染器的回调
        private Action<Camera, ModelInfoCache> FuncModelIt = null;           
        private Action LateUpdateFunc = null;
        /// <summary>
        /// Per-model callback that records every enabled main renderer of an active model, but lets
        /// it cast only if the model casts, its own shadow casting is on and it survives culling.
        /// Culling drops renderers farther than m_maxShadowCasterDistanceSq from the camera. When
        /// the frustum test applies, it also drops models whose first main renderer lies beyond the
        /// fixed 900 limit or whose bounding sphere is outside the frustum.
        /// </summary>
        private void _CollectRenderers(Camera camera, ModelInfoCache model) {
            if(model != null) {
                GameObject go = model.gameObject;
                bool doCull = false;
                var camPos = camera.transform.position;
                // The frustum planes are fetched once per model, and doCull decides whether the
                // frustum test runs at all.
                var planes = MathLib.GetCameraFustrumPlanes(out doCull, camera);
                if(go != null && go.activeInHierarchy) {
                    Common.Graphics.RendererInfo[] rs = model.m_mainRenderers;
                    float maxShadowCasterDistanceSq = m_maxShadowCasterDistanceSq;
                    if(rs != null) {
                        if(rs.Length > 0) {
                            for(int i = 0; i < rs.Length; i++) {
                                var renderer = rs[i].renderer;
                                if(renderer != null && renderer.enabled) {
                                    bool cullThisRenderer = false;
                                    if(model.castShadows) {
                                        var tsm = renderer.transform;
                                        var center = tsm.position;
                                        // Distances are compared squared: with the default 900, a
                                        // renderer 31 units away (961) is culled and one 29 units
                                        // away (841) is kept.
                                        if(maxShadowCasterDistanceSq > 0 && MathLib.GetDistanceSq(ref camPos, ref center) > maxShadowCasterDistanceSq) {
                                            cullThisRenderer = true;
                                        }
                                        // ADDITIONAL TEST -> detail culling!
                                        if(!cullThisRenderer && doCull) {
                                            var ex = 1.0f;
                                            if(model.m_mainRenderers != null && model.m_mainRenderers.Length > 0) {
                                                var r = model.m_mainRenderers[0].renderer;
                                                if(r != null) {
                                                    var bound = r.bounds;
                                                    center = bound.center;
                                                    if(MathLib.GetDistanceSq(ref camPos, ref center) > Default_MaxShadowCasterDistanceSq) {
                                                        cullThisRenderer = true;
                                                    } else {
                                                        var extents = bound.extents;
                                                        // The sphere radius is the largest extent of the
                                                        // first main renderer's bounds, e.g. extents (0.5,
                                                        // 1.8, 0.5) give 1.8, and the sphere is centred on
                                                        // those bounds.
                                                        ex = Mathf.Max(extents.x, Mathf.Max(extents.y, extents.z));
                                                    }
                                                }
                                            } else {
                                                ex = ex * tsm.lossyScale.x;
                                            }
                                            if(!cullThisRenderer && !MathLib.TestSphereWithPlanes(planes, center, ex)) {
                                                cullThisRenderer = true;
                                            }
                                        }
                                    }
                                    // Renderers that fail culling are still added with castShadows
                                    // false, so _LateUpdate can move them off their layers for the
                                    // frame.
                                    m_renderers.Add(new RendererInfo() { 
                                            renderer = renderer, 
                                            layer = renderer.gameObject.layer, 
                                            castShadows = model.castShadows && (renderer.shadowCastingMode != ShadowCastingMode.Off) && !cullThisRenderer 
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }
        
        #endregion
        
        #region parameters
        /// <summary>
        /// 阴影衰减强度
        /// </summary>
        [Range(0f, 1f)]
        public float m_shadowIntensity = 0.4f;

        /// <summary>
        /// 是否使用投影模式
        /// </summary>
        public bool m_projectorMode = true;

        /// <summary>
        /// Blur runs only in projector mode; _CheckShader switches this off when the blur shader is
        /// unavailable.
        /// </summary>
        public bool m_blur = true;

        /// <summary>
        /// Blur offset in texels, multiplied by m_texelSize before it reaches the material.
        /// </summary>
        [Range(0.1f, 3.0f)]
        public float m_blurSize = 0.5f;

        /// <summary>
        /// Number of two-pass repeats. 0 leaves the map unblurred, though a temporary texture is
        /// still obtained and released.
        /// </summary>
        [Range(0, 10)]
        public int m_blurRepeat = 1;

        
        public bool m_debug = false;
        #endregion
    }
}
