// Stand-in for UnityEngine.Camera: keeps every setting; view and projection matrices are computed
// from the transform and the fields (perspective or orthographic), and the screen/viewport/world
// conversions use real math over the Screen size (or the target texture's). Rendering
// draws nothing: Render/RenderWithShader only run the camera callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Camera works out its matrices and conversions on demand from its fields, its transform and
    /// the size of the target texture or the Screen. Once worldToCameraMatrix or projectionMatrix
    /// has been assigned, that stored value is returned instead. A viewport point goes from view
    /// space through the projection and a divide by w, and then pixelRect maps it to pixels; its z
    /// is the depth in front of the camera. Render only sets current, raises onPreCull, onPreRender
    /// and onPostRender in that order, and restores the previous current even if a callback throws.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull;
        public static CameraCallback onPreRender;
        public static CameraCallback onPostRender;

        float m_fov = 60f, m_near = 0.3f, m_far = 1000f, m_orthoSize = 5f;
        float m_aspect = -1f;           // < 0: from the pixel rect
        bool m_orthographic;
        Rect m_rect = new Rect(0f, 0f, 1f, 1f);
        Matrix4x4? m_worldToCamera, m_projection;

        public float fieldOfView { get { return m_fov; } set { m_fov = value; } }
        public float nearClipPlane { get { return m_near; } set { m_near = value; } }
        public float farClipPlane { get { return m_far; } set { m_far = value; } }
        public float orthographicSize { get { return m_orthoSize; } set { m_orthoSize = value; } }
        public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public bool layerCullSpherical { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];
        public Shader replacementShader { get; private set; }
        public string replacementTag { get; private set; }

        // ---- viewport ----
        public Rect rect
        {
            get { return m_rect; }
            set { m_rect = value; }
        }

        Vector2 TargetSize
        {
            get
            {
                if (targetTexture != null) return new Vector2(targetTexture.width, targetTexture.height);
                return new Vector2(Screen.width, Screen.height);
            }
        }

        public Rect pixelRect
        {
            get
            {
                Vector2 s = TargetSize;
                float x0 = Mathf.Clamp01(m_rect.xMin), y0 = Mathf.Clamp01(m_rect.yMin);
                float x1 = Mathf.Clamp01(m_rect.xMax), y1 = Mathf.Clamp01(m_rect.yMax);
                return new Rect(x0 * s.x, y0 * s.y, (x1 - x0) * s.x, (y1 - y0) * s.y);
            }
            set
            {
                Vector2 s = TargetSize;
                m_rect = new Rect(value.x / s.x, value.y / s.y, value.width / s.x, value.height / s.y);
            }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        public float aspect
        {
            get
            {
                if (m_aspect > 0f) return m_aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_aspect = value; }
        }

        // ---- matrices ----
        // the engine's view space looks down -Z: the transform's inverse (without scale) with Z flipped
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (m_worldToCamera.HasValue) return m_worldToCamera.Value;
                Transform t = transform;
                Matrix4x4 world = t == null ? Matrix4x4.identity : Matrix4x4.TRS(t.position, t.rotation, Vector3.one);
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * world.inverse;
            }
            set { m_worldToCamera = value; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_projection.HasValue) return m_projection.Value;
                return m_orthographic ? OrthoMatrix(m_orthoSize, aspect, m_near, m_far) : PerspectiveMatrix(m_fov, aspect, m_near, m_far);
            }
            set { m_projection = value; }
        }

        internal static Matrix4x4 PerspectiveMatrix(float fovY, float aspect, float near, float far)
        {
            float f = 1f / (float)Math.Tan(fovY * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = f / aspect;
            m.m11 = f;
            m.m22 = -(far + near) / (far - near);
            m.m23 = -2f * far * near / (far - near);
            m.m32 = -1f;
            return m;
        }

        internal static Matrix4x4 OrthoMatrix(float size, float aspect, float near, float far)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = 1f / (size * aspect);
            m.m11 = 1f / size;
            m.m22 = -2f / (far - near);
            m.m23 = -(far + near) / (far - near);
            m.m33 = 1f;
            return m;
        }

        // ---- conversions ----
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0f ? 1e-7f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        // ---- cameras in the scene ----
        static IEnumerable<Camera> Enabled()
        {
            return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth);
        }

        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); } }
        public static Camera current { get; private set; }
        public static Camera[] allCameras { get { return Enabled().ToArray(); } }
        public static int allCamerasCount { get { return Enabled().Count(); } }

        public void CopyFrom(Camera other)
        {
            if (other == null) throw new ArgumentNullException("other");
            m_fov = other.m_fov; m_near = other.m_near; m_far = other.m_far; m_orthoSize = other.m_orthoSize;
            m_aspect = other.m_aspect; m_orthographic = other.m_orthographic; m_rect = other.m_rect;
            m_worldToCamera = other.m_worldToCamera; m_projection = other.m_projection;
            depth = other.depth; cullingMask = other.cullingMask; eventMask = other.eventMask; clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor; targetTexture = other.targetTexture; depthTextureMode = other.depthTextureMode;
            renderingPath = other.renderingPath; allowHDR = other.allowHDR; allowMSAA = other.allowMSAA;
            useOcclusionCulling = other.useOcclusionCulling; layerCullSpherical = other.layerCullSpherical;
            layerCullDistances = (float[])other.layerCullDistances.Clone();
            Transform t = transform, ot = other.transform;
            if (t != null && ot != null) { t.position = ot.position; t.rotation = ot.rotation; }
        }

        // ---- rendering (nothing is drawn) ----
        public void Render()
        {
            Camera prev = current;
            current = this;
            try
            {
                onPreCull?.Invoke(this);
                onPreRender?.Invoke(this);
                onPostRender?.Invoke(this);
            }
            finally { current = prev; }
        }
        public void RenderWithShader(Shader shader, string replacementTag)
        {
            Shader keepShader = replacementShader; string keepTag = this.replacementTag;
            SetReplacementShader(shader, replacementTag);
            try { Render(); }
            finally { replacementShader = keepShader; this.replacementTag = keepTag; }
        }
        public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; this.replacementTag = replacementTag; }
    }
}
