/*
 * Makes grass blades sway under wind using a per-blade spring-damper, and finds which blades a
 * wind touches. SkinnedGrassBatch registers its child blades in a static list on Awake.
 * SkinnedGrassManager.Reset reads that list and builds a quadtree of unit cells over world x/z, so
 * batches must exist before Reset. Directional and diffusion wind query the tree and call
 * ApplyWind on each blade found. Parallel wind instead sets static globals in timed pulses, which
 * every blade reads in its own Update, where it integrates its leaf motion until it settles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CGrassMark : MonoBehaviour
{
    public SkinnedGrass grass;
    public Material mat;
    void Update()
    {
        if (mat != null && grass != null)
        {
            // Red shows the combined speed |vx| + |vz| while the blade moves and 0 at rest; green
            // is fixed at 0.2.
            mat.SetColor("_TintColor", new Color((grass.motion) ? Mathf.Abs(grass.velocityx) + Mathf.Abs(grass.velocityz) : 0.0f, 0.2f, 0.0f));
        }
    }
}

public class SkinnedGrass : MonoBehaviour
{
    public static Vector3 globalWind = Vector3.zero;
    public static bool globalWindEnable = false;
    /// <summary>
    /// Half-size of the square each blade occupies when it is indexed into cells, and extra reach
    /// added to line wind.
    /// </summary>
    public static float globalGrassRadius = 0.3f;

    public const float KFactorX = 10.0f;
    public const float KFactorZ = 10.0f;
    /// <summary>
    /// Added to the spring constant when moving away from rest and subtracted when returning; see
    /// Update.
    /// </summary>
    public const float KDampingX = 7.0f;
    public const float KDampingZ = 4.5f;

    private Transform m_leaf;
    /// <summary>
    /// Rest local position of the leaf; displacements are measured from it.
    /// </summary>
    private Vector3 m_ori_pos = Vector3.zero;
    /// <summary>
    /// Velocity caps for ApplyWind, derived from leaf height in Init.
    /// </summary>
    private Vector3 m_maxv = Vector3.zero;
    private bool m_motion;
    /// <summary>
    /// Rest height of the leaf, used as the fixed length from root to leaf while it swings.
    /// </summary>
    private float m_radius;

    private float m_vx;
    private float m_ax;
    private float m_vz;
    private float m_az;

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Without this child, m_leaf stays null and Update never moves anything, though ApplyWind
        // still changes velocities.
        m_leaf = transform.Find("root/leaf");
        if (m_leaf != null)
        {
            m_ori_pos = m_leaf.localPosition;
            m_radius = m_leaf.localPosition.y;
            // For example, a leaf at height 2 gives radius 2, a lateral cap of 0.6 and a forward
            // cap of 2.
            m_maxv = new Vector3(m_radius * 0.3f, 0, m_radius * 1.0f);
        }
        else
        {
            LogFile.Instance.LogError("Init skinned grass failed. no child \"root/leaf\"");
        }
    }

    void Update()
    {
        if (globalWindEnable)
        {
            // Runs every frame during a pulse, so wind adds velocity once per frame and stronger
            // pulses come from higher frame rates.
            ApplyWind(globalWind);
        }
        if (m_motion && m_leaf != null)
        {
            float delta = Time.deltaTime;
            // Caps the step at 0.1 s so a long frame cannot make the spring integration overshoot.
            delta = delta > 0.1f ? 0.1f : delta;

            // The position step uses velocity from before this frame's acceleration, an explicit
            // Euler step.
            float vz = m_vz * delta;
            float dz = m_leaf.localPosition.z - m_ori_pos.z;

            // When velocity and displacement share a sign, the leaf is moving outward and the
            // spring is stiff (10 + 4.5 = 14.5). When they differ, it is softer (10 − 4.5 = 5.5).
            // For dz = 0.2 this gives az = −2.9 going out and −1.1 coming back, so each swing
            // loses energy.
            m_az = -dz * (KFactorZ + ((m_vz > 0 && dz > 0 || m_vz < 0 && dz < 0) ? KDampingZ : -KDampingZ));
            m_vz += m_az * delta;

            float vx = m_vx * delta;
            float dx = m_leaf.localPosition.x - m_ori_pos.x;
            m_ax = -dx * (KFactorX + ((m_vx > 0 && dx > 0 || m_vx < 0 && dx < 0) ? KDampingX : -KDampingX));
            m_vx += m_ax * delta;

            Vector3 pos = new Vector3(vx, 0, vz);

            float dsy = Mathf.Abs(dz / m_radius * 0.2f);
            // Normalising and scaling keeps the leaf on a sphere around the root, shortened by
            // forward bend. For radius 2 and dz = 0.5, dsy = 0.05 and the length becomes 1.95.
            m_leaf.localPosition = (m_radius - dsy) * (m_leaf.localPosition + pos).normalized;

            float jx = Mathf.Abs(m_leaf.localPosition.x - m_ori_pos.x);
            float jz = Mathf.Abs(m_leaf.localPosition.z - m_ori_pos.z);
            float abs_vx = Mathf.Abs(m_vx);
            float abs_vz = Mathf.Abs(m_vz);

            // Stops integrating once within 0.01 of rest on both axes with both speeds below 0.01;
            // the leaf is left where it is, not snapped back.
            if (jx < 0.01f && jz < 0.01f && abs_vx < 0.01f && abs_vz < 0.01f)
            {
                m_motion = false;
            }
        }
    }


    public void ApplyWind(Vector2 v)
    {
        // Maps a 2D wind (x, y) onto world (x, z).
        ApplyWind(new Vector3(v.x, 0, v.y));
    }

    public void ApplyWind(Vector3 v)
    {
        v.y = 0;
        Vector3 forwards = this.transform.forward;
        // The wind is re-expressed relative to the blade's forward axis: cos of the angle becomes
        // the forward (z) part and sin the sideways (x) part, keeping the magnitude.
        float angle = Vector3.Angle(v, forwards) * Mathf.Deg2Rad;
        float magnitude = v.magnitude;
        v.x = Mathf.Sin(angle) * magnitude;
        v.z = Mathf.Cos(angle) * magnitude;

        // Sideways wind adds only 20% of its strength and is clamped to ±m_maxv.x.
        m_vx += v.x * 0.2f; //转化x速度
        if (m_vx > m_maxv.x)
        {
            m_vx = m_maxv.x;
        }
        else if (m_vx < -m_maxv.x)
        {
            m_vx = -m_maxv.x;
        }

        m_vz += v.z;
        //防止动画太过 vz最大值
        if (m_vz > m_maxv.z)
        {
            m_vz = m_maxv.z;
        }
        else if (m_vz < -m_maxv.z)
        {
            m_vz = -m_maxv.z;
        }

        // Restarts integration in Update, including for a blade that had settled.
        m_motion = true;
    }

    public float velocityx
    {
        get { return m_vx; }
    }

    public float velocityz
    {
        get { return m_vz; }
    }

    public bool motion
    {
        get { return m_motion; }
    }
}

public class SkinnedGrassBatch : MonoBehaviour
{
    /// <summary>
    /// Static registry of live batches; Reset reads it to gather every blade.
    /// </summary>
    public static List<SkinnedGrassBatch> batchedGrasses = new List<SkinnedGrassBatch>();
    private List<SkinnedGrass> m_grasses = new List<SkinnedGrass>();

    public List<SkinnedGrass> grasses
    {
        get { return m_grasses; }
    }

    void Awake()
    {
        // Each direct child becomes a blade, with a SkinnedGrass added where missing.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            SkinnedGrass grass_child = child.GetComponent<SkinnedGrass>();
            if (grass_child == null)
            {
                grass_child = child.AddComponent<SkinnedGrass>();
            }
            m_grasses.Add(grass_child);
        }
        batchedGrasses.Add(this);
    }

    void OnDestroy()
    {
        batchedGrasses.Remove(this);
    }
}

public class SkinnedGrassManager
{
    private static SkinnedGrassManager s_instance;

    public static SkinnedGrassManager instance
    {
        get
        {
            // Created lazily on first access; the constructor starts the pulse coroutine.
            if (s_instance == null)
            {
                s_instance = new SkinnedGrassManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// After Destroy, the next access builds a new manager with no tree, so wind calls do nothing
    /// until Reset runs again.
    /// </summary>
    public static void Destroy()
    {
        if (s_instance != null)
        {
            s_instance.Uninit();
        }
        s_instance = null;
    }

    private SkinnedGrassManager()
    {
        // Runs the pulse loop on the Update segment through the shared coroutine runner.
        m_parallelWindCoro = Common.Root.coro.RunCoroutine(ParallelWind(), MEC.Segment.Update);
    }

    private void Uninit()
    {
        m_root = null;
        Common.Root.coro.KillCoroutine(m_parallelWindCoro);
        SkinnedGrass.globalWindEnable = false;
    }

    private IEnumerator<float> ParallelWind()
    {
        while (true)
        {
            if (m_parallelWindEnable)
            {
                // One pulse turns global wind on for 0.05 s, then off for the pulse interval.
                // While disabled it polls once per second, so a new parallel wind can take up to a
                // second to start.
                SkinnedGrass.globalWind = m_parallelWind;
                SkinnedGrass.globalWindEnable = true;
                yield return MEC.Timing.WaitForSeconds(0.05f);
                SkinnedGrass.globalWindEnable = false;
                yield return MEC.Timing.WaitForSeconds(m_parallelWindPulseTime);
            }
            else
            {
                yield return MEC.Timing.WaitForSeconds(1.0f);
            }
        }
    }

    private IEnumerator<float> m_parallelWindCoro;
    private Grid m_root;
    private Vector3 m_parallelWind = Vector2.zero;
    private float m_parallelWindPulseTime;
    private bool m_parallelWindEnable;

    /// <summary>
    /// Tests whether a point's square of half-size radius overlaps the rectangle. A rectangle with
    /// zero or negative width or height never matches. For x from 0 to 2, a point at 2.2 with
    /// radius 0.3 gives |1 − 2.2| = 1.2 &lt; 1.3, so it matches.
    /// </summary>
    private bool CrossRect(int minx, int miny, int maxx, int maxy, float x, float y, float radius)
    {
        if (maxx - minx <= 0 || maxy - miny <= 0)
            return false;
        return Mathf.Abs((maxx + minx) * 0.5f - x) < (maxx - minx) * 0.5f + radius && Mathf.Abs((maxy + miny) * 0.5f - y) < (maxy - miny) * 0.5f + radius;
    }

    /// <summary>
    /// Splits the rectangle recursively at integer midpoints, creating children on demand, and
    /// collects every 1×1 cell the blade's square overlaps. A blade near a cell border therefore
    /// lands in several cells. For width 5, the halves are 2 and 3.
    /// </summary>
    private void Traverse(Grid parent, float x, float y, List<Grid> grids)
    {
        if (parent.width == 1 && parent.height == 1)
        {
            grids.Add(parent);
            return;
        }

        int x_2 = parent.m_minx + parent.width / 2;
        int y_2 = parent.m_miny + parent.height / 2;

        // Quadrant order matches Grid's constants: 0 lower-left, 1 upper-left, 2 lower-right, 3
        // upper-right.
        if (CrossRect(parent.m_minx, parent.m_miny, x_2, y_2, x, y, SkinnedGrass.globalGrassRadius))
        {
            // Get with require creates the child if absent; Set rewrites the same bounds on later
            // visits.
            Grid grid_0 = parent.Get(0, true).Set(parent.m_minx, parent.m_miny, x_2, y_2);
            Traverse(grid_0, x, y, grids);
        }

        if (CrossRect(parent.m_minx, y_2, x_2, parent.m_maxy, x, y, SkinnedGrass.globalGrassRadius))
        {
            Grid grid_1 = parent.Get(1, true).Set(parent.m_minx, y_2, x_2, parent.m_maxy);
            Traverse(grid_1, x, y, grids);
        }

        if (CrossRect(x_2, parent.m_miny, parent.m_maxx, y_2, x, y, SkinnedGrass.globalGrassRadius))
        {
            Grid grid_2 = parent.Get(2, true).Set(x_2, parent.m_miny, parent.m_maxx, y_2);
            Traverse(grid_2, x, y, grids);
        }

        if (CrossRect(x_2, y_2, parent.m_maxx, parent.m_maxy, x, y, SkinnedGrass.globalGrassRadius))
        {
            Grid grid_3 = parent.Get(3, true).Set(x_2, y_2, parent.m_maxx, parent.m_maxy);
            Traverse(grid_3, x, y, grids);
        }
    }

    /// <summary>
    /// Breadth-first walk from the root that collects end nodes whose whole ancestor chain passes
    /// the overlap test. The root itself is not tested, and a root with no children is returned
    /// with null grasses.
    /// </summary>
    private List<Grid> RaycastGrid(Vector2 point, float radius)
    {
        List<Grid> rets = new List<Grid>();
        Queue<Grid> queue = new Queue<Grid>();
        queue.Enqueue(m_root);

        while (queue.Count > 0)
        {
            Grid grid = queue.Dequeue();
            if (grid.isEnd)
            {
                //终点
                rets.Add(grid);
            }
            else
            {
                for (int dir = 0; dir < 4; dir++)
                {
                    Grid child = grid.Get(dir);
                    // CrossCircle tests the square around the circle, so corner cells just outside
                    // the circle are included.
                    if (child != null && child.CrossCircle(point.x, point.y, radius))
                    {
                        queue.Enqueue(child);
                    }
                }
            }
        }
        return rets;
    }

    private List<Grid> RaycastGrid(int minx, int miny, int maxx, int maxy)
    {
        List<Grid> rets = new List<Grid>();
        Queue<Grid> queue = new Queue<Grid>();
        queue.Enqueue(m_root);

        while (queue.Count > 0)
        {
            Grid grid = queue.Dequeue();
            if (grid.isEnd)
            {
                //终点
                rets.Add(grid);
            }
            else
            {
                for (int dir = 0; dir < 4; dir++)
                {
                    Grid child = grid.Get(dir);
                    // Strict comparison, so rectangles that only touch along an edge are not
                    // collected.
                    if (child != null && child.CrossRect(minx, miny, maxx, maxy))
                    {
                        queue.Enqueue(child);
                    }
                }
            }
        }
        return rets;
    }

    private List<Grid> RaycastGrid(Vector2 from, Vector2 to)
    {
        List<Grid> rets = new List<Grid>();
        Queue<Grid> queue = new Queue<Grid>();
        queue.Enqueue(m_root);

        while (queue.Count > 0)
        {
            Grid grid = queue.Dequeue();
            if (grid.isEnd)
            {
                //终点
                rets.Add(grid);
            }
            else
            {
                for (int dir = 0; dir < 4; dir++)
                {
                    Grid child = grid.Get(dir);
                    // A child is kept when either endpoint lies in it or the segment crosses one
                    // of its edges.
                    if (child != null && child.CrossLine(from, to))
                    {
                        queue.Enqueue(child);
                    }
                }
            }
        }
        return rets;
    }

    /// <summary>
    /// A blade indexed into several overlapping cells appears once per cell in the result.
    /// </summary>
    private List<SkinnedGrass> Raycast(Vector2 point, float radius)
    {
        List<SkinnedGrass> rets = new List<SkinnedGrass>();
        List<Grid> grids = RaycastGrid(point, radius);
        for (int i = 0; i < grids.Count; i++)
        {
            if (grids[i].grasses != null)
                rets.AddRange(grids[i].grasses);
        }
        return rets;
    }

    private List<SkinnedGrass> Raycast(int minx, int miny, int maxx, int maxy)
    {
        List<SkinnedGrass> rets = new List<SkinnedGrass>();
        List<Grid> grids = RaycastGrid(minx, miny, maxx, maxy);
        for (int i = 0; i < grids.Count; i++)
        {
            if (grids[i].grasses != null)
                rets.AddRange(grids[i].grasses);
        }
        return rets;
    }

    private List<SkinnedGrass> Raycast(Vector2 from, Vector2 to)
    {
        List<SkinnedGrass> rets = new List<SkinnedGrass>();
        List<Grid> grids = RaycastGrid(from, to);
        for (int i = 0; i < grids.Count; i++)
        {
            if (grids[i].grasses != null)
                rets.AddRange(grids[i].grasses);
        }
        return rets;
    }

    private float Dot(ref Vector2 a, ref Vector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    /// <summary>
    /// Projects the point onto the segment. The dot products with the direction from each end have
    /// opposite signs only when the projection falls between the ends. For a = (0,0), b = (4,0) and
    /// p = (1,3), the dots are 4 and −12, which gives (1,0). A zero-length segment makes both dots
    /// 0 and returns the start, with no division.
    /// </summary>
    private Vector2 ClosestPointFromLine(Vector2 lineStart, Vector2 lineEnd, Vector2 position)
    {
        var lineDirection = lineEnd - lineStart;
        var pointDirection = position - lineStart;
        var pointDirection2 = position - lineEnd;

        var closestPoint = Vector2.zero;

        float dirDot1 = Dot(ref pointDirection, ref lineDirection);
        float dirDot2 = Dot(ref pointDirection2, ref lineDirection);
        if (dirDot1 * dirDot2 < 0)
        {
            // Between the start and end of the line segment (in a cylinder around the line).
            // Therefore compute and use the closest point in this cylinder.
            closestPoint = Vector2.zero;
            var lengthSq = lineDirection.sqrMagnitude;
            float rt = 1 / Mathf.Sqrt(lengthSq);
            lineDirection *= rt;
            dirDot1 *= rt;
            closestPoint = lineStart + lineDirection * dirDot1;
        }
        else if (dirDot1 <= 0)
        {
            // Closest to the start of the line.
            closestPoint = lineStart;
        }
        else if (dirDot2 >= 0)
        {
            // Closest to the end of the line.
            closestPoint = lineEnd;
        }
        else
        {
            closestPoint = lineStart;
        }
        return closestPoint;
    }

    /// <summary>
    /// Rebuilds the tree from scratch over the given integer bounds, indexing each blade by its
    /// current world x/z. Blades that move later are not re-indexed, and blades outside the bounds
    /// are not indexed at all.
    /// </summary>
    public void Reset(int minx, int miny, int maxx, int maxy)
    {
        List<SkinnedGrassBatch> batchs = SkinnedGrassBatch.batchedGrasses;
        List<SkinnedGrass> grasses = new List<SkinnedGrass>();
        for (int i = 0; i < batchs.Count; i++)
        {
            grasses.AddRange(batchs[i].grasses);
        }

        // Replacing the root discards every cell from the previous Reset.
        m_root = new Grid();
        m_root.m_minx = minx;
        m_root.m_miny = miny;
        m_root.m_maxx = maxx;
        m_root.m_maxy = maxy;
        List<Grid> rets = new List<Grid>();
        for (int i = 0; i < grasses.Count; i++)
        {
            Vector3 pos = grasses[i].transform.position;
            rets.Clear();
            Traverse(m_root, pos.x, pos.z, rets);
            for (int j = 0; j < rets.Count; j++)
            {
                rets[j].Add(grasses[i]);
            }
        }
    }

    /// <summary>
    /// Only records the wind; the pulse coroutine applies it. It is ignored until Reset has built a
    /// tree.
    /// </summary>
    public void ApplyParallelWind(Vector3 v, float interval)
    {
        if (m_root != null)
        {
            m_parallelWind = v;
            m_parallelWindPulseTime = interval;
            m_parallelWindEnable = true;
        }
    }

    /// <summary>
    /// Pushes blades away from segment a–b, projected onto x/z. Only v's magnitude is used; the
    /// direction runs from the nearest point on the line to each blade.
    /// </summary>
    public void ApplyDirectionWind(Vector3 v, Vector3 pointa, Vector3 pointb, float lineSize)
    {
        if (m_root != null)
        {
            Vector2 from = new Vector2(pointa.x, pointa.z);
            Vector2 to = new Vector2(pointb.x, pointb.z);
            float maxDistance = lineSize * 0.5f + SkinnedGrass.globalGrassRadius;
            // Cheap pre-filter: the integer rectangle around the segment, grown by maxDistance
            // with floor and ceil so partly covered cells are included. The exact distance test
            // follows.
            List<SkinnedGrass> grasses = Raycast(Mathf.FloorToInt(Mathf.Min(from.x, to.x) - maxDistance), Mathf.FloorToInt(Mathf.Min(from.y, to.y) - maxDistance),
                Mathf.CeilToInt(Mathf.Max(from.x, to.x) + maxDistance), Mathf.CeilToInt(Mathf.Max(from.y, to.y) + maxDistance));
            for (int i = 0; i < grasses.Count; i++)
            {
                SkinnedGrass grass = grasses[i];
                Vector2 pos = new Vector2(grass.transform.position.x, grass.transform.position.z);
                Vector2 closestPoint = ClosestPointFromLine(from, to, pos);
                Vector2 impl = pos - closestPoint;
                float distance = impl.magnitude;
                if (distance <= maxDistance)
                {
                    // Strength falls off quadratically to zero at maxDistance. For lineSize 2 and
                    // radius 0.3, maxDistance is 1.3, and a blade at 0.65 gets 0.25·|v|. A blade
                    // exactly on the line gets a zero direction and no push.
                    Vector2 force = Mathf.Pow((1.0f - distance / maxDistance), 2) * v.magnitude * impl.normalized;
                    grass.ApplyWind(force);
                }
            }
        }
    }

    /// <summary>
    /// Pushes blades radially outward from the point within influence. A non-positive influence
    /// does nothing.
    /// </summary>
    public void ApplyDiffusionWind(Vector3 v, Vector3 point, float influence)
    {
        if (m_root != null)
        {
            if (influence > 0)
            {
                Vector2 v2 = new Vector2(point.x, point.z);
                List<SkinnedGrass> grasses = Raycast(v2, influence);
                for (int i = 0; i < grasses.Count; i++)
                {
                    SkinnedGrass grass = grasses[i];
                    Vector2 pos = new Vector2(grass.transform.position.x, grass.transform.position.z);
                    // For influence 4 and distance 1, factor = 0.75, squared to 0.5625·|v|. Blades
                    // beyond influence give factor ≤ 0 and are skipped.
                    float factor = 1.0f - Vector2.Distance(pos, v2) / influence;
                    if (factor > 0)
                    {
                        factor = Mathf.Pow(factor > 1.0f ? 1.0f : factor, 2);
                        grass.ApplyWind(factor * v.magnitude * (pos - v2).normalized);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clearing the global flag ends the current pulse at once; the coroutine keeps running and
    /// polls.
    /// </summary>
    public void StopParallelWind()
    {
        m_parallelWindEnable = false;
        SkinnedGrass.globalWindEnable = false;
    }

    /// <summary>
    /// Quadtree node with integer bounds. Only 1×1 cells reached through Traverse hold blades, and
    /// children are allocated only along paths where blades were indexed.
    /// </summary>
    private class Grid
    {
        private const int LeftDown = 0;
        private const int LeftUp = 1;
        private const int RightDown = 2;
        private const int RightUp = 3;
        private const int DirEnd = 4; //children count
        public int m_minx;
        public int m_miny;
        public int m_maxx;
        public int m_maxy;

        private Grid[] m_children;
        private List<SkinnedGrass> m_grasses;

        public List<SkinnedGrass> grasses
        {
            get { return m_grasses; }
        }

        public int width
        {
            get { return m_maxx - m_minx; }
        }

        public int height
        {
            get { return m_maxy - m_miny; }
        }

        public Vector2 center
        {
            get { return new Vector2(m_maxx + m_minx, m_maxy + m_miny) * 0.5f; }
        }

        public bool isEnd
        {
            // A node ends the walk when it has no child array or already holds blades.
            get { return m_children == null || m_grasses != null; }
        }

        /// <summary>
        /// Allocates the four-slot child array on first call even when require is false; without
        /// require, a missing child comes back as null.
        /// </summary>
        public Grid Get(int dir, bool require = false)
        {
            if (dir >= 0 && dir <= DirEnd)
            {
                if (m_children == null)
                {
                    m_children = new Grid[DirEnd];
                }
                if (require && m_children[dir] == null)
                {
                    m_children[dir] = new Grid();
                }
                return m_children[dir];
            }
            return null;
        }

        public Grid Set(int minx, int miny, int maxx, int maxy)
        {
            m_minx = minx;
            m_miny = miny;
            m_maxx = maxx;
            m_maxy = maxy;
            return this;
        }

        public Grid Add(SkinnedGrass grass)
        {
            if (m_grasses == null)
                m_grasses = new List<SkinnedGrass>();
            m_grasses.Add(grass);
            return this;
        }

        public bool CrossRect(int minx, int miny, int maxx, int maxy)
        {
            // Compares doubled centres with summed widths and heights, which is the overlap test
            // with the halves cancelled out.
            return Mathf.Abs(m_maxx + m_minx - (maxx + minx)) < (width + (maxx - minx)) && Mathf.Abs(m_maxy + m_miny - (maxy + miny)) < (height + (maxy - miny));
        }

        public bool CrossCircle(float x, float y, float radius)
        {
            // An axis-aligned square test against the circle's bounding box.
            return Mathf.Abs((m_maxx + m_minx) * 0.5f - x) < width * 0.5f + radius && Mathf.Abs((m_maxy + m_miny) * 0.5f - y) < height * 0.5f + radius;
        }

        public bool CrossLine(Vector2 from, Vector2 to)
        {
            //线段在内部 无论A与 B谁先进来都可识别
            if (m_minx <= from.x && from.x <= m_maxx && m_miny <= from.y && from.y <= m_maxy)
            {
                return true;
            }

            if (m_minx <= to.x && to.x <= m_maxx && m_miny <= to.y && to.y <= m_maxy)
            {
                return true;
            }

            //线段与边界相互交叉
            //左：AB交叉 上：CD交叉 右:AB交叉 下:CD交叉
            bool cross1 = LineCross(from, to, new Vector2(m_minx, m_miny), new Vector2(m_minx, m_maxy));
            if (cross1)
            {
                return true;
            }

            bool cross2 = LineCross(from, to, new Vector2(m_minx, m_miny), new Vector2(m_maxx, m_miny));
            if (cross2)
            {
                return true;
            }

            bool cross3 = LineCross(from, to, new Vector2(m_maxx, m_maxy), new Vector2(m_minx, m_maxy));
            if (cross3)
            {
                return true;
            }

            bool cross4 = LineCross(from, to, new Vector2(m_maxx, m_maxy), new Vector2(m_maxx, m_miny));
            if (cross4)
            {
                return true;
            }

            return false;
        }

        public static bool LineCross(Vector2 a, Vector2 b, Vector2 a1, Vector2 b1)
        {
            //计算线段交点,请注意直线AB不能与坐标轴平行
            //假设a1b1与ab相交，交点为o，下面两组值分别是o点为两线段夹角的两条边
            float angle1 = Vector2.Angle(a1 - a, b1 - a);//余弦夹角定理求AOC角，单位：度
            float angle2 = Vector2.Angle(a1 - b, b1 - b);//余弦夹角定理求BOC角，单位：度
            float angle3 = Vector2.Angle(a - a1, b - a1);//余弦夹角定理求COB角，单位：度
            float angle4 = Vector2.Angle(a - b1, b - b1);//余弦夹角定理求DOA角，单位：度
            //综合分析可知，只有当ab将a1b1“隔开”时，才能说a1b1和ab相交，否则不相交
            //即：若o在a1b1上时，AOC+BOC+COD+DOA=360度
            //判断这两个角度和是否等于360度即可知道两线段是否相交
            return Mathf.Abs(angle1 + angle2 + angle3 + angle4 - 360) < 0.1f;
        }
    }
}
