/*
 * Keeps a per-cell walkability grid over the cell layout of the sibling PathGridComponent,
 * combining a baked grid, per-cell user overrides and a derived neighbour-blocking weight.
 * UpdatePathGridData or ResetBakedData sizes the arrays to the grid's rows and columns and fills
 * them as passable. SetUerBlockFlag edits overrides, and MergeOutput folds bake plus overrides
 * into the merged grid, then recomputes every weight. IsBlockPassable and CalBlockWeight read only
 * the merged grid and treat cells outside the grid as blocked, and OnDrawGizmos draws the chosen
 * layers as cubes in the scene. All arrays are indexed [row, column].
 */
using UnityEngine;

[RequireComponent(typeof(PathGridComponent))]
public class PathBlockComponent : MonoBehaviour
{
    /// <summary>
    /// Per-cell user override: None keeps the baked value, AddBlock forces the cell blocked and
    /// RemoveBlock forces it walkable, whatever the bake says.
    /// </summary>
    public enum UserPathFlag : byte
    {
        None = 0,
        AddBlock = 1,
        RemoveBlock = 2,
    };

    public const int DefaultWeightRadius = 1;

    /// <summary>
    /// Fetched again in Start, ResetBakedData and UpdatePathGridData; its row and column counts
    /// bound every loop and index check here, so the arrays must match them before the other
    /// methods run.
    /// </summary>
    public PathGridComponent m_gird = null;

    //烘焙面板数据 Start
    public int numberOfRows { get; set; }
    public int numberOfColumns { get; set; }
    //高度裁剪范围，用于误差矫正
    public float m_bakeHeightRangeMin = -10.0f;
    public float m_bakeHeightRangeMax = 100.0f;
    //权重计算半径，修改该参数会自动以该半径重新计算权重
    public int m_weightRadius = DefaultWeightRadius;
    public int weightRadius
    {
        get { return m_weightRadius; }
        // Zero, negative or above 80 falls back to 1, so setting 0 or 81 gives 1 while 80 is kept.
        // The setter only stores the radius; weights change when MergeOutput or
        // UpdateWeightPathGridData next runs.
        set
        {
            m_weightRadius = value;

            //check radius,半径不能为负数，也不能过大
            if (m_weightRadius <= 0 || m_weightRadius > 80)
                m_weightRadius = DefaultWeightRadius;
        }
    }
		
    //烘焙面板数据 End

    //编辑面板数据 Start
    public bool m_showWeightInfo = false;//是否显示权重信息
    public bool m_showBakeInfo = true;//是否显示烘焙信息
    public bool m_showUserBlockInfo = true;//是否显示自定义信息
    public bool m_showMergedInfo = false;//是否显示最终合并结果
    public bool m_showBlockInfo = false;//是否显示阻挡信息
    public float m_maxEditorViewDistance = 160.0f;

    //编辑面板数据 End

    //winform数据 Start
    public bool[,] m_bakePathGridOutput = null;
    /// <summary>
    /// Grid read by IsBlockPassable and CalBlockWeight; true means walkable.
    /// </summary>
    public bool[,] m_mergedPathGrid = null;
    /// <summary>
    /// Per cell, the count of blocked cells within m_weightRadius as returned by CalBlockWeight.
    /// </summary>
    public byte[,] m_mergedWeightPathGrid = null;
    public float[,] m_heightMap = null;
    public UserPathFlag[,] m_userPathGridOutput = null;
    //winform数据 End

    #region Editor

    public void Awake()
    {

    }

    void Start()
    {
        m_gird = gameObject.GetComponent<PathGridComponent>();
        // Zeroing the recorded size makes the next ResetBakedData see a size change whenever the
        // grid has a nonzero row or column count, so it takes the full UpdatePathGridData path.
        this.numberOfRows = 0;
        this.numberOfColumns = 0;

        //使上层不改变烘焙的参数
        m_bakeHeightRangeMin = m_bakeHeightRangeMin + transform.position.y;
        m_bakeHeightRangeMax = m_bakeHeightRangeMax + transform.position.y;
    }

    //设置自定扩展占有的阻挡点
    public void SetUerBlockFlag(int column, int row, UserPathFlag flag = UserPathFlag.AddBlock)
    {
        // Out-of-range coordinates are ignored; the method takes column first but stores at [row,
        // column].
        if (row < 0 || row >= m_gird.m_numberOfRows)
            return;

        if (column < 0 || column >= m_gird.m_numberOfColumns)
            return;

        m_userPathGridOutput[row, column] = flag;
    }

