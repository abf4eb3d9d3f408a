/*
 * Wraps grid pathfinding for one scene: it loads a binary path grid from disk, builds a PathWorld
 * and a PathPlanner from it, and answers point queries about bounds, blocking, cell index, height
 * and 2D raycasts. GetPath plans either a plain grid A* route or a route through a waypoint graph
 * (start to nearest waypoint by grid, waypoint to waypoint by graph, last waypoint to end by
 * grid), then thins the points in SmoothPath using raycasts that also avoid heavy-weight cells.
 * Initialize must run before SetPathData or LoadPathData, and those must succeed before any query
 * or path call, because they create m_pathWorld and the planner. Dynamic blockers are kept by id
 * and write block flags straight into the shared PathGridData.
 */
using UnityEngine;
// PathPlanner
using PathPlanner = SimpleAI.Navigation.PathPlanner;
//

namespace PelroTo
{
    using System;
    using System.Collections.Generic;
    using SimpleAI.Planning;
    using SceneElement;

    /// <summary>
    /// Owns one scene's grid, planners and dynamic blockers; m_pathPoints2d is a scratch buffer
    /// shared by the path methods, so paths are built one call at a time.
    /// </summary>
    public class Navigator
    {
        //
        // 定义
        //
        public static readonly int TerrainLayerMask = Common.UnityUtils.GetLayerMask("Terrain", "TerrainObj", "TerrainMesh");
        public static readonly int TerrainPathLayerMask = Common.UnityUtils.GetLayerMask("Terrain", "TerrainMesh");

        /// <summary>
        /// Passed as the first size to PathPlanner.Awake in SetPathData.
        /// </summary>
        public const int LightSearchSize = 10000;       //  寻路时搜索的最大结点个数，针对长距离寻路
        /// <summary>
        /// Also compared in FindGridPath against the estimated number of cells in the start/end
        /// bounding box to decide whether a pre-search runs.
        /// </summary>
        public const int PreSearchSize = 256;           //  预寻路 网格结点上限
        /// <summary>
        /// Read by block_avoider.f: a cell whose weight is above this value counts as a hit in
        /// SmoothPath's raycasts unless it lies near the end position.
        /// </summary>
        public const int AvoidWeight = 4;               //  权值x以上的网格回去主动避开
        public const int AvoidWeightDis = 2;            //  权值x以上的网格会主动远离终点
        /// <summary>
        /// At int.MaxValue the step limit in SmoothPath's inner loop never stops it before the
        /// input runs out.
        /// </summary>
        public const int MaxLinkStep = int.MaxValue;    //  最大优化步长

        //
        // 具体的
        //
        private PathGridComponent m_pathGridComponent;
        private PathBlockDebuger m_debugger;
        private PathGridData m_pathGridData;
        /// <summary>
        /// Rebuilt by every successful SetPathData and used for cell lookups, blocked checks and
        /// node positions.
        /// </summary>
        private PathWorld m_pathWorld;                      //  A*需要的数据
        private PathPlanner m_pathPlannder;
        private BaseScene m_owner;
        /// <summary>
        /// Stays null unless LoadWayPointData finds usable waypoint data; GetPath then uses grid
        /// search only.
        /// </summary>
        private AStarPlanner m_wayPointPlanner;             //  无障碍物可直接走的，暂时先用这个方法
        private WayPointPlanData m_wayPointWorld;

        /// <summary>
        /// Cleared at the start of FindGridPath and of the waypoint branch of GetPath; SmoothPath
        /// copies from it into a pooled list, so callers never get this buffer back.
        /// </summary>
        private List<Vector2> m_pathPoints2d;
        /// <summary>
        /// Keyed by PathBlocker.instId; the Add*Blocker methods refuse an id that is already
        /// present.
        /// </summary>
        private Dictionary<int, PathBlocker> m_dynamicBlockers = new Dictionary<int, PathBlocker>();
        /// <summary>
        /// Filled by GetNearestTopNIndexBypos; each entry's Value is a waypoint index tried as a
        /// fallback start waypoint.
        /// </summary>
        private List<KeyValuePair<float, int>> m_orderedStartWaypoints = new List<KeyValuePair<float, int>>();
        //
        //  网格数据路径
        //
        private static string OutputPathName
        {
            get
            {
                // Folder that LoadPathGridData reads grid files from.
                return Common.ProjectPath.GetAssetRoot() + "/PathGridRunTime";
            }
        }
        public BaseScene scene { get { return m_owner; } }
        public uint version
        {
            // Reports 0 while no grid data has been set.
            get { return m_pathGridData != null ? (uint)m_pathGridData.version : 0; }
        }
        //
        // 相关接口
        //
        static Navigator()
        {
            // The static constructor runs once, before the first use of Navigator, and swaps
            // AStarPlanner's static assert hook for a no-op that every planner shares.
            AStarPlanner.delegateAssert = (t, msg) =>
            {
                return;
            };
        }

