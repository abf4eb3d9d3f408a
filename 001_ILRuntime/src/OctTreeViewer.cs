/*
 * Keeps only the renderers under a root transform switched on that are inside the main camera's
 * frustum and look big enough on screen. OnEnable builds a RendererTree from the root and disables
 * every renderer in it. Each Update first disables the renderers enabled in the previous frame,
 * then walks the tree from the root. A subtree is visited only if its node's bounds pass the plane
 * test, and a renderer is re-enabled only if its projected size passes the size test. Renderers
 * switched on this way are recorded in m_lastFrameVisibleRenderers, which the next Update and the
 * gizmo drawing both read.
 */
using UnityEngine;
using System.Collections.Generic;

public class OctTreeViewer : MonoBehaviour {
    public Transform m_root;
    [Range (0, 100)]
    public float m_minProjectSize = 20f;
    [Range(1, 50)]
    public float m_avgViewDistance = 30f;
    [SerializeField]
    private RendererTree.BuildArgs m_buildArgs = RendererTree.BuildArgs.Default;

    /// <summary>
    /// Square of m_minProjectSize, recomputed every Update before culling, so inspector changes
    /// apply on the next frame.
    /// </summary>
    private float m_minProjectSizeSq = 1;
    private RendererTree.Node m_treeRoot;

    private void OnEnable () {
        m_treeRoot = null;
        if (m_root == null) {
            // Without an assigned root, the tree is built from this object's own transform.
            m_root = this.transform;
        }

        m_treeRoot = RendererTree.Build(m_root, m_buildArgs);
        // Every renderer starts disabled, so only those Culling turns on are drawn.
        HideAll(m_treeRoot);
    }

    /// <summary>
    /// Depth-first walk that disables the renderers of this node and of all its descendants.
    /// </summary>
    private void HideAll (RendererTree.Node node) {
        var renderers = node.renderers;
        if (renderers != null) {
            var cnt = renderers.Count;
            for (int i = 0; i < cnt; ++i) {
                renderers[i].renderer.enabled = false;
            }
        }
        var children = node.children;
        if (children != null) {
            var cnt = children.Count;
            for (int i = 0; i < cnt; ++i) {
                HideAll(children[i]);
            }
        }
    }

    /// <summary>
    /// If a node's bounds fail the plane test, none of its renderers or children are visited.
    /// </summary>
    private void Culling (ref CameraInfo cameraInfo, RendererTree.Node node) {
        // Test
        var planes = cameraInfo.planes;
        var camera = cameraInfo.camera;
        var cameraRight = cameraInfo.cameraRight;

        var nodeCenter = node.aabb.center;
        if (TestWithBounds(planes, ref node.aabb_vertices, ref nodeCenter, node.aabb_radius)) {

            // Enable currect renderers
            var renderers = node.renderers;
            if (renderers != null) {
                for (int i = 0; i < renderers.Count; ++i) {
                    var rd = renderers[i];
                    var rdCenter = rd.bounds.center;
                    if (TestWithBounds(planes, ref rd.bounds_vertices, ref rdCenter, rd.bounds_radius)) {

                        var rdExtents = rd.bounds.extents;
                        var rdMaxSize = Mathf.Max(rdExtents.x, rdExtents.y);
                        rdMaxSize = Mathf.Max(rdMaxSize, rdExtents.z);

                        // Point offset from the renderer's centre along the camera's right axis by
                        // its largest half-extent, used to measure its projected half-width.
                        var rdMaxSizeVector = rd.bounds.center + cameraRight * rdMaxSize;

                        var pointInScreen = camera.WorldToScreenPoint(rdCenter);
                        var pointInScreenWithMaxSize = camera.WorldToScreenPoint(rdMaxSizeVector);
                        // Only x and y become pixel offsets; z keeps the edge point's depth, which
                        // TestVisible uses as distance.
                        pointInScreenWithMaxSize.x -= pointInScreen.x;
                        pointInScreenWithMaxSize.y -= pointInScreen.y;

                        if (TestVisible(ref pointInScreenWithMaxSize)) {
                            rd.renderer.enabled = true;
                            m_lastFrameVisibleRenderers.Add(rd.renderer);
                        }
                    }
                }
            }
            var children = node.children;
            if (children != null) {
                for (int i = 0; i < children.Count; ++i) {
                    Culling(ref cameraInfo, children[i]);
                }
            }
        }
    }

