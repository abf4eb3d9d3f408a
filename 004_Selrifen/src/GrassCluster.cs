/*
 * An editor tool for painting grass onto a square area. The area is split into a grid of cells.
 * Sample marks the cells inside a circular brush and places a prefab on the surface below each new
 * cell, or it clears cells and destroys the instances near them. Prefabs come from the static
 * _patterns pool, which every cluster shares, and GenNextSampleRandom picks one by weight; a
 * cell's type stores that pick plus one, so 0 means empty. ForeachCell first runs CheckGrid to
 * size the cell array, then passes each cell and its world center by reference to a callback;
 * OnDrawGizmos, ClearGridWeight and Sample all work through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

using CalraBex;
using SystemEX;

[ExecuteInEditMode]
public class GrassCluster : MonoBehaviour
{
    /// <summary>
    /// These are bit flags tested with &amp;. When both are set, OnDrawGizmos treats the cluster as
    /// Selected.
    /// </summary>
    public enum EditorStatus
    {
        None = 0,
        Active = 0x1,
        Selected = 0x2,
    }

    /// <summary>
    /// A type of 0 means empty; any other type is a _patterns index plus one. A weight above zero
    /// draws a gizmo sphere whose alpha is half the weight.
    /// </summary>
    public struct GrassInfo
    {
        public float weight;
        public int type;
    }

    /// <summary>
    /// probability is a weight. It is compared against the running sum over all patterns, so it is
    /// not a percentage by itself.
    /// </summary>
    public class Pattern
    {
        public bool expand = false;
        public GameObject objref;
        [Range(0, 100)]
        public int probability = 50;

        public int index = -1;
        public Pattern(int i)
        {
            index = i;
        }
    }

    /// <summary>
    /// Holds the last index returned and is shared by all clusters. It is -1 before any pick or
    /// when the pool is empty, and the redraw loop compares each new pick against it.
    /// </summary>
    static int _randomChoose = -1;
    public static List<Pattern> _patterns = new List<Pattern>(); //使用总权重来判断概率,防止出现多个Pattern的权重和不等于100的情况!权重越大出现的概率越高!

    //当池为空/池中只有一种Pattern 时，则每次概率都为1   ///// 0 表示还没生成，-1 表示没有要生成的
    public static int GenNextSampleRandom()
    {
        if (_patterns == null || _patterns.Count == 0)
        {
            _randomChoose = -1; //没有配置需要生成的prefab
            return _randomChoose;
        }

        if (1 == _patterns.Count)
        {
            _randomChoose = 0;
            return _randomChoose;
        }
        
        // Example with weights 30 and 70: totalProbability is 100 and randomValue is in 0..99. The
        // second loop stops at the first index whose running sum acc reaches randomValue, so 25
        // picks index 0 (acc 30) and 60 picks index 1 (acc 100).
        int totalProbability = 0, length = _patterns.Count, index = 0, nonZeroCount = 0;
        // Redraws until the index differs from the previous pick, so the same pattern never comes
        // twice in a row while two or more patterns have a nonzero probability. Otherwise the
        // first draw is kept.
        do
        {
            totalProbability = 0;
            nonZeroCount = 0;
            for (index = 0; index < length; ++index)
            {
                totalProbability += _patterns[index].probability;
                if (_patterns[index].probability > 0)
                    ++nonZeroCount;
            }

            // Random.Range with int arguments excludes the upper bound, so randomValue is below
            // totalProbability and the scan stops at or before the last pattern. With all weights
            // zero, both values are 0 and index 0 is taken.
            int randomValue = Random.Range(0, totalProbability);
            int acc = 0;
            for (index = 0; index < length; index++)
            {
                acc += _patterns[index].probability;
                if (randomValue <= acc)
                {
                    break;
                }
            }
        } while (_randomChoose == index && nonZeroCount > 1);

        _randomChoose = index;
        return _randomChoose;
    }

    /// <summary>
    /// This is the side length of the square area. The grid has (int)(m_tileAreaSize / m_gridSize)
    /// cells per side; for example, 10 / 0.5 gives a 20x20 grid.
    /// </summary>
    [Range(1, 10)]
    public float m_tileAreaSize = 10.0f;//NxN
    [Range(0.25f, 10)]
    public float m_gridSize = 0.1f;
    [Range(1, 10)]
    public float m_brushSize = 1;
    [Range(0.01f, 1)]
    public float m_intensity = 0.1f;

    [Range(0.1f, 10)]
    public float m_maxGrassHeight = 1;
    [Range(0.1f, 10)]
    public float m_minGrassHeight = 1;
    /// <summary>
    /// A negative value keeps Sow's instances at the prefab's own rotation. A value of 0 or more
    /// turns each instance about Y by a random angle around this value.
    /// </summary>
    [Range(0, 360)]
    public int m_facing = -1;
    [Range(0, 180)]
    public int m_randomFacingDelta = 180;

    [HideInInspector]
    public EditorStatus m_editorStatus;

    /// <summary>
    /// Indexed as [row, column], with rows along Z and columns along X, which matches ForeachCell.
    /// </summary>
    private GrassInfo[,] m_grassInfo; //也就是cell,一个cell存放着cell的数据和一定量的草数据对象

    /// <summary>
    /// Set from the grid size in Start. CheckGrid rebuilds the array whenever the current count
    /// differs from this value.
    /// </summary>
    private int m_lastGridSize = -1;

    public void Awake()
    {
        // Unity strips objects tagged EditorOnly from player builds, so the cluster object is left
        // out of builds.
        transform.gameObject.tag = "EditorOnly";
    }

    public void Start()
    {
        m_lastGridSize = (int)(m_tileAreaSize / m_gridSize);
    }

    public void OnDestroy()
    {

    }

    public Plane GetPlane()
    {
        return new Plane(Vector3.up, transform.position);
    }

    public Vector3 GetCenter()
    {
        // The origin is the area's minimum X/Z corner, so the center is half a side away on both
        // axes. For example, origin (2,0,3) with side 10 gives (7,0,8).
        var a = transform.position;
        var b = a + new Vector3(1, 0, 1) * m_tileAreaSize;
        return (a + b) * 0.5f;
    }

    public void OnDrawGizmos()
    {
        var oldColor = Gizmos.color;
        {
            var newColor = oldColor;

            if ((m_editorStatus & EditorStatus.Selected) != 0)
            {
                newColor = Color.green;
                newColor.a = 0.75f;
            }
            else if ((m_editorStatus & EditorStatus.Active) != 0)
            {
                newColor = Color.yellow;
                newColor.a = 0.5f;
            }
            else
            {
                newColor = Color.gray;
                newColor.a = 0.25f;
            }

            try
            {
                Gizmos.color = newColor;
                var a = transform.position; // vec3
                var b = a + new Vector3(1, 0, 1) * m_tileAreaSize; // vec3
                float maxZ = a.z + m_tileAreaSize;
                float maxX = a.x + m_tileAreaSize;
                // Each direction gets dLeng + 1 lines because the loops include the far edge. Side
                // 10 with cell 0.5 gives 21 lines each way.
                float dLeng = m_tileAreaSize / m_gridSize;
                //farward and backward lines
                for (int i = 0; i <= dLeng; i++)
                {
                    float z = a.z + i * m_gridSize;
                    var begin = new Vector3(a.x, a.y, z);
                    var e = new Vector3(maxX, a.y, z);
                    Gizmos.DrawLine(begin, e);
                }
                //左右两边的线条
                for (int i = 0; i <= dLeng; i++)
                {
                    float x = a.x + i * m_gridSize;
                    var begin = new Vector3(x, a.y, a.z);
                    var e = new Vector3(x, a.y, maxZ);
                    Gizmos.DrawLine(begin, e);
                }
                //enclose片区!
                if (m_editorStatus != 0)
                {
                    b = a + new Vector3(m_tileAreaSize, m_maxGrassHeight, m_tileAreaSize);
                    Gizmos.DrawWireCube((a + b) * 0.5f, new Vector3(m_tileAreaSize, m_maxGrassHeight, m_tileAreaSize));
                }

                //画小球(每个cell对应的球)
                ForeachCell((ref Vector3 pos, ref GrassInfo cell) =>
                {
                    if (cell.weight > 0)
                    {
                        var col = Gizmos.color;
                        col = (cell.type != 0) ? Color.green : Color.grey;
                        col.a = cell.weight * 0.5f;
                        Gizmos.color = col;
                        // The sphere radius is 5% of the cell size, held within 0.01 to 0.25. A
                        // cell of 0.1 gives 0.005, which is raised to 0.01.
                        Gizmos.DrawSphere(pos, Mathf.Clamp(m_gridSize * 0.05f, 0.01f, 0.25f));
                    }
                });
            }
            finally
            {
                // The color is restored in finally so that an exception while drawing does not
                // leave the tinted color set for other gizmo code.
                Gizmos.color = oldColor;
            }
        }
    }

    public void LateUpdate()
    {
        CheckGrid(); //GrassCluster CheckGrid 对物体本身的尺寸大小检查 ,防止出现有cell/节点但是大小设置出现错误的情况
    }

    private void CheckGrid()
    {
        int newGridSize = (int)(m_tileAreaSize / m_gridSize);
        if (newGridSize != m_lastGridSize || m_grassInfo == null)
        {
            var newGrid = new GrassInfo[newGridSize, newGridSize];
            if (m_grassInfo != null)
            {
                // The grid is square, so the old side length is the square root of Length. Only
                // the overlapping min(old, new) square is copied: shrinking drops cells past the
                // new edge, and growing leaves the new cells empty.
                int n = (int)System.Math.Sqrt(m_grassInfo.Length); //  copy before resize
                n = Math.Min(n, newGridSize);
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        newGrid[i, j] = m_grassInfo[i, j];
                    }
                }
            }

            m_grassInfo = newGrid;
        }
    }

    private void ForeachCell(Action_ByRef<Vector3, GrassInfo> func)
    {
        CheckGrid();

        var length = (int)(m_tileAreaSize / m_gridSize);
        if (m_grassInfo != null && func != null)
        {
            var p = transform.position;
            // p is the first cell's center, half a cell in from the origin on X and Z. pos is
            // reused and passed by ref; X and Z are rewritten before each call, but Y is not.
            p.x += m_gridSize * 0.5f;
            p.z += m_gridSize * 0.5f;

            var pos = Vector3.zero;
            pos.y = p.y;
            for (var y = 0; y < length; ++y)
            {
                pos.z = p.z + (y * m_gridSize);
                for (var x = 0; x < length; ++x)
                {
                    pos.x = p.x + (x * m_gridSize);
                    // Indexing [y, x] puts the Z rows first, matching the layout of m_grassInfo.
                    func(ref pos, ref m_grassInfo[y, x]);
                }
            }
        }
    }

    public void ClearGridWeight()
    {
        // Zeroes every cell and destroys the instances near typed cells. It then destroys every
        // remaining child, including children that Sow did not place.
        ForeachCell(delegate (ref Vector3 pos, ref GrassInfo cell)
        {
            cell.weight = 0;
            if (cell.type != 0)
            {
                cell.type = 0;
                UnSow(pos);
            }
        });

        var t = this.transform;
        int childCount = t.childCount;
        List<Transform> all = null;
        // Children are collected first and destroyed afterwards, because DestroyImmediate removes
        // a child at once and would shift the indices that GetChild walks.
        for (int i = 0; i < childCount; i++)
        {
            var cg = t.GetChild(i);
            if (cg != null)
            {
                all = all ?? new List<Transform>();
                all.Add(cg);
            }
        }

        if (all != null)
        {
            all.ForEach(x =>
            {
                DestroyImmediate(x.gameObject);
            });
        }
    }

    private void Sow(Vector3 pos, int type)
    {
        // type is a pattern index plus one, so 0 and values past the pool's end instantiate
        // nothing.
        var index = type - 1;
        if (_patterns != null && _patterns.Count > 0
            && index >= 0 && index < _patterns.Count)
        {
            var prefab = _patterns[index].objref;
            if (prefab != null)
            {
                var grass = Instantiate(prefab) as GameObject;
                grass.name = prefab.name;

                // Parenting the instance to the cluster is how UnSow and ClearGridWeight find it
                // later among the children.
                grass.transform.parent = transform;
                grass.transform.position = Vector3.zero;

                if (m_facing >= 0)
                    grass.transform.rotation = Quaternion.AngleAxis(Random.Range(m_facing - m_randomFacingDelta, m_facing + m_randomFacingDelta), Vector3.up);

                grass.transform.position = pos;
            }
        }
    }

    private void UnSow(Vector3 pos)
    {
        //uninstantiate
        var t = this.transform;
        int childCount = t.childCount;
        List<Transform> all = null;
        // Destroys each child whose XZ position lies within half a cell of pos, comparing squared
        // values. A 0.5 cell gives a 0.25 radius, compared as 0.0625. Height is ignored.
        float half_size = m_gridSize * 0.5f;
        for (int i = 0; i < childCount; i++)
        {
            var cg = t.GetChild(i);
            if (cg != null)
            {
                Vector3 cur = cg.position;
                if (MathLib.GetDistanceSq_XOZ(ref cur, ref pos) < half_size * half_size)
                {
                    all = all ?? new List<Transform>();
                    all.Add(cg);
                }
            }
        }

        if (all != null)
        {
            all.ForEach(x =>
            {
               DestroyImmediate(x.gameObject);
            });
        }
    }

    static bool GetHeightOnTerrain(float aX, float aZ, out float aHeight) 
    {
        // The ray starts at Y 200 and runs 1000 units down, so only surfaces between Y 200 and
        // -800 are found. Any collider counts, not just terrain.
        Vector3 rayStart = new Vector3(aX, 200, aZ);
        Vector3 rayDir = Vector3.down;
        RaycastHit h;
        Ray ray = new Ray(rayStart, rayDir);
        Physics.Raycast(ray, out h, 1000);
        // A RaycastHit with no hit has a null collider, so a miss is detected here instead of from
        // Raycast's bool result.
        if (h.collider != null)
        {
            aHeight = h.point.y;
            return true;
        }
        aHeight = 0;
        return false;
    }

    public void Sample(Common.Math2d.Circle sampler, int state)
    {
        var center = sampler.center;
        var radius = sampler.radius;
        ForeachCell((ref Vector3 pos, ref GrassInfo cell) =>
        {
            var pos2 = MathLib.ToVector2_XOZ(ref pos);
            if (Common.Math2d.CollisionTest(ref sampler, ref pos2))
            {
                // A state of 1 paints; every other value erases.
                if (state == 1)
                {//撒草-生长
                    // Only empty cells are sown, so repeated strokes fill gaps without stacking
                    // instances.
                    if (cell.type == 0)
                    {
                        // The chance falls off with the square of the distance from the brush
                        // center and is scaled by m_intensity. At half the radius, (1 - 0.5)^2 =
                        // 0.25, and an intensity of 0.1 gives a 2.5% chance per call.
                        float proc = 1 - Mathf.Clamp01(Vector2.Distance(pos2, center) / radius);
                        proc *= proc;
                        if (Random.Range(0, 1.0f) < proc * m_intensity)
                        {
                            cell.weight = 1f;
                            // Adding 1 keeps 0 free to mean empty. An empty pool gives -1 + 1 = 0,
                            // so Sow instantiates nothing for this cell.
                            cell.type = GenNextSampleRandom() + 1; //0 means empty

                            float h;
                            if (GetHeightOnTerrain(pos.x, pos.z, out h))
                            {
                                // Y is moved onto the hit surface so the instance rests on it.
                                pos.y = h;
                                Sow(pos, cell.type);
                            }
                        }
                    }
                }
                else
                {//擦除-枯萎
                    cell.weight = 0;
                    if (cell.type != 0)
                    {
                        cell.type = 0;
                        UnSow(pos);
                    }
                }
            }
        });
    }
}