        /// <summary>
        /// Creates a "[Navigator]" GameObject under Common.Root.root that holds the grid component
        /// and the gizmo debugger; SetPathData depends on that component existing.
        /// </summary>
        public void Initialize(BaseScene owner)
        {
            m_owner = owner;

            GameObject node = new GameObject("[Navigator]");
            node.transform.parent = Common.Root.root;
            // 网格
            m_pathGridComponent = node.AddComponent<PathGridComponent>();
            m_debugger = node.AddComponent<PathBlockDebuger>();
            m_debugger.SetOwner(this);
            //
            m_pathPoints2d = new List<Vector2>(32);
            m_orderedStartWaypoints = new List<KeyValuePair<float, int>>(4);
            if (m_dynamicBlockers == null) m_dynamicBlockers = new Dictionary<int, PathBlocker>();

        }

        /// <summary>
        /// Destroying the GameObject also removes the grid component and debugger attached to it;
        /// the AStarPlanner hooks being cleared are static and shared by every planner.
        /// </summary>
        public void Uninitialize()
        {
            if (m_pathGridComponent != null)
            {
                UnityEngine.Object.Destroy(m_pathGridComponent.gameObject);
                m_pathGridComponent = null;
                m_pathPoints2d.Clear();
                m_pathPoints2d = null;
            }

            m_pathGridData = null;
            m_pathWorld = null;
            m_wayPointWorld = null;
            m_debugger = null;
            m_owner = null;
            m_orderedStartWaypoints = null;
            if (m_dynamicBlockers != null)
            {
                m_dynamicBlockers.Clear();
                m_dynamicBlockers = null;
            }
            AStarPlanner.delegateAssert = null;
            AStarPlanner.debugAddPoint = null;
        }

        public float cellSize
        {
            get
            {
                // Holds whatever the component has until SetPathData copies the grid's cell size
                // into it.
                return m_pathGridComponent.m_cellSize;
            }
        }

        public PathGridData GetPathGridData()
        {
            return m_pathGridData;
        }