    private static Vector3[] _aabbVertices = new Vector3[8];
    private static void GetVertices (ref Bounds bounds, ref Vector3[] vertices) {
        var min = bounds.min;
        var max = bounds.max;
        vertices[0] = min;
        vertices[1] = new Vector3(max.x, min.y, min.z);
        vertices[2] = new Vector3(min.x, max.y, min.z);
        vertices[3] = new Vector3(max.x, max.y, min.z);

        vertices[4] = new Vector3(min.x, min.y, max.z);
        vertices[5] = new Vector3(max.x, min.y, max.z);
        vertices[6] = new Vector3(min.x, max.y, max.z);

        vertices[7] = max;
    }

    /// <summary>
    /// A plane rejects the box if the sphere centre lies more than radius on its negative side, or
    /// if all eight corners lie on its negative side. Passing every plane returns true, and an
    /// empty plane array accepts everything.
    /// </summary>
    private static bool TestWithBounds (MathLib.GPlane[] planes, ref Vector3[] vertices, ref Vector3 center, float radius) {
        var cnt = planes.Length;
        for (int i = 0; i < cnt; ++i) {

            // Test by sphere
            if (planes[i].d + planes[i].a * center.x + planes[i].b * center.y + planes[i].c * center.z < -radius) {
                return false;
            }

            // Test by bounds
            int outCnt = 8;
            for (int j = 0; j < 8; ++j) {
                if (planes[i].d + planes[i].a * vertices[j].x + planes[i].b * vertices[j].y + planes[i].c * vertices[j].z < 0f) {
                    --outCnt;
                }
            }
            if (outCnt == 0) {
                return false;
            }
        }

        return true;
    }

    private bool TestVisible (ref Vector3 p_size) {
        // The ratio of depth to m_avgViewDistance is clamped to 1..100, so nearer objects are
        // never enlarged. With m_avgViewDistance 30 and depth 60, the scale is 0.5.
        var distanceScale = 1f / Mathf.Clamp(p_size.z / m_avgViewDistance, 1.0f, 100.0f);
        p_size.x *= distanceScale;
        p_size.y *= distanceScale;
        // The ref argument is scaled in place. Continuing the example, an offset of (40, 0)
        // becomes (20, 0); 400 is not greater than the 400 threshold for m_minProjectSize 20, so
        // the renderer stays hidden.
        if (p_size.x * p_size.x + p_size.y * p_size.y > m_minProjectSizeSq) {
            return true;
        }
        return false;
    }

    private struct CameraInfo {
        public Camera camera;
        public MathLib.GPlane[] planes;
        public Transform cameraNode;
        public Vector3 cameraRight;
    }

    private List<Renderer> m_lastFrameVisibleRenderers = new List<Renderer>();

    private Dictionary<Renderer, float> m_lastTouchRenderers = new Dictionary<Renderer, float>();

    private void Update () {
        if (m_treeRoot != null) {
            // Hide last frame active renderers
            var cnt = m_lastFrameVisibleRenderers.Count;
            if (cnt > 0) {
                for (int i = 0; i < cnt; ++i) {
                    var rd = m_lastFrameVisibleRenderers[i];
                    // The null check skips renderers whose objects have been destroyed since the
                    // previous frame.
                    if (rd != null) {
                        rd.enabled = false;
                    }
                }
                m_lastFrameVisibleRenderers.Clear();
            }

            bool visibleByCamera = false;
            // If the out flag is false, culling is skipped and everything stays disabled for this
            // frame.
            var planes = MathLib.GetCameraFustrumPlanes(out visibleByCamera);
            if (visibleByCamera) {
                CameraInfo cameraInfo;
                cameraInfo.planes = planes;
                cameraInfo.camera = Camera.main;
                cameraInfo.cameraNode = cameraInfo.camera.transform;
                cameraInfo.cameraRight = cameraInfo.cameraNode.right;

                m_minProjectSizeSq = m_minProjectSize * m_minProjectSize;
                Culling(ref cameraInfo, m_treeRoot);
            }
        }
    }

    public static bool Enabled = false;

    private void OnDrawGizmos () {
        // Debug draw
        if (m_lastFrameVisibleRenderers.Count > 0) {
            Gizmos.color = Color.yellow;
            for (int i = 0; i < m_lastFrameVisibleRenderers.Count; ++i) {
                var rd = m_lastFrameVisibleRenderers[i];
                Gizmos.DrawWireCube(rd.bounds.center, rd.bounds.size);
            }
        }
    }
}
