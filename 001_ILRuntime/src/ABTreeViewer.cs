/*
 * Shows and hides a scene's renderers and dynamic objects by walking a binary tree of axis-aligned
 * boxes against the main camera's frustum and a view distance. Initialize reads the node array and
 * two distance settings from a data binder. InitExtraInfo then builds one NodeExtra per node at
 * the same index, and InitDynamicObjectsNode sorts CullingBounds objects into the deepest node
 * whose box fully holds them. Each LateUpdate in which the camera moved, turned or changed fills
 * m_cullerInfo and runs _Culling from node 0, which recurses through front and back children and
 * hides or enables renderers per node. A static stack of culling parameters feeds the distances of
 * Current, and OnDisable puts renderers and objects back to the states recorded at setup.
 */
using CalraBex.Graphics;

using System;
using System.Collections.Generic;

using UnityEngine;

using Common;

using BinaryTableEx = Common.DataTableEx;

/// <summary>
/// ABTree Viewer.
/// </summary>
[ExecuteInEditMode]
public class ABTreeViewer : MonoBehaviour
{
    /// <summary>
    /// The struct cull result.
    /// </summary>
    public struct CullerInfo
    {
        /// <summary>
        /// The camera.
        /// </summary>
        public Camera camera;
        /// <summary>
        /// The planes.
        /// </summary>
        public MathLib.GPlane[] planes;
        /// <summary>
        /// The position.
        /// </summary>
        public Vector3 position;
        /// <summary>
        /// The look.
        /// </summary>
        public Vector3 look;
        /// <summary>
        /// The culling distance sq.
        /// </summary>
        public float cullingDistanceSq;
        /// <summary>
        /// The lazy culling distance sq.
        /// </summary>
        public float lazyCullingDistanceSq;

        /// <summary>
        /// The num triangle.
        /// </summary>
        public int numTriangle;
        /// <summary>
        /// The num draw call.
        /// </summary>
        public int numDrawCall;
        /// <summary>
        /// The num culling test.
        /// </summary>
        public int numCullingTest;
        /// <summary>
        /// The num visible node.
        /// </summary>
        public int numVisibleNode;

        /// <summary>
        /// Reset this instance.
        /// </summary>
        public void Reset()
        {
            // Only the four counters are zeroed; camera, planes and distances stay, since
            // LateUpdate writes them just before calling Reset and _Culling then adds to these
            // counters.
            numTriangle = 0;
            numDrawCall = 0;
            numCullingTest = 0;
            numVisibleNode = 0;
        }
    }

    /// <summary>
    /// The renderer info.
    /// </summary>
    public struct RendererInfo
    {
        /// <summary>
        /// The renderer.
        /// </summary>
        internal Renderer renderer;
        /// <summary>
        /// The triangle count.
        /// </summary>
        internal int triangleCount;
        /// <summary>
        /// The world bounds radius.
        /// </summary>
        internal float radius;
        /// <summary>
        /// The enabled.
        /// </summary>
        internal bool enabled;
        /// <summary>
        /// The layer.
        /// </summary>
        internal int layer;