    //合并烘焙与自定义数据 输出到场景
    public void MergeOutput()
    {
        // Guarded only on the merged grid; the user and bake grids are read without checks, so
        // they must already exist at the grid size. Example: a baked false cell with None stays
        // blocked, with RemoveBlock it becomes walkable.
        if (m_mergedPathGrid != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; ++i)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                {
                    switch (m_userPathGridOutput[i, j])
                    {
                        case UserPathFlag.None:
                            m_mergedPathGrid[i, j] = m_bakePathGridOutput[i, j];
                            break;
                        case UserPathFlag.AddBlock:
                            m_mergedPathGrid[i, j] = false;
                            break;
                        case UserPathFlag.RemoveBlock:
                            m_mergedPathGrid[i, j] = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Weights are derived from the merged grid, so they are recomputed only after every
            // cell has been merged.
            UpdateWeightPathGridData();
        }
    }

    //清理烘焙数据
    public void ClearBakedData()
    {
        // The merged grid and weights keep their old values until MergeOutput runs again.
        if (m_bakePathGridOutput != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; ++i)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                {
                    m_bakePathGridOutput[i, j] = true;
                }
            }
        }
    }

    //清理自定义数据
    public void ClearUserData()
    {
        // Checks the bake grid but writes the user and merged grids too; the result equals a
        // MergeOutput with no overrides, except that weights are not recomputed.
        if (m_bakePathGridOutput != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; ++i)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                {
                    m_userPathGridOutput[i, j] = UserPathFlag.None;
                    m_mergedPathGrid[i, j] = m_bakePathGridOutput[i, j];
                }
            }
        }
    }

    //清理合并后结果
    public void ClearMergedData()
    {
        // Leaves bake and override data untouched, so a later MergeOutput rebuilds the merged grid
        // from them.
        if (m_bakePathGridOutput != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; ++i)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                {
                    m_mergedPathGrid[i, j] = true;
                }
            }
        }
    }

    //Reset数据
    public void ResetBakedData()
    {
        // With an unchanged size the else branch allocates fresh bake, merged and height arrays
        // but keeps the user overrides; heights start at 0 there, while UpdatePathGridData fills
        // them with float.MinValue. If the component is missing, the bake and merged grids stay
        // null.
        m_mergedPathGrid = null;
        m_bakePathGridOutput = null;
        m_gird = gameObject.GetComponent<PathGridComponent>();
        if (m_gird != null)
        {
            // The size fields are updated before UpdatePathGridData runs, so the comparison inside
            // it sees no change.
            bool update = numberOfRows != m_gird.m_numberOfRows || numberOfColumns != m_gird.m_numberOfColumns;
            numberOfColumns = m_gird.m_numberOfColumns;
            numberOfRows = m_gird.m_numberOfRows;
            if (update)
            {
                UpdatePathGridData();
            }
            else
            {
                m_bakePathGridOutput = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
                m_mergedPathGrid = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
                m_heightMap = new float[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
                for (int i = 0; i < m_gird.m_numberOfRows; ++i)
                {
                    for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                    {
                        m_bakePathGridOutput[i, j] = true;
                        m_mergedPathGrid[i, j] = true;
                    }
                }
            }
        }
    }

    //更新PathGrid数据
    public void UpdatePathGridData()
    {
        // Discards all arrays and reallocates them at the current grid size, clearing user
        // overrides as well; the weight grid is left alone and resizes itself when next computed.
        m_bakePathGridOutput = null;
        m_mergedPathGrid = null;
        m_userPathGridOutput = null;
        m_gird = gameObject.GetComponent<PathGridComponent>();
        if (m_gird != null)
        {
            bool reset = numberOfRows != m_gird.m_numberOfRows || numberOfColumns != m_gird.m_numberOfColumns;
            numberOfColumns = m_gird.m_numberOfColumns;
            numberOfRows = m_gird.m_numberOfRows;

            m_bakePathGridOutput = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            m_userPathGridOutput = new UserPathFlag[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            m_heightMap = new float[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            m_mergedPathGrid = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            for (int i = 0; i < m_gird.m_numberOfRows; ++i)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                {
                    m_bakePathGridOutput[i, j] = true;
                    m_userPathGridOutput[i, j] = UserPathFlag.None;
                    m_mergedPathGrid[i, j] = true;
                    m_heightMap[i, j] = float.MinValue;
                }
            }
        }
    }
    #endregion

    #region util

    //check block can walk
    public bool IsBlockPassable(int rowPos, int columnPos)
    {
        bool passable = true;

        // Cells outside the grid count as blocked, which gives border cells extra weight in
        // CalBlockWeight.
        if (rowPos < 0 || columnPos < 0 || rowPos >= m_gird.m_numberOfRows || columnPos >= m_gird.m_numberOfColumns)
            passable = false;
        else
        {
            passable = m_mergedPathGrid[rowPos, columnPos];
        }

        return passable;
    }

    //计算某个地图节点的评价值
    public byte CalBlockWeight(int rowPos, int columnPos, int nCalRange)
    {
        // Counts blocked cells in the (2r+1) by (2r+1) square centred on the cell, excluding the
        // centre. Example: with r = 1 at (0,0), five of the eight neighbours lie outside the grid,
        // so the weight is at least 5 even on open ground.
        byte nBlockNum = 0;
        int nRowStart = rowPos - nCalRange;
        int nColumnStart = columnPos - nCalRange;
        int nRowEnd = rowPos + nCalRange;
        int nColumnEnd = columnPos + nCalRange;

        int nTotalIterNum = 0;
        int nIterGridNum = 0;
        for (int rowIter = nRowStart; rowIter <= nRowEnd; ++rowIter)
        {
            for (int columnIter = nColumnStart; columnIter <= nColumnEnd; columnIter++)
            {
                nIterGridNum++;
                if (rowIter != rowPos || columnIter != columnPos)
                {
                    nTotalIterNum++;
                    if (!IsBlockPassable(rowIter, columnIter))
                    {
                        nBlockNum++;
                    }
                }
            }
        }

        // The square's area, 9 for r = 1, must equal the number of cells visited, centre included.
        DebugHelper.Assert(nIterGridNum == (nRowEnd - nRowStart + 1) * (nColumnEnd - nColumnStart + 1),
                "check code error");

        return nBlockNum;
    }

    /// <summary>
    /// Recomputes one cell's weight; neighbours within the radius also read this cell but are not
    /// refreshed by this call.
    /// </summary>
    public void UpdateWeightPathGridData(int rowPos, int columnPos)
    {
        if (m_mergedWeightPathGrid == null || m_mergedWeightPathGrid.GetLength(0) != m_gird.m_numberOfRows || m_mergedWeightPathGrid.GetLength(1) != m_gird.m_numberOfColumns)
        {
            // Allocated on first use and again whenever the grid size has changed.
            m_mergedWeightPathGrid = new byte[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
        }

        // The allocation above happens even when the position is out of range.
        if (rowPos < 0 || columnPos < 0 || rowPos >= m_gird.m_numberOfRows || columnPos >= m_gird.m_numberOfColumns)
            return;
        else
        {
            m_mergedWeightPathGrid[rowPos, columnPos] = CalBlockWeight(rowPos, columnPos, m_weightRadius);
        }
    }

    /// <summary>
    /// Visits rows × columns × (2r+1)² cells, for example 90,000 for a 100 by 100 grid at r = 1.
    /// </summary>
    public void UpdateWeightPathGridData()
    {
        if (m_mergedWeightPathGrid == null || m_mergedWeightPathGrid.GetLength(0) != m_gird.m_numberOfRows || m_mergedWeightPathGrid.GetLength(1) != m_gird.m_numberOfColumns)
        {
            m_mergedWeightPathGrid = new byte[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
        }

        for (int i = 0; i < m_gird.m_numberOfRows; ++i)
        {
            for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
            {
                m_mergedWeightPathGrid[i, j] = CalBlockWeight(i, j, m_weightRadius);
            }
        }
    }
    #endregion

    #region Debug

    //获得场景视角相机
    static Camera GetSceneViewCamera()
    {
        // As shown it returns null, so OnDrawGizmos has no viewer and CheckVisible lets every cell
        // through.
        return null;
    }

    /// <summary>
    /// A null viewer passes every position; otherwise positions behind the viewer, where the dot
    /// product with its forward vector is negative, or farther than m_maxEditorViewDistance fail.
    /// </summary>
    bool CheckVisible(Transform viewer, ref Vector3 pos)
    {
        //check pos visible
        if (viewer != null)
        {
            Vector3 forward = viewer.forward;
            Vector3 sub = pos - viewer.position;

            float viewTest = MathLib.VectorDot(ref forward, ref sub);
            if (viewTest < 0.0f)
            {
                return false;
            }

            //check distance
            if (sub.sqrMagnitude > m_maxEditorViewDistance * m_maxEditorViewDistance)
            {
                return false;
            }
        }
        return true;
    }

    public void OnDrawGizmos()
    {
        if (m_gird != null)
        {
            Vector3 basePos = transform.position;
            // Cubes are three quarters of a cell wide and a tenth of that tall, e.g. 0.75 by 0.075
            // for a cell size of 1.
            float boyType = m_gird.m_cellSize * 0.75f;
            Vector3 blockSize = new Vector3(boyType, boyType / 10.0f, boyType);

            Camera cam = GetSceneViewCamera();
            Transform viewer = null;
            if (cam != null)
            {
                viewer = cam.transform;
            }
            //不显示烘焙和编辑数据
            if (m_showBlockInfo)
            {
                // Draws in red the cells MergeOutput would block, computed from bake and overrides
                // directly, so it shows them even when the merged grid is out of date.
                if (m_userPathGridOutput != null)
                {
                    for (int i = 0; i < m_gird.m_numberOfRows; ++i)
                    {
                        for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                        {
                            if (m_userPathGridOutput[i, j] == UserPathFlag.AddBlock ||
                                (m_bakePathGridOutput[i, j] == false && m_userPathGridOutput[i, j] != UserPathFlag.RemoveBlock))
                            {
                                // Column j maps to x and row i to z at the cell centre, with y
                                // from the height map: cell size 2 at i = 1, j = 3 gives base.x +
                                // 7 and base.z + 3.
                                Vector3 drawPos = new Vector3(basePos.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f, m_heightMap[i, j], basePos.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f);

                                if (CheckVisible(viewer, ref drawPos))
                                {
                                    Gizmos.color = Color.red;
                                    Gizmos.DrawCube(drawPos, blockSize);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
              
            // Each enabled layer draws in turn in the same cell, later ones over earlier: baked
            // blocks yellow, overrides magenta or green, merged blocks red, weights cyan.
            for (int i = 0; i < m_gird.m_numberOfRows; ++i)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; ++j)
                {
                    if (m_showBakeInfo && m_bakePathGridOutput != null && m_bakePathGridOutput[i, j] == false)
                    {
                        Vector3 drawPos = new Vector3(basePos.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f, m_heightMap[i, j], basePos.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f);
                        if (CheckVisible(viewer, ref drawPos))
                        {
                            Gizmos.color = Color.yellow;
                            Gizmos.DrawCube(drawPos, blockSize);
                        }
                    }

                    // Casting to byte and testing above zero selects AddBlock and RemoveBlock
                    // alike.
                    if (m_showUserBlockInfo && m_userPathGridOutput != null && (byte)m_userPathGridOutput[i, j] > 0)
                    {
                        Vector3 drawPos = new Vector3(basePos.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f, m_heightMap[i, j], basePos.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f);

                        if (CheckVisible(viewer, ref drawPos))
                        {
                            if (m_userPathGridOutput[i, j] == UserPathFlag.AddBlock)
                            {
                                Gizmos.color = Color.magenta;
                            }
                            else if (m_userPathGridOutput[i, j] == UserPathFlag.RemoveBlock)
                            {
                                Gizmos.color = Color.green;
                            }
                            Gizmos.DrawCube(drawPos, blockSize);
                        }
                    }

                    if (m_showMergedInfo && m_mergedPathGrid != null && m_mergedPathGrid[i, j] == false)
                    {
                        Vector3 drawPos = new Vector3(basePos.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f, m_heightMap[i, j], basePos.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f);

                        if (CheckVisible(viewer, ref drawPos))
                        {
                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(drawPos, blockSize);
                        }
                    }

                    if (m_showWeightInfo && m_mergedWeightPathGrid != null)
                    {
                        // The largest weight is the square's cell count minus the centre, 8 for r
                        // = 1; a weight of 4 gives ratio 0.5, and multiplying the Unity color
                        // scales alpha as well as the colour channels.
                        int maxWeight = (m_weightRadius * 2 + 1) * (m_weightRadius * 2 + 1) - 1;

                        float nWeightRatio = (float)(m_mergedWeightPathGrid[i, j]) / (float)maxWeight;

                        // Cells with no blocked neighbours draw nothing.
                        if (nWeightRatio != 0)
                        {
                            Vector3 drawPos = new Vector3(basePos.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f, m_heightMap[i, j], basePos.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f);

                            if (CheckVisible(viewer, ref drawPos))
                            {
                                Gizmos.color = Color.cyan * nWeightRatio;
                                Gizmos.DrawCube(drawPos, blockSize);
                            }
                        }
                    }
                }
            }
            }
        }
    }
    #endregion //debug
}