        /// <summary>
        /// Builds OutputPathName/levelName[_suffix]_PathGrid.bytes, e.g. level "Town" with suffix
        /// "b" gives ".../PathGridRunTime/Town_b_PathGrid.bytes"; returns null if the file is
        /// missing, Load fails or an IOException occurs, and the stream is always closed in
        /// finally.
        /// </summary>
        public static PathGridDataRunTime LoadPathGridData(string levelName, string suffix = null)
        {
            string filepath = OutputPathName + "/" + levelName;
            if (!string.IsNullOrEmpty(suffix))
            {
                filepath += "_" + suffix;
            }
            filepath += "_PathGrid.bytes";
            LogFile.Instance.Log("Load new path data: {0}", filepath);
            if (!System.IO.File.Exists(filepath))
            {
                LogFile.Instance.Log("Load path failed: file not found: {0}", filepath);
                return null;
            }

            PathGridDataRunTime data = new PathGridDataRunTime();
            System.IO.FileStream fs = null;
            try
            {
                fs = new System.IO.FileStream(filepath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
                // When Load returns false the method falls through to return null.
                if (data.Load(r))
                    return data;
            }
            catch (System.IO.IOException _e)
            {
                LogFile.Instance.Log("Load PathGrid file failed: " + _e);
            }
            finally
            {
                if (fs != null) { fs.Close(); }
            }
            return null;
        }

        /// <summary>
        /// Null data returns false and leaves every field unchanged; otherwise it replaces the
        /// grid, rebuilds PathWorld and creates a new PathPlanner, while waypoint data loaded
        /// earlier is kept.
        /// </summary>
        public bool SetPathData(PathGridData data)
        {
            bool ret = false;
            if (data != null)
            {
                m_pathGridData = data;
                Transform trans = m_pathGridComponent.transform;
                // Puts the component at the grid origin with no rotation or scale, so world xz
                // coordinates line up with grid cells.
                trans.position = m_pathGridData.position;
                trans.rotation = Quaternion.identity;
                trans.localScale = Vector3.one;
                m_pathWorld = new PathWorld(data);
                // PathWorld has to be awake before the planner's Start receives it below.
                m_pathWorld.Awake();
                //
                m_pathGridComponent.m_version = m_pathGridData.version;
                // 显示网格的具体信息，默认不显示
                m_pathGridComponent.m_debugShow = false;
                m_pathGridComponent.m_numberOfRows = m_pathGridData.numberOfRows;
                m_pathGridComponent.m_numberOfColumns = m_pathGridData.numberOfColumns;
                // 每个代表的实际长度
                m_pathGridComponent.m_cellSize = m_pathGridData.cellSize;
                // 路径时使用，不是动态路径可不初始化，默认不将网格图打印到屏幕
                m_pathGridComponent.PathGrid.Awake(m_pathGridData.position, m_pathGridComponent.m_numberOfRows,
                                                    m_pathGridComponent.m_numberOfColumns, m_pathGridComponent.m_cellSize, false);
                //
                // 路径查找器
                m_pathPlannder = new PathPlanner();
                // The planner is sized with the two search limits declared at the top of the
                // class.
                m_pathPlannder.Awake(LightSearchSize, PreSearchSize);
                // 一次数据，会初始化一次
                m_pathPlannder.Start(m_pathWorld);

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// A failed file load passes null to SetPathData, which makes this return false.
        /// </summary>
        public bool LoadPathData(string levelName, string suffix = null)
        {
            PathGridDataRunTime data = LoadPathGridData(levelName, suffix);
            return SetPathData(data);
        }

        /// <summary>
        /// Looks for a "[WayPoint]" child under the scene objects root and builds a waypoint
        /// planner only when it has point data and a positive neighbour count; it returns true in
        /// every case, even when no planner was built.
        /// </summary>
        public bool LoadWayPointData()
        {
            Transform wayptTrans = m_owner.sceneObjectsRoot.Find("[WayPoint]");
            if (wayptTrans != null)
            {
                m_wayPointWorld = wayptTrans.GetComponent<WayPointPlanData>();
            }

            if (m_wayPointWorld != null && m_wayPointWorld.m_pointInfo != null && m_wayPointWorld.m_maxNeighborNumber > 0)
            {
                m_wayPointPlanner = new AStarPlanner();
                // 结点的数量最少是多少, 用长度算下
                m_wayPointPlanner.Awake(m_wayPointWorld.m_pointInfo.Length + 1);
                m_wayPointPlanner.Start(m_wayPointWorld);
            }
            return true;
        }

        public bool IsInDeadZone(Vector2 position, int minArea, bool skipRoot)
        {
            // Converts the position to a cell index first; PathWorld decides the dead-zone test
            // from that index.
            int index = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsInDeadZone(index, minArea, skipRoot);
        }

        public bool IsInBounds(Vector2 position)
        {
            // The by-value overloads exist so callers can pass temporaries; they pass their local
            // copy by ref to PathWorld.
            return m_pathWorld.IsInBoundsRef(ref position);
        }
        public bool IsInBounds(ref Vector2 position)
        {
            return m_pathWorld.IsInBoundsRef(ref position);
        }

        public bool IsInBounds(Vector3 position)
        {
            return m_pathWorld.IsInBoundsRef(ref position);
        }
        public bool IsInBounds(ref Vector3 position)
        {
            return m_pathWorld.IsInBoundsRef(ref position);
        }

        public bool IsBlocked(Vector2 position)
        {
            // Uses GetCellIndex, whereas the path methods map positions with GetPathNodeIndex.
            int index = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsBlocked(index);
        }

        public bool IsBlocked(Vector3 position)
        {
            int index = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsBlocked(index);
        }

        public bool IsBlocked(ref Vector2 position)
        {
            int index = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsBlocked(index);
        }

        public bool IsBlocked(ref Vector3 position)
        {
            int index = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsBlocked(index);
        }

        public int GetCellIndex(Vector2 position)
        {
            // All four overloads forward to PathWorld; the Vector3 ones pass the 3D position
            // through to PathWorld's own overload.
            return m_pathWorld.GetCellIndex(ref position);
        }

        public int GetCellIndex(Vector3 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        public int GetCellIndex(ref Vector2 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        public int GetCellIndex(ref Vector3 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        public float GetHeight(Vector3 point)
        {
            return m_pathGridData.GetHeight(ref point);
        }

        public float GetHeight(Vector2 point)
        {
            // The 2D point becomes a 3D query point with heightRangeLimit.x as its y.
            Vector3 point3d = new Vector3(point.x, m_pathGridData.heightRangeLimit.x, point.y);
            return m_pathGridData.GetHeight(ref point3d);
        }

        // xz 平面上检测
        public bool Raycast2d(Vector2 start, Vector2 end, out Vector2 hit)
        {
            // Returns true on a hit, with hit set to the hit point; CanGoDirect negates this
            // result.
            return m_pathGridData.Raycast2d(start, end, out hit);
        }
        // 射线检测，检测x从左往右检测
        public bool RaycastEx2d(Vector2 start, Vector2 end, out Vector2 hit, Func<int, int, bool, bool> func)
        {
            // The delegate is called with a cell's x, z and blocked flag and returns true to stop
            // the ray there; SmoothPath passes block_avoider.f.
            return m_pathGridData.RaycastEx2d(start, end, out hit, func);
        }

        // 找不到返回终点，终点在障碍物内直接返回障碍
        public bool CanGoDirect(Vector2 startPos, Vector2 endPos)
        {
            // An out-of-bounds end returns false at once; the start is not bounds-checked, and the
            // answer is true only when the grid raycast reports no hit.
            if (!IsInBounds(ref endPos)) 
                return false;
            Vector2 endpoint;
            return !m_pathGridData.Raycast2d(startPos, endPos, out endpoint);
        }
        public bool CanGoDirect(Vector3 startPos, Vector3 endPos)
        {
            if (!IsInBounds(ref endPos)) 
                return false;
            Vector2 endpoint;
            // Projects both points onto the xz plane, using z as the 2D y.
            return !m_pathGridData.Raycast2d(new Vector2(startPos.x, startPos.z), new Vector2(endPos.x, endPos.z), out endpoint);
        }

        //
        // 处理障碍物体，找到障碍物或者死路返回前两个的路径点
        //
        private List<Vector2> SmoothPath(List<Vector2> input, ref Vector2 endPosition)
        {
            // block_avoider is static, so these fields are the inputs f reads during each
            // RaycastEx2d below; grid is reset to null in finally even if a raycast throws.
            block_avoider.grid = m_pathWorld;
            block_avoider.endPosition = endPosition;

            Func<int, int, bool, bool> f = block_avoider.f;
            try
            {
                // The result comes from a shared pool with initial capacity half the input size.
                List<Vector2> retPath = Path2dPool.sharedInstance.Allocate(input.Count >> 1);
                int count = input.Count;
                // With zero or one input point the returned list is empty, which both callers
                // treat as no path.
                if (count > 1)
                {
                    retPath.Add(input[0]);
                    // 优化路径 最多累计走3个路径点，剩余的由下次查询继续优化
                    Vector2 start, end, hit;
                    int m = -1;
                    // From anchor i, j moves forward while start-to-input[j] is clear; the first
                    // neighbour is taken without a raycast, so each pass moves ahead at least one
                    // point. Example with points A,B,C,D where A→C is clear and A→D hits: append
                    // C, then from C take D, giving A,C,D.
                    for (int i = 0; i < count - 1; )
                    {
                        start = input[i];
                        int j = i + 1;
                        int k = i;
                        for (int step = 0; j < count && step < MaxLinkStep; step++, j++)
                        {
                            end = input[j];
                            if (j - k > 1 && RaycastEx2d(start, end, out hit, f))
                            {
                                break;
                            }
                            m = j;
                            i = j;
                        }
                        retPath.Add(input[m]);
                    }
                }
                return retPath;
            }
            finally
            {
                // 清空内存 
                block_avoider.grid = null;
            }
        }

        /// <summary>
        /// Returns null when the start or end node is blocked, when planning fails, or when fewer
        /// than two points remain after smoothing; otherwise returns a pooled list that starts at
        /// startPosition.
        /// </summary>
        private List<Vector2> FindGridPath(ref Vector2 startPosition, ref Vector2 endPosition, bool usePresearchOnly = false)
        {
            m_pathPoints2d.Clear();

            PathWorld grid = m_pathWorld;

            int startIndex = grid.GetPathNodeIndex(ref startPosition);
            if (grid.IsBlocked(startIndex))
            {
                return null;
            }

            int endIndex = grid.GetPathNodeIndex(ref endPosition);
            if (grid.IsBlocked(endIndex))
            {
                return null;
            }

            // 优化预寻路的行为判断
            float distX = MathLib.FastAbs(startPosition.x - endPosition.x);
            float distZ = MathLib.FastAbs(startPosition.y - endPosition.y);
            float v1 = distX * grid.InvCellSize + 1;
            float v2 = distZ * grid.InvCellSize + 1;
            float value = v1 * v2;
            bool preSearchOK = false;
            // The non-short-circuit | evaluates both sides, and a true usePresearchOnly always
            // forces the pre-search.
            if (value <= PreSearchSize | usePresearchOnly)
            {
                // 预寻路, 小范围有效
                m_pathPlannder.StartANewPlan(startIndex, endIndex, true);
                while (!m_pathPlannder.HasPlanCompleted())
                {
                    m_pathPlannder.Update(50);
                }
                preSearchOK = m_pathPlannder.HasPlanSucceeded();
                // 找不到可以预寻路的直接死
                if (!preSearchOK && m_pathPlannder.GetAvailableSearchNodeCount() != 0) {
                    return null;
                }
            }

            // With usePresearchOnly the full search never runs, so a failed pre-search leaves only
            // its own Solution for the steps below.
            if (!preSearchOK && !usePresearchOnly)
            {
                // 全量寻路
                m_pathPlannder.StartANewPlan(startIndex, endIndex, false);
                while (!m_pathPlannder.HasPlanCompleted())
                {
                    m_pathPlannder.Update(50);
                }
            }
            bool usePreSearch = m_pathPlannder.HasPlanSucceeded();

            // 计算小的轨迹点序列
            // 得到可行路径
            // 1 小的优化路径
            if (m_pathPlannder.Solution.Count > 0)
            {
                // 第一点有可能有问题, 检查第一点
                Vector2 lastAddPos = startPosition;
                // The exact start comes first, then node centres from the list's tail (the search
                // start) to its head; a centre within 1e-5 squared distance of the last added
                // point is skipped as a duplicate.
                m_pathPoints2d.Add(startPosition);
                List<Node> nodes = m_pathPlannder.Solution;
                for (int i = nodes.Count - 1; i >= 0; --i)
                {
                    Vector3 pos = grid.GetPathNodePos(nodes[i].Index);
                    Vector2 pos2d = new Vector2(pos.x, pos.z);
                    if ((pos2d - lastAddPos).sqrMagnitude > 1e-05f)
                    {
                        m_pathPoints2d.Add(pos2d);
                        lastAddPos = pos2d;
                    }
                }
                // 确保终点还在，
                if ((endPosition - lastAddPos).sqrMagnitude > 1e-05f)
                {
                    m_pathPoints2d.Add(endPosition);
                }
                // 平滑一下线路是否符合障碍物, 超出了则截断
                List<Vector2> smoothPath = SmoothPath(m_pathPoints2d, ref endPosition);

                if (smoothPath.Count >= 2)
                {
                    return smoothPath;
                }
            } // end optimize path

            return null;
        }

        /// <summary>
        /// Width is columns times cell size and height is rows times cell size, e.g. 100 columns of
        /// 0.5 gives 50; both are zero without grid data.
        /// </summary>
        public Vector2 Get2DSize()
        {
            Vector2 size = new Vector2(0.0f, 0.0f);
            if (m_pathGridData != null)
            {
                size.x = m_pathGridData.numberOfColumns * m_pathGridData.cellSize;
                size.y = m_pathGridData.numberOfRows * m_pathGridData.cellSize;
            }
            return size;
        }
        // 裁剪的时候使用
        public void SetBlock(int column, int row, bool block = true)
        {
            // Writes the flag straight into the grid data, outside any PathBlocker bookkeeping.
            m_pathGridData.SetBlock(column, row, block);
        }


        /// <summary>
        /// Returns whether the id is registered, calling the blocker's UpdatePathGridInfo when it
        /// is.
        /// </summary>
        public bool ResetBlockerInitStatus(int id)
        {
            PathBlocker blocker = null;
            if (m_dynamicBlockers.TryGetValue(id, out blocker))
            {
                blocker.UpdatePathGridInfo();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A found blocker is removed, disabled (which clears its cells only if it was enabled),
        /// and the caller's id is set to 0; it returns true when the id was present.
        /// </summary>
        public bool RemoveBlocker(ref int id)
        {
            PathBlocker blocker = null;
            if (m_dynamicBlockers.TryGetValue(id, out blocker))
            {
                if (m_dynamicBlockers.Remove(id))
                {
                    blocker.Disable();
                    id = 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// False when the id is unknown or the blocker is already enabled.
        /// </summary>
        public bool EnableBlocker(int id)
        {
            PathBlocker blocker = null;
            return (m_dynamicBlockers != null && m_dynamicBlockers.TryGetValue(id, out blocker)) && blocker.Enable();
        }

        /// <summary>
        /// False when the id is unknown or the blocker is not currently enabled.
        /// </summary>
        public bool DisableBlocker(int id)
        {
            PathBlocker blocker = null;
            return (m_dynamicBlockers != null && m_dynamicBlockers.TryGetValue(id, out blocker)) && blocker.Disable();
        }

        /// <summary>
        /// The new blocker only computes its covered cells; the grid is unchanged until
        /// EnableBlocker is called. An instId of 0 takes a generated id, and an id already
        /// registered returns 0 with the new blocker dropped.
        /// </summary>
        public int AddCircleBlocker(ref Vector2 center, float radius, int instId = 0)
        {
            PathBlocker blocker = PathBlocker.CreateCircle(m_pathGridData, ref center, radius, instId);
            if (!m_dynamicBlockers.ContainsKey(blocker.instId))
            {
                m_dynamicBlockers.Add(blocker.instId, blocker);
                return blocker.instId;
            }
            return 0;
        }

        /// <summary>
        /// Same registration rules as AddCircleBlocker, with an axis-aligned box shape.
        /// </summary>
        public int AddAABBBlocker(ref Vector2 center, ref Vector2 size, int instId = 0)
        {
            PathBlocker blocker = PathBlocker.CreateAABB(m_pathGridData, ref center, ref size, instId);
            if (!m_dynamicBlockers.ContainsKey(blocker.instId))
            {
                m_dynamicBlockers.Add(blocker.instId, blocker);
                return blocker.instId;
            }
            return 0;
        }

        public int AddOBBBlocker(ref Vector2 center, ref Vector2 size, ref Vector2 dir, int instId = 0)
        {
            // CreateOBB normalizes dir before building the shape; registration works as in
            // AddCircleBlocker.
            PathBlocker blocker = PathBlocker.CreateOBB(m_pathGridData,ref center, ref size, ref dir, instId);
            if (!m_dynamicBlockers.ContainsKey(blocker.instId))
            {
                m_dynamicBlockers.Add(blocker.instId, blocker);
                return blocker.instId;
            }
            return 0;
        }

        /// <summary>
        /// Draws a red cube on each blocked cell whose centre lies within the debugger's
        /// m_maxRadius of the local player; a radius of 0 or less removes the limit, and a positive
        /// radius is squared to compare against squared distances.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (m_pathGridData != null)
            {
                Vector3 position = m_pathGridData.position;
                float cs = m_pathGridData.cellSize;
                float cs_2 = m_pathGridData.cellSize * 0.5f;
                // Each cube is half a cell wide and a tenth of that tall.
                Vector3 blockSize = new Vector3(cs_2, cs_2 * 0.1f, cs_2);
                //
                Entity player = m_owner.GetLocalPlayer();
                Vector2 playerPos = new Vector2(float.MaxValue, float.MaxValue);
                if (player != null && player.transform != null)
                {
                    playerPos = player.position2d;
                }
                float maxRadius = m_debugger.m_maxRadius;
                if (maxRadius <= 0.0f)
                {
                    maxRadius = float.MaxValue;
                }
                else
                {
                    maxRadius = maxRadius * maxRadius;
                }
                if (m_debugger.m_showBlockInfo)
                {
                    Vector2 vec2 = Vector2.zero;
                    Gizmos.color = Color.red;
                    PathWorld grid = m_pathWorld;
                    for (int r = 0; r < m_pathGridData.numberOfRows; ++r)
                    {
                        for (int c = 0; c < m_pathGridData.numberOfColumns; ++c)
                        {
                            bool blocked = grid.IsBlocked(c, r);
                            float height = m_pathGridData.GetHeight_unsafe(c, r);
                            if (blocked)
                            {
                                // Cell centre in world xz: grid origin plus column or row times
                                // cell size plus half a cell.
                                vec2.x = position.x + c * cs + cs_2;
                                vec2.y = position.z + r * cs + cs_2;
                                if (MathLib.GetDistanceSq(ref vec2, ref playerPos) < maxRadius)
                                {
                                    Vector3 pos = new Vector3(vec2.x, height, vec2.y);
                                    Gizmos.DrawCube(pos, blockSize);
                                }
                            }
                        }
                    }
                }
            }
        }

        // 找出所有连续路径点
        public List<Vector2> GetPath(Vector2 startPosition, Vector2 endPosition, bool usePresearchOnly = false)
        {
            // 没有航点，直接进行传统A*
            if (m_wayPointPlanner == null)
            {
                return FindGridPath(ref startPosition, ref endPosition, usePresearchOnly);
            }

            // Below 600 squared distance (about 24.5 units) the grid path is tried first, and a
            // null result falls through to the waypoint route.
            float dr_2 = MathLib.GetDistanceSq(ref startPosition, ref endPosition);
            if (dr_2 < 600)
            {
                List<Vector2> pathPosition = FindGridPath(ref startPosition, ref endPosition, usePresearchOnly);
                if (pathPosition != null)
                {
                    return pathPosition;
                }
            }
            // startPosition => startWayIndex
            // endPosition => endWayIndex
            // startWayIndex => endWayIndex
            // endWayIndex => endPosition

            int startGridIndex = m_pathWorld.GetPathNodeIndex(ref startPosition);
            // Start and end are mapped to path nodes and must both be unblocked before any
            // waypoint is chosen.
            if (m_pathWorld.IsBlocked(startGridIndex))
            {
                return null;
            }

            int endGridIndex = m_pathWorld.GetPathNodeIndex(ref endPosition);
            if (m_pathWorld.IsBlocked(endGridIndex))
            {
                return null;
            }

            int startWayIndex = m_wayPointWorld.GetNearestIndexBypos(ref startPosition);
            int endWayIndex = m_wayPointWorld.GetNearestIndexBypos(ref endPosition);

            // GetNearestIndexBypos returns -1 when no waypoint fits, and then there is no route.
            if (startWayIndex == -1 || endWayIndex == -1)
            {
                return null;
            }

            // The cell under the end waypoint must be free, because the last grid leg starts from
            // it.
            int endWayGridIndex = m_pathWorld.GetPathNodeIndex(ref m_wayPointWorld.m_pointInfo[endWayIndex].pos);
            if (m_pathWorld.IsBlocked(endWayGridIndex))
            {
                return null;
            }

            List<Vector2> pathPoints = m_pathPoints2d;
            pathPoints.Clear();

            // startPosition => startWayIndex
            m_orderedStartWaypoints.Clear();
            pathPoints.Add(startPosition);
            int startWayGridIndex = m_pathWorld.GetPathNodeIndex(m_wayPointWorld.m_pointInfo[startWayIndex].pos);
            // If the nearest start waypoint's cell is blocked or unreachable, up to three nearest
            // waypoints are tried, skipping the first choice, and the list is rebuilt from
            // startPosition for each try.
            if (m_pathWorld.IsBlocked(startWayGridIndex) || !GetGridPath(startGridIndex, startWayGridIndex, pathPoints))
            {
                m_orderedStartWaypoints.Clear();
                m_wayPointWorld.GetNearestTopNIndexBypos(ref startPosition, ref m_orderedStartWaypoints, 3);
                bool isSucceed = false;
                for(int i=0; i<m_orderedStartWaypoints.Count; ++i)
                {
                    int validStartWayIndex = m_orderedStartWaypoints[i].Value;
                    if (validStartWayIndex == startWayIndex)
                        continue;
                    startWayIndex = validStartWayIndex;
                    startWayGridIndex = m_pathWorld.GetPathNodeIndex(ref m_wayPointWorld.m_pointInfo[validStartWayIndex].pos);
                    if (m_pathWorld.IsBlocked(startWayGridIndex))
                        continue;
                    pathPoints.Clear();
                    pathPoints.Add(startPosition);
                    if (GetGridPath(startGridIndex, startWayGridIndex, pathPoints))
                    {
                        isSucceed = true;
                        break;
                    }
                }
                if(!isSucceed)
                    return null;
            }

            // startWayIndex => endWayIndex
            int ret = GetWayPointPath(startWayIndex, endWayIndex, pathPoints);
            if (ret == 1)
            {
                return null;
            }
            if (ret == 0 && !GetGridPath(endWayGridIndex, endGridIndex, pathPoints))
            {
                return null;
            }

            // Unlike FindGridPath, the list here ends at a node centre rather than the exact
            // endPosition.
            List<Vector2> smoothPath = SmoothPath(pathPoints, ref endPosition);
            if (smoothPath.Count >= 2)
            {
                return smoothPath;
            }

            return null;
        }

        /// <summary>
        /// Runs a full search to completion in steps of 100 and appends node centres from start to
        /// end without clearing the list first; on failure nothing is appended and it returns
        /// false.
        /// </summary>
        public bool GetGridPath(int startIndex, int endIndex, List<Vector2> pathPosition)
        {
            m_pathPlannder.StartANewPlan(startIndex, endIndex, false);
            while (!m_pathPlannder.HasPlanCompleted())
            {
                m_pathPlannder.Update(100);
            }
            if (!m_pathPlannder.HasPlanSucceeded())
            {
                return false;
            }

            // 转换节点
            List<Node> nodes = m_pathPlannder.Solution;
            // 列表尾部为寻路的开始, 遍历顺序为由开始结点至终点
            for (int i = nodes.Count - 1; i >= 0; --i)
            {
                Vector3 point = m_pathWorld.GetPathNodePos(nodes[i].Index);
                pathPosition.Add(new Vector2(point.x, point.z));
            }

            return true;
        }

        /// <summary>
        /// Returns 0 on success, 1 when either waypoint is isolated or the graph has no route, and
        /// 2 when a waypoint without the IngnoredBlocks flag cannot be reached in a straight line
        /// from the previous point; with 2, waypoints added before it stay in the list.
        /// </summary>
        public int GetWayPointPath(int startIndex, int endIndex, List<Vector2> pathPosition)
        {
            if (m_wayPointWorld.IsNodeBlocked(startIndex))
            {
                LogFile.Instance.LogError("路点ID=：{0}是孤立路点", startIndex.ToString());
                return 1;
            }
            if (m_wayPointWorld.IsNodeBlocked(endIndex))
            {
                LogFile.Instance.LogError("路点ID=：{0}是孤立路点", endIndex.ToString());
                return 1;
            }

            m_wayPointPlanner.StartANewPlan(startIndex, endIndex, false);
            while (!m_wayPointPlanner.HasPlanCompleted())
            {
                m_wayPointPlanner.Update(100);
            }
            if (!m_wayPointPlanner.HasPlanSucceeded())
            {
                LogFile.Instance.LogError("路点编辑有问题, 起始路点和终点路点不连通！！！");
                return 1;
            }

            Vector2 position2d = Vector2.zero;
            // 转换节点
            WayPointNode[] infos = m_wayPointWorld.m_pointInfo;
            List<Node> nodes = m_wayPointPlanner.Solution;
            for (int i = nodes.Count - 1; i >= 0; --i)
            {
                WayPointNode info = infos[nodes[i].Index];
                Vector3 position = info.pos;
                position2d.x = position.x;
                position2d.y = position.z;
                if ((info.flags & WayPointFlag.IngnoredBlocks) == 0)
                {
                    // The previous point is passed as the end argument, so it is the one
                    // CanGoDirect checks for bounds.
                    if (!this.CanGoDirect(position2d, pathPosition[pathPosition.Count - 1]))
                    {
                        return 2;
                    }
                }
                pathPosition.Add(position2d);
            }

            return 0;
        }

        /// <summary>
        /// Static state read by f; SmoothPath sets grid and endPosition before raycasting and
        /// clears grid afterwards.
        /// </summary>
        private static class block_avoider
        {
            internal static Vector2 endPosition = Vector2.zero;
            internal static PathWorld grid = null;
            internal static Func<int, int, bool, bool> f = (int x, int z, bool isblock) =>
            {
                // A blocked cell always stops the ray; any other cell stops it when its |dx|+|dz|
                // from endPosition is over 2 and its weight is over AvoidWeight. With endPosition
                // (10,10), cell (15,10) at weight 5 stops the ray, while cell (11,10) stops it
                // only if blocked.
                bool blockpo = MathLib.FastAbs(endPosition.x - x) + MathLib.FastAbs(endPosition.y - z) > 2;
                return isblock || blockpo && grid.GetWeight_Unsafe(x, z) > AvoidWeight;
            };
        }

    }
}