        /// <summary>
        /// Initializes a new instance of the <see cref="RendererInfo"/> struct.
        /// </summary>
        /// <param name="r">Renderer.</param>
        internal RendererInfo(Renderer r)
        {
            // Records the renderer's enabled flag and layer at creation so OnDisable can put them
            // back; radius is the half-diagonal length of the world bounds. A null renderer yields
            // zeros and a disabled entry.
            if (r != null)
            {
                renderer = r;
                enabled = r.enabled;
                layer = r.gameObject.layer;
                radius = r.bounds.extents.magnitude;

                // The triangle count comes from digits in the mesh name, not from the mesh data;
                // see ParseMeshTriangleCount.
                triangleCount = ParseMeshTriangleCount(r);
            }
            else
            {
                renderer = null;
                enabled = false;
                layer = 0;
                radius = 0f;

                triangleCount = 0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="ABTreeViewer+RendererInfo"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        internal bool active
        {
            // Reads and writes the live renderer directly and needs a non-null renderer, unlike
            // the enabled field, which holds the snapshot taken at construction (or the true
            // written by Restore).
            get { return renderer.enabled; }
            set { renderer.enabled = value; }
        }
    }

    /// <summary>
    /// Entry for a movable object placed in a tree node. bounds is the CullingBounds it came from,
    /// radius is the half-diagonal of its bounds, and init_activeSelf is its active state when it
    /// was sorted into the tree, which OnDisable restores.
    /// </summary>
    public struct DynamicObject
    {
        /// <summary>
        /// The Bounds.
        /// </summary>
        public CullingBounds bounds;

        /// <summary>
        /// The gameobject.
        /// </summary>
        public GameObject gameObject;
        public Transform transform;
        /// <summary>
        /// The initial activitiy state
        /// </summary>
        public bool init_activeSelf;

        public float radius;

        public void SetActive(bool active)
        {
            // The null check plus the comparison mean SetActive is called only when the state
            // actually changes.
            if (gameObject != null && gameObject.activeSelf != active)
                gameObject.SetActive(active);
        }

        /// <summary>
        /// Same as SetActive but without the null test on gameObject; _IsObjectVisible calls it
        /// only after checking transform against null.
        /// </summary>
        internal void SetActiveUnsafe(bool active)
        {
            if (gameObject.activeSelf != active)
                gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// The node info.
    /// </summary>
    public class NodeExtra
    {
        /// <summary>
        ///  动态物体
        /// </summary>
        public List<DynamicObject> dynamicObjects = null;

        /// <summary>
        /// The renderers.
        /// </summary>
        public RendererInfo[] renderers = null;
        /// <summary>
        /// The aabb vertices.
        /// </summary>
        public Vector3[] aabbVertices = new Vector3[8];
        /// <summary>
        /// The bounds.
        /// </summary>
        public Bounds bounds = new Bounds();

        /// <summary>
        /// The radius.
        /// </summary>
        public float radius = 0f;

        /// <summary>
        /// The cull flag.
        /// </summary>
        public CullFlag cullFlag = CullFlag.None;
    }

    /// <summary>
    /// The cull flag.
    /// </summary>
    public enum CullFlag : int
    {
        /// <summary>
        /// The none.
        /// </summary>
        None = 0,
        /// <summary>
        /// The completely visible.
        /// </summary>
        AllVisible,
        /// <summary>
        /// The partially visible.
        /// </summary>
        PartialVisible,
        /// <summary>
        /// The invisible.
        /// </summary>
        AllHidden,
    }

    /// <summary>
    /// ABTNodes
    /// </summary>
    [NonSerialized, HideInInspector]
    public ABTNode[] m_nodes;

    /// <summary>
    /// The node culling info.
    /// </summary>
    private List<NodeExtra> m_extraInfo;

    /// <summary>
    /// The camera info.
    /// </summary>
    private CullerInfo m_cullerInfo;
    /// <summary>
    /// The last camera info.
    /// </summary>
    private CullerInfo m_lastCullerInfo;

    /// <summary>
    /// Suffix, compared case-insensitively by InitDynamicObjectsNode, that marks the child of the
    /// top-level transform holding the dynamic objects; a child named "Props_Dynamic" would match.
    /// </summary>
    public const string DynamicRootNodeNameTag = "_dynamic";

    /// <summary>
    /// The current.
    /// </summary>
    public static ABTreeViewer Current = null;

    /// <summary>
    /// The static backup binder.
    /// </summary>
    private static BinaryTableEx _InitDataCache = new BinaryTableEx();

    private static bool _Enabled = true;

    /// <summary>
    /// Whether the culling/visbility control system is enabled at global level.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public static bool Enabled
    {
        get { return _Enabled; }
        set
        {
            // The setter logs through LogFile only when the value actually changes.
            if (_Enabled != value)
            {
                _Enabled = value;
                LogFile.Instance.Log("ABTreeViewer.Enabled = {0}", _Enabled);
            }
        }
    }

    #region Culling
    /// <summary>
    /// The m culling distance.
    /// </summary>
    [Range(0, 1000)]
    public float m_cullingDistance = 100;
    /// <summary>
    /// The default culling distance.
    /// </summary>
    public const float Default_MaxViewDistance = 1000;

    /// <summary>
    /// The default culling distance.
    /// </summary>
    public const float Default_CullingDistance = 100f;

    /// <summary>
    /// The m lazy culling offset.
    /// </summary>
    [Range(0f, 10f)]
    public float m_lazyCullingOffset = 5f;
    /// <summary>
    /// The default lazy culling distance offset.
    /// </summary>
    public const float Default_LazyCullingDistanceOffset = 5f;

    /// <summary>
    /// 重新设置自己的裁剪距离,作用在每一个ABTreeViewer下的每一颗树
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="offset">Offset.</param>
    public static void SetCullingDistance(float value, float offset = Default_LazyCullingDistanceOffset)
    {
        // Does nothing when no Current viewer is set, so the values are not kept for a later
        // viewer. Negative inputs fall back to the defaults; zero is kept, and in _Culling and
        // _IsObjectVisible a zero distance turns distance culling off.
        if (Current != null)
        {
            if (value < 0)
                value = Default_CullingDistance;
            if (offset < 0)
                offset = Default_LazyCullingDistanceOffset;
            Current.m_cullingDistance = value;
            Current.m_lazyCullingOffset = offset;
        }
    }

    /// <summary>
    /// 将自己设置成默认的裁剪距离
    /// </summary>
    public static void ResetCullingDistance()
    {
        SetCullingDistance(Default_CullingDistance, Default_LazyCullingDistanceOffset);
    }

    /// <summary>
    /// The culling parameters.
    /// </summary>
    private struct CullingParams
    {
        /// <summary>
        /// The culling distance.
        /// </summary>
        internal float cullingDistance;
        /// <summary>
        /// The lazy culling distance offset.
        /// </summary>
        internal float lazyCullingDistanceOffset;
    }

    /// <summary>
    /// The state stack.
    /// </summary>
    private static List<CullingParams> _ParamsStack = new List<CullingParams>();

    /// <summary>
    /// Pushs the culling parameters. Makeing it able to control culling distance.
    /// </summary>
    /// <param name="_cullingDistance">Culling distance.</param>
    /// <param name="_lazyCullingDistanceOffset">Lazy culling distance offset.</param>
    public static void PushCullingParams(float _cullingDistance, float _lazyCullingDistanceOffset = Default_LazyCullingDistanceOffset)
    {
        // The pushed entry is also applied at once, and PopCullingParams uses the stack to return
        // to the previous entry. Example: Push(50), Push(20), Pop leaves 50 active; a second Pop
        // applies the defaults 100 and 5.
        var state = new CullingParams()
        {
            cullingDistance = _cullingDistance,
            lazyCullingDistanceOffset = _lazyCullingDistanceOffset,
        };
        _ParamsStack.Add(state);

        SetCullingDistance(_cullingDistance, _lazyCullingDistanceOffset);
    }

    /// <summary>
    /// Pops the culling parameters.
    /// </summary>
    public static void PopCullingParams()
    {
        // Popping an empty stack removes nothing and still applies the defaults.
        int topIndex = _ParamsStack.Count - 1;
        if (topIndex >= 0)
        {
            _ParamsStack.RemoveAt(topIndex);
            topIndex--;
        }
        if (topIndex >= 0)
        {
            var state = _ParamsStack[topIndex];
            SetCullingDistance(state.cullingDistance, state.lazyCullingDistanceOffset);
        }
        else
        {
            SetCullingDistance(Default_CullingDistance, Default_LazyCullingDistanceOffset);
        }
    }
    #endregion

    /// <summary>
    /// True only when a Current viewer exists and its component is enabled; LateUpdate turns the
    /// component off when it has no node data.
    /// </summary>
    public static bool actived
    {
        get { return (Current != null) && Current.enabled; }
    }

    public float maxViewDistance
    {
        get
        {
            // Uses the diagonal length of the root node's box (node 0), so a root of size 30×40×0
            // gives 50; with no nodes it falls back to 1000.
            if (m_nodes != null && m_nodes.Length > 0)
            {
                return m_nodes[0].aabb.size.magnitude;
            }
            return Default_MaxViewDistance;
        }
    }

    /// <summary>
    /// 获取已经预先计算好的裁剪距离信息，用于其它外部系统访问
    /// </summary>
    /// <returns>The cull result.</returns>
    public CullerInfo GetCullerInfo()
    {
        // Returns a copy of the struct holding the camera data and counters from the last culling
        // pass; it changes only when LateUpdate sees the camera move.
        return m_cullerInfo;
    }

    /// <summary>
    /// 获取某一节点上保存着的裁剪信息，用于从某一节点开始自上而下将其子树整体显示或者隐藏
    /// </summary>
    /// <returns>The node extra info.</returns>
    /// <param name="index">Index.</param>
    public NodeExtra GetNodeExtraInfo(int index)
    {
        // The index matches m_nodes, since InitExtraInfo adds one entry per node in array order;
        // no range check is done here.
        return m_extraInfo[index];
    }

    /// <summary>
    /// Hides all nodes.
    /// </summary>
    /// <param name="cameraInfo">Camera info.</param>
    /// <param name="nodeIndex">Node index.</param>
    private void _HideAll(ref CullerInfo cameraInfo, int nodeIndex)
    {
        // AllHidden marks a subtree that is already hidden, so repeated hides stop here; _Culling
        // resets a parent's flag to None before visiting its children, so a later hide of that
        // parent walks down again.
        var nodeExtra = m_extraInfo[nodeIndex];
        if (nodeExtra.cullFlag == CullFlag.AllHidden)
        {
            return;
        }
        nodeExtra.cullFlag = CullFlag.AllHidden;

        ABTNode node = m_nodes[nodeIndex];

        // Children are hidden first, then this node's own renderers and objects; -1 means no
        // child.
        if (node.front != -1)
        {
            _HideAll(ref cameraInfo, node.front);
        }
        if (node.back != -1)
        {
            _HideAll(ref cameraInfo, node.back);
        }

        // Hide all renderers
        RendererInfo[] renderers = nodeExtra.renderers;
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // Goes through the active property, turning the live renderer off; the snapshot in
                // enabled is left unchanged.
                renderers[i].active = false;
            }
        }
        // Hide all objects
        var objects = nodeExtra.dynamicObjects;
        if (objects != null)
        {
            for (int i = 0, count = objects.Count; i < count; i++)
            {
                objects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets each dynamic object's active state. An object failing the frustum sphere test is turned
    /// off. Inside the frustum, the distance from the camera to the nearest point of its box
    /// decides, and a band between the lazy and the full culling distance keeps the current state.
    /// </summary>
    private void _IsObjectVisible(ref CullerInfo cameraInfo, NodeExtra nodeExtra)
    {
        var objects = nodeExtra.dynamicObjects;
        if (objects != null)
        {
            for (int i = 0, count = objects.Count; i < count; i++)
            {
                var objExtra = objects[i];
                if (objExtra.transform != null)
                {
                    bool active = false;
                    Vector3 center = objExtra.bounds.m_bounds.center;
                    if (TestWithSphere(cameraInfo.planes, ref center, objExtra.radius))
                    {
                        active = objExtra.gameObject.activeSelf;

                        Vector3 min = objExtra.bounds.m_bounds.min;
                        Vector3 max = objExtra.bounds.m_bounds.max;

                        // Clamping the camera position into the box gives the box's closest point,
                        // so the distance is zero when the camera is inside. Example: box min
                        // (0,0,0), max (2,2,2) and camera at (5,1,1) give (2,1,1) and distSq 9.
                        Vector3 clampPos = new Vector3(
                            Mathf.Clamp(cameraInfo.position.x, min.x, max.x),
                            Mathf.Clamp(cameraInfo.position.y, min.y, max.y),
                            Mathf.Clamp(cameraInfo.position.z, min.z, max.z));
                        var distSq = MathLib.GetDistanceSq(ref clampPos, ref cameraInfo.position);
                        // With culling distance 100 and offset 5, an active object turns off only
                        // past distSq 10000 and an inactive one turns on only below 9025; between
                        // the two its state is unchanged.
                        if (m_cullingDistance <= 0f)
                        {
                            active = true;
                        }
                        else if (active && distSq > cameraInfo.cullingDistanceSq)
                        {
                            active = false;
                        }
                        else if (!active && distSq < cameraInfo.lazyCullingDistanceSq)
                        {
                            active = true;
                        }
                    }

                    // Objects outside the frustum reach this call with active false and are
                    // deactivated.
                    objects[i].SetActiveUnsafe(active);
                }
            }
        }
    }

    /// <summary>
    /// Culling the node.
    /// </summary>
    /// <param name="cameraInfo">Camera info.</param>
    /// <param name="nodeIndex">Node index.</param>
    private void _Culling(ref CullerInfo cameraInfo, int nodeIndex)
    {
        // A box that fails the frustum test hides its whole subtree. A visible box first recurses
        // into both children, then applies the distance test to its own box.
        var planes = cameraInfo.planes;
        var node = m_nodes[nodeIndex];
        var nodeExtra = m_extraInfo[nodeIndex];
        var center = node.aabb.center;

        // numCullingTest counts every node tested; numVisibleNode counts those passing the frustum
        // test, including nodes later hidden by distance.
        cameraInfo.numCullingTest++;
        if (TestWithBounds(planes, ref nodeExtra.aabbVertices, ref center, nodeExtra.radius))
        {
            cameraInfo.numVisibleNode++;

            //! Check childs
            if (node.front != -1)
            {
                // Clearing the flag before recursing lets a later _HideAll on this node walk down
                // again and lets the enable step below run. Leaf nodes never take this branch, so
                // a leaf already marked AllVisible skips re-enabling its renderers.
                nodeExtra.cullFlag = CullFlag.None;
                _Culling(ref cameraInfo, node.front);
            }
            if (node.back != -1)
            {
                nodeExtra.cullFlag = CullFlag.None;
                _Culling(ref cameraInfo, node.back);
            }

            //! Distance
            if (m_cullingDistance > 0f)
            {
                // This is the squared distance from the camera to the box, zero when the camera is
                // inside. Beyond the full distance the subtree is hidden. In the band between the
                // lazy and full distance, the node returns and leaves its renderers and objects as
                // they are. With 100 and 5, a distance of 97 gives 9409, which lies between 9025
                // and 10000.
                var dist = node.aabb.SqrDistance(cameraInfo.position);
                if (dist > cameraInfo.cullingDistanceSq)
                {
                    _HideAll(ref cameraInfo, nodeIndex);
                    return;
                }
                else if (dist > cameraInfo.lazyCullingDistanceSq)
                {
                    return;
                }
            }

            // Get visible
            if (nodeExtra.cullFlag != CullFlag.AllVisible)
            {
                nodeExtra.cullFlag = CullFlag.AllVisible;

                var renderers = nodeExtra.renderers;
                if (renderers != null)
                {
                    int countRenderers = renderers.Length;
                    for (int i = 0; i < countRenderers; i++)
                    {
                        renderers[i].active = true;
                    }
                }
            }

            // Dynamic objects get their own per-object test even when the node's flag was already
            // AllVisible.
            _IsObjectVisible(ref cameraInfo, nodeExtra);

            // The counters include only nodes that reached this step, meaning inside the frustum
            // and within the lazy distance; draw calls are counted as one per renderer.
            cameraInfo.numTriangle += node.triangles;
            if (nodeExtra.renderers != null)
            {
                cameraInfo.numDrawCall += nodeExtra.renderers.Length;
            }
        }
        else
        {
            // Hide all objects
            _HideAll(ref cameraInfo, nodeIndex);
        }
    }
    #region Utilities
    /// <summary>
    /// Gets the bounds vertices.
    /// </summary>
    /// <param name="bounds">Bounds.</param>
    /// <param name="vertices">Vertices.</param>
    private static void GetBoundsVertices(ref Bounds bounds, ref Vector3[] vertices)
    {
        // Writes the eight corners into the caller's array, which must hold at least 8. Corner i
        // takes max.x when bit 0 of i is set, max.y for bit 1 and max.z for bit 2.
        var min = bounds.min;
        var max = bounds.max;
        // local min vertex
        vertices[0] = new Vector3(min.x, min.y, min.z);
        // local (max.x, min.y, min.z)
        vertices[1] = new Vector3(max.x, min.y, min.z);
        // local (min.x, max.y, min.z)
        vertices[2] = new Vector3(min.x, max.y, min.z);
        // local (max.x, max.y, min.z)
        vertices[3] = new Vector3(max.x, max.y, min.z);
        // local (min.x, min.y, max.z)
        vertices[4] = new Vector3(min.x, min.y, max.z);
        // local (max.x, min.y, max.z)
        vertices[5] = new Vector3(max.x, min.y, max.z);
        // local (min.x, max.y, max.z)
        vertices[6] = new Vector3(min.x, max.y, max.z);
        // local max vertex
        vertices[7] = new Vector3(max.x, max.y, max.z);
    }

    /// <summary>
    /// Tests with sphere.
    /// </summary>
    /// <returns><c>true</c>, if with sphere was tested, <c>false</c> otherwise.</returns>
    /// <param name="planes">Planes.</param>
    /// <param name="center">Center.</param>
    /// <param name="radius">Radius.</param>
    private static bool TestWithSphere(MathLib.GPlane[] planes, ref Vector3 center, float radius)
    {
        // A sphere is rejected when a·x+b·y+c·z+d at its center falls below -radius for any plane;
        // an empty plane array lets every sphere pass.
        int planesCount = planes.Length;
        for (int panelIndex = 0; panelIndex < planesCount; panelIndex++)
        {
            if ((planes[panelIndex].d
                + planes[panelIndex].a * center.x
                + planes[panelIndex].b * center.y
                + planes[panelIndex].c * center.z)
                < -radius)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Tests with bounds.
    /// </summary>
    /// <returns><c>true</c>, if with bounds was tested, <c>false</c> otherwise.</returns>
    /// <param name="planes">Planes.</param>
    /// <param name="vertices">Vertices.</param>
    /// <param name="center">Center.</param>
    /// <param name="radius">Radius.</param>
    private static bool TestWithBounds(MathLib.GPlane[] planes,
        ref Vector3[] vertices, ref Vector3 center, float radius)
    {
        // Each plane gets two tests: first the bounding sphere, as in TestWithSphere, then the
        // eight corners. The box is rejected when every corner gives a negative value for the same
        // plane.
        int planesCount = planes.Length;
        for (int panelIndex = 0; panelIndex < planesCount; panelIndex++)
        {
            if ((planes[panelIndex].d
                + planes[panelIndex].a * center.x
                + planes[panelIndex].b * center.y
                + planes[panelIndex].c * center.z)
                < -radius)
            {
                return false;
            }

            // count starts at 8 and drops for each corner behind the plane; zero means the whole
            // box lies behind it.
            int count = 8;
            for (int vertexIndex = 0; vertexIndex < 8; vertexIndex++)
            {
                if ((planes[panelIndex].d
                    + planes[panelIndex].a * vertices[vertexIndex].x
                    + planes[panelIndex].b * vertices[vertexIndex].y
                    + planes[panelIndex].c * vertices[vertexIndex].z)
                    < 0.0f)
                {
                    --count;
                }
            }
            if (count == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Parses the mesh triangle count.
    /// </summary>
    /// <returns>The mesh triangle count.</returns>
    /// <param name="r">Renderer.</param>
    private static int ParseMeshTriangleCount(Renderer r)
    {
        // Counts no mesh triangles: it joins every decimal digit in the shared mesh's name, in
        // order, into one number. A mesh named "tree_1_20" gives 120. A name without digits, or a
        // renderer without a MeshFilter or mesh, gives 0.
        int ret = 0;
        MeshFilter mf = r.GetComponent<MeshFilter>();
        if (mf != null && mf.sharedMesh != null)
        {
            string asset_name = mf.sharedMesh.name;
            int asset_name_level = 0;
            for (int ii = 0; ii < asset_name.Length; ii++)
            {
                char c = asset_name[ii];
                if (char.IsDigit(c))
                {
                    int digit_value = (int)(c - '0');
                    asset_name_level = asset_name_level * 10;
                    asset_name_level = asset_name_level + digit_value;
                }
            }
            ret += asset_name_level;
        }
        return ret;
    }

    /// <summary>
    /// Recalculates the triangle count.
    /// </summary>
    /// <returns>The triangle count.</returns>
    /// <param name="nodeIndex">Node index.</param>
    private int RecalculateTriangleCount(int nodeIndex)
    {
        // Post-order sum over the tree. A leaf adds the name-derived counts of all renderers under
        // its target, including inactive ones, and an inner node adds its two children's totals.
        // Each node's triangles field receives its subtree total, which _Culling adds to
        // numTriangle.
        int ret = 0;
        var node = m_nodes[nodeIndex];
        if (node.front == -1 && node.back == -1)
        {
            if (node.target != null)
            {
                using (GlobalBuffer<Renderer> renderers = GlobalBuffer<Renderer>.Get())
                {
                    node.target.GetComponentsInChildren<Renderer>(true, renderers);
                    for (int ii = 0; ii < renderers.Count; ii++)
                    {
                        ret += ParseMeshTriangleCount(renderers[ii]);
                    }
                }
            }
        }
        else
        {
            if (node.front != -1)
            {
                ret += RecalculateTriangleCount(node.front);
            }
            if (node.back != -1)
            {
                ret += RecalculateTriangleCount(node.back);
            }
        }
        node.triangles = ret;
        m_nodes[nodeIndex] = node;
        return ret;
    }

    public int RecalculateTriangleCount()
    {
        // Starts at root node 0; with no nodes the result is 0 and nothing is written.
        return (m_nodes != null && m_nodes.Length > 0) ? RecalculateTriangleCount(0) : 0;
    }

    /// <summary>
    /// Restore display object to original state.
    /// </summary>
    public void Restore()
    {
        // Turns every node target on, then every recorded renderer on with its recorded layer. It
        // also clears all cull flags so the next culling pass re-enables renderers node by node.
        if (m_nodes != null)
        {
            for (int i = 0, count = m_nodes.Length; i < count; i++)
            {
                var node = m_nodes[i];
                if (node.target != null)
                {
                    node.target.gameObject.SetActive(true);
                }
            }
        }

        if (m_extraInfo == null)
        {
            // Extra info is rebuilt if missing; when there are no nodes, InitExtraInfo disables
            // the component and leaves m_extraInfo null, which the check below handles.
            InitExtraInfo();
        }
        if (m_extraInfo != null)
        {
            for (int i = 0, count = m_extraInfo.Count; i < count; i++)
            {
                var nodeExtra = m_extraInfo[i];
                var renderers = nodeExtra.renderers;
                if (renderers != null)
                {
                    for (int j = 0, count2 = renderers.Length; j < count2; j++)
                    {
                        // Also overwrites the recorded enabled state with true, so a later
                        // OnDisable turns these renderers on rather than back to their state at
                        // setup.
                        renderers[j].enabled = true;

                        var r = renderers[j].renderer;
                        if (r != null)
                        {
                            r.enabled = true;
                            r.gameObject.layer = renderers[j].layer;
                        }
                    }
                }
                nodeExtra.cullFlag = CullFlag.None;
            }
        }

        RecalculateTriangleCount();
    }

    public void LateUpdate()
    {
        // Without node data or extra info the component turns itself off, and it stays off until
        // something enables it again.
        if (m_nodes == null || m_nodes.Length == 0 || m_extraInfo == null)
        {
            this.enabled = false;
            return;
        }

        bool validCamera = false;

        Camera cama = Camera.main;

        // The planes come from Camera.main; nothing is culled when GetCameraFustrumPlanes reports
        // an invalid camera or no main camera exists.
        var planes = MathLib.GetCameraFustrumPlanes(out validCamera, cama);
        if (validCamera && cama != null)
        {
            Transform camTransform = cama.transform;
            Vector3 cameraPos = camTransform.position;
            Vector3 cameraLook = camTransform.forward;

            //! Check whether moving.
            bool moving = false;
            // Culling runs only when the camera moved more than 0.01 units (squared 0.0001), its
            // forward vector changed by more than about 0.035 (squared 0.00121), or another camera
            // became main. Otherwise the previous visibility stays, so a change made only through
            // SetCullingDistance takes effect on the next camera move.
            if (MathLib.GetDistanceSq(ref m_lastCullerInfo.position, ref cameraPos) > 0.0001f)
            {
                moving = true;
            }
            else if ((m_lastCullerInfo.look - cameraLook).sqrMagnitude > 0.0011f * 1.1f)
            {
                moving = true;
            }
            else if (m_lastCullerInfo.camera != cama)
            {
                moving = true;
            }

            if (moving)
            {
                m_lastCullerInfo.camera = cama;
                m_lastCullerInfo.position = cameraPos;
                m_lastCullerInfo.look = cameraLook;

                {
                    // The lazy distance is the culling distance minus the offset, floored at 0:
                    // 100 and 5 give 95, while 3 and 5 give 0.
                    var setDis = m_cullingDistance - m_lazyCullingOffset;
                    setDis = Mathf.Clamp(setDis, 0f, setDis);
                    m_cullerInfo.camera = cama;
                    m_cullerInfo.position = cameraPos;
                    m_cullerInfo.look = cameraLook;
                    m_cullerInfo.planes = planes;
                    m_cullerInfo.cullingDistanceSq = m_cullingDistance * m_cullingDistance;
                    m_cullerInfo.lazyCullingDistanceSq = setDis * setDis;
                    // Counters are zeroed before every pass so they describe this pass only.
                    m_cullerInfo.Reset();
                    _Culling(ref m_cullerInfo, 0);
                }
            }
        }
    }

    private void OnDisable()
    {
        // Puts every recorded renderer back to its recorded enabled flag and layer, and every
        // dynamic object back to the active state it had when it was sorted into the tree.
        if (m_extraInfo != null)
        {
            for (int i = 0, count = m_extraInfo.Count; i < count; i++)
            {
                var nodeExtra = m_extraInfo[i];
                var renderers = nodeExtra.renderers;
                if (renderers != null)
                {
                    for (int j = 0, count2 = renderers.Length; j < count2; j++)
                    {
                        var r = renderers[j].renderer;
                        if (r != null)
                        {
                            r.enabled = renderers[j].enabled;
                            r.gameObject.layer = renderers[j].layer;
                        }
                    }
                }

                var dynamicObjects = nodeExtra.dynamicObjects;
                if (dynamicObjects != null)
                {
                    for (int j = 0, count2 = dynamicObjects.Count; j < count2; j++)
                    {
                        dynamicObjects[j].SetActive(dynamicObjects[j].init_activeSelf);
                    }
                }
            }
        }
    }
    #endregion
    #region Initialization
    /// <summary>
    /// Inits the extra info.
    /// </summary>
    /// <returns><c>true</c>, if extra info was inited, <c>false</c> otherwise.</returns>
    private bool InitExtraInfo()
    {
        // Builds m_extraInfo in step with m_nodes, one entry per index. Only leaf nodes with a
        // target get renderers, collected from the target and all its children, inactive ones
        // included. Every node gets its box, eight corners and half-diagonal radius for
        // TestWithBounds.
        m_extraInfo = null;
        if (m_nodes != null && m_nodes.Length > 0)
        {
            m_extraInfo = new List<NodeExtra>(m_nodes.Length);
            for (int i = 0; i < m_nodes.Length; i++)
            {
                var nodeExtra = new NodeExtra();
                if (m_nodes[i].front == -1
                    && m_nodes[i].back == -1
                    && m_nodes[i].target != null)
                {
                    using (GlobalBuffer<Renderer> renderers = GlobalBuffer<Renderer>.Get())
                    {
                        m_nodes[i].target.GetComponentsInChildren<Renderer>(true, renderers);
                        if (renderers.Count > 0)
                        {
                            nodeExtra.renderers = new RendererInfo[renderers.Count];
                            for (int j = 0; j < renderers.Count; j++)
                            {
                                var r = renderers[j];
                                nodeExtra.renderers[j] = new RendererInfo(r);
                            }
                        }
                    }
                }

                var node = m_nodes[i];

                GetBoundsVertices(ref node.aabb, ref nodeExtra.aabbVertices);
                nodeExtra.bounds = node.aabb;
                nodeExtra.radius = nodeExtra.bounds.extents.magnitude;

                m_extraInfo.Add(nodeExtra);
            }
        }
        // With no nodes the component is disabled and false is returned; both callers in this
        // class discard the result.
        if (m_extraInfo == null)
        {
            this.enabled = false;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // A null last camera makes the first LateUpdate with a main camera count as a move and run
        // a full cull.
        m_lastCullerInfo.position = Vector3.zero;
        m_lastCullerInfo.look = Vector3.back;
        m_lastCullerInfo.camera = null;

        // Self-initialises only when a binder on the same object names this class in
        // m_classOverride; otherwise m_nodes stays null until Initialize is called or it is set
        // directly.
        var dataBinder = GetComponent<BaseMonoBehaviourBinder>();
        if (dataBinder != null && !string.IsNullOrEmpty(dataBinder.m_classOverride)
            && dataBinder.m_classOverride == typeof(ABTreeViewer).Name)
        {
            this.Initialize(dataBinder);
        }
    }

    /// <summary>
    /// Initialize the specified dataBinder.
    /// </summary>
    /// <param name="dataBinder">Data binder.</param>
    public bool Initialize(BaseMonoBehaviourBinder dataBinder)
    {
        // Loads only once per viewer: a non-null m_nodes skips loading and still returns true. The
        // binder fills the shared static table; slot 0 is read as the node array, 1 as the culling
        // distance and 2 as the lazy offset. Extra info must be built before dynamic objects are
        // sorted, because the sorting writes into it.
        if (this.m_nodes == null)
        {
            try
            {
                dataBinder.SerializeToTable(ref _InitDataCache);

                this.m_nodes = _InitDataCache.Get<object>(0) as ABTNode[];

                this.m_cullingDistance = _InitDataCache.Get<float>(1);
                this.m_lazyCullingOffset = _InitDataCache.Get<float>(2);
                this.InitExtraInfo();
                this.InitDynamicObjectsNode();
            }
            finally
            {
                // The shared table is cleared even when loading throws, so it holds no data
                // between calls.
                _InitDataCache.Clear();
            }
        }
        return true;
    }
    #endregion

    #region extras for dynamic objects

    /// <summary>
    /// Adds the dynamic objects node.
    /// </summary>
    /// <param name="objs">Objects.</param>
    public void AddDynamicObjects(List<CullingBounds> objs)
    {
        // Sorts the given objects into the existing tree, appending to each node's current list;
        // the caller's list is emptied in the process.
        if (m_nodes == null || m_nodes.Length == 0 || m_extraInfo == null)
        {
            return;
        }
        if (objs.Count > 0)
        {
            _InitDynamicObjectsNodeInfoRecur(objs, 0);
        }
    }

    public void TideNullDynamicObjects()
    {
        if (m_extraInfo != null)
        {
            // Drops entries whose CullingBounds reference compares equal to null. Each list is
            // walked backwards so RemoveAt never skips an element that has not yet been checked.
            for (int ii = 0; ii < m_extraInfo.Count; ii++)
            {
                var nodeExtra = m_extraInfo[ii];
                if (nodeExtra.dynamicObjects != null)
                {
                    for (int jj = nodeExtra.dynamicObjects.Count - 1; jj >= 0; jj--)
                    {
                        if (nodeExtra.dynamicObjects[jj].bounds == null)
                        {
                            nodeExtra.dynamicObjects.RemoveAt(jj);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when b lies fully inside the box from amin to amax; touching faces count as
    /// inside.
    /// </summary>
    private static bool Bounds_Contains(ref Vector3 amin, ref Vector3 amax, ref Bounds b)
    {
        Vector3 bmax = b.max;
        Vector3 bmin = b.min;
        return bmin.x >= amin.x && bmax.x <= amax.x
            && bmin.y >= amin.y && bmax.y <= amax.y
            && bmin.z >= amin.z && bmax.z <= amax.z;
    }

    /// <summary>
    /// Children are handled first, back before front, so the deepest node whose box fully holds an
    /// object claims it, and each claimed object is removed from objs. Root node 0 then takes
    /// whatever is left without a containment test and empties the list.
    /// </summary>
    private void _InitDynamicObjectsNodeInfoRecur(List<CullingBounds> objs, int nodeIndex)
    {
        var nodeExtra = m_extraInfo[nodeIndex];
        var node = m_nodes[nodeIndex];
        if (node.back != -1)
        {
            _InitDynamicObjectsNodeInfoRecur(objs, node.back);
        }
        if (node.front != -1)
        {
            _InitDynamicObjectsNodeInfoRecur(objs, node.front);
        }
        if (nodeIndex != 0)
        {
            Vector3 min = node.aabb.min;
            Vector3 max = node.aabb.max;
            // Removal swaps the current item with the last unchecked one, shrinks the unchecked
            // range, then cuts the tail once. Example: with [A,B,C] and only A inside, A is taken
            // and C moves to slot 0; C and B then fail, and RemoveRange leaves [C,B], so order is
            // not kept.
            int endIndex = objs.Count - 1;
            int removeCount = 0;
            int ii = 0;
            while (ii <= endIndex)
            {
                var obj = objs[ii];
                if (obj != null)
                {
                    if (Bounds_Contains(ref min, ref max, ref obj.m_bounds))
                    {
                        if (nodeExtra.dynamicObjects == null)
                            nodeExtra.dynamicObjects = new List<DynamicObject>(objs.Count);
                        nodeExtra.dynamicObjects.Add(new DynamicObject()
                        {
                            bounds = obj,
                            gameObject = obj.gameObject,
                            transform = obj.transform,
                            radius = obj.m_bounds.extents.magnitude,
                            init_activeSelf = obj.gameObject.activeSelf
                        });
                    }
                    else
                    {
                        ++ii;
                        continue;
                    }
                }

                // Null entries also reach this point and are removed without being stored.
                if (endIndex != ii)
                {
                    objs[ii] = objs[endIndex];
                }
                --endIndex;
                ++removeCount;
            }
            if (removeCount > 0)
            {
                objs.RemoveRange(objs.Count - removeCount, removeCount);
            }
        }
        else
        {
            if (objs.Count > 0)
            {
                if (nodeExtra.dynamicObjects == null)
                    nodeExtra.dynamicObjects = new List<DynamicObject>(objs.Count);

                for (int ii = 0; ii < objs.Count; ii++)
                {
                    var obj = objs[ii];
                    if (obj != null)
                    {
                        // The root's entries record init_activeSelf, so OnDisable restores these
                        // objects to their initial state.
                        nodeExtra.dynamicObjects.Add(new DynamicObject()
                        {
                            bounds = obj,
                            gameObject = obj.gameObject,
                            transform = obj.transform,
                            radius = obj.m_bounds.extents.magnitude,
                            init_activeSelf = obj.gameObject.activeSelf
                        });
                    }
                }
                objs.Clear();
            }
        }
    }

    private void InitDynamicObjectsNode()
    {
        if (m_nodes == null || m_nodes.Length == 0 || m_extraInfo == null)
        {
            return;
        }

        // Clear dynamic objects
        for (int ii = 0; ii < m_extraInfo.Count; ii++)
        {
            // Every node's dynamic list is rebuilt from scratch, so objects added earlier through
            // AddDynamicObjects are dropped.
            m_extraInfo[ii].dynamicObjects = null;
        }

        var cTrans = transform;
        Transform root = null;
        // Climbs to the topmost transform of this object's hierarchy, then takes the first direct
        // child of it whose name ends with DynamicRootNodeNameTag.
        do
        {
            root = cTrans;
            cTrans = root.parent;
        }
        while (cTrans != null);

        var childCnt = root.childCount;
        Transform dynamicRoot = null;
        for (int ii = 0; ii < childCnt; ii++)
        {
            var child = root.GetChild(ii);
            if (StringUtils.EndsWith_OrdinalIgnoreCase(child.name, DynamicRootNodeNameTag))
            {
                dynamicRoot = child;
                break;
            }
        }
        if (dynamicRoot != null)
        {
            using (GlobalBuffer<CullingBounds> dynamics = GlobalBuffer<CullingBounds>.Get())
            {
                // Inactive objects are included; the sorting consumes the buffer list and empties
                // it before the using block disposes the buffer.
                dynamicRoot.GetComponentsInChildren<CullingBounds>(true, dynamics);
                if (dynamics.Count > 0)
                {
                    _InitDynamicObjectsNodeInfoRecur(dynamics, 0);
                }
            }
        }
    }
    #endregion
}
