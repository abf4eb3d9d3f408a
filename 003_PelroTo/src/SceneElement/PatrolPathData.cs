/*
 * Holds a patrol-point graph as an array of nodes, each with an index, a name, an x/z position and
 * neighbor indices, and answers neighbor, position and nearest-point queries on it. Save builds
 * that array from the PatrolPoint children of a root object and writes it to a binary file. Before
 * building, it renumbers each point's m_id to its array position, so neighbor references become
 * array indices. Load reads the same layout back into a PatrolPathData on the root. The field
 * order in Save and Load must match, and the queries need m_pointInfo filled by one of them first.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace SceneElement
{
    /// <summary>
    /// 寻路图数据结点
    /// </summary>
    public class PatrolPathData : MonoBehaviour
    {
        /// <summary>
        /// 寻路路点数据
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public PatrolPointNode[] m_pointInfo = null;

        /// <summary>
        /// 每个点的最大邻接路点数量
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public int m_maxNeighborNumber = 0;

        /// <summary>
        /// 返回某点的邻接结点
        /// </summary>
        /// <param name="index"></param>
        /// <param name="neighbors"></param>
        /// <returns></returns>        
        public int GetNeighbors(int index, ref int[] neighbors)
        {
            // Copies the neighbor indices of node index into the front of the caller's array and
            // returns how many were copied. The array must hold at least that many; entries past
            // the returned count are left as they were.
            var p = m_pointInfo[index];
            for (int i = 0; i < p.neighbors.Count; i++)
            {
                neighbors[i] = p.neighbors[i];
            }

            return p.neighbors.Count;
        }

        /// <summary>
        /// 获取单个结点的邻接节点的最大数量
        /// </summary>
        /// <returns></returns>
        public int GetMaxNeighborNumber()
        {
            // Largest neighbor count among the points, set by Save from the PatrolPoint lists or
            // read from the file header by Load; it is the array size GetNeighbors callers need.
            return this.m_maxNeighborNumber;
        }

        /// <summary>
        /// 获取路点个数
        /// </summary>
        /// <returns></returns>
        public int GetNumNodes()
        {
            return m_pointInfo.Length;
        }

        /// <summary>
        /// 返回某点的位置
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector3 GetPosByIndex(int index)
        {
            return m_pointInfo[index].pos;
        }

        /// <summary>
        /// 根据某点的位置，取得参考物体，找到距离参考物体最近的路点
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public int GetNearestIndexBypos(ref Vector2 pos)
        {
            // Searches every non-null node by squared distance on the ground plane: pos.x is
            // matched to the node's x and pos.y to its z, and height is ignored. Returns -1 when
            // the array is empty or every entry is null. On equal distances the lower index wins,
            // because only a strictly smaller distance replaces the best.
            int nearestIndex = -1;
            float nearestDis = float.MaxValue;
            for (int i = 0; i < this.m_pointInfo.Length; i++)
            {
                PatrolPointNode point = this.m_pointInfo[i];
                if (point != null)
                {
                    float pos_x = point.pos.x - pos.x;
                    float pos_z = point.pos.z - pos.y;
                    float dist = (pos_x * pos_x + pos_z * pos_z);
                    if (dist < nearestDis)
                    {
                        nearestDis = dist;
                        nearestIndex = i;
                    }
                }
            }

            return nearestIndex;
        }

        /// <summary>
        /// Returns the same nearest index as GetNearestIndexBypos and also refills result with a
        /// (squared distance, index) pair for every non-null node, so the num closest end up at the
        /// front of the list.
        /// </summary>
        public int GetNearestTopNIndexBypos(ref Vector2 pos, ref List<KeyValuePair<float, int>> result, int num)
        {
            int nearestIndex = -1;
            float nearestDis = float.MaxValue;
            result.Clear();
            for (int i = 0; i < this.m_pointInfo.Length; i++)
            {
                PatrolPointNode point = this.m_pointInfo[i];

                if (point != null)
                {
                    float pos_x = point.pos.x - pos.x;
                    float pos_z = point.pos.z - pos.y;
                    float dist = (pos_x * pos_x + pos_z * pos_z);
                    if (dist < nearestDis)
                    {
                        nearestDis = dist;
                        nearestIndex = i;
                    }

                    result.Add(new KeyValuePair<float, int>(dist, i));
                }
            
            }

            // Partial selection sort: only the first min(Count - 1, num) slots are sorted
            // ascending by distance, and the tail stays in no given order. Example: distances 9,
            // 1, 4 with num 1 give count 1; pass 0 swaps 1 to the front, giving 1, 9, 4. A single
            // entry needs no sorting.
            int maxindex = result.Count;
            if (maxindex > 1)
            {
                var count = Math.Min(maxindex - 1, num);
                for (int i = 0; i < count; i++)
                {
                    for (int j = i + 1; j < maxindex; j++)
                    {
                        if (result[j].Key < result[i].Key)
                        {
                            var tmp = result[j];
                            result[j] = result[i];
                            result[i] = tmp;
                        }
                    }
                }
            }
            return nearestIndex;
        }

        /// <summary>
        /// 保存寻路图信息
        /// </summary>
        /// <param name="path"></param>
        public static void Save(GameObject root, string path)
        {
            // Reuses the PatrolPathData on root or adds one, so the freshly built node array also
            // stays on the object after the file is written.
            var data = root.GetComponent<PatrolPathData>();
            if (data == null)
            {
                data = root.AddComponent<PatrolPathData>();
            }

            // Collects PatrolPoint components under the root, including inactive ones. With none
            // found it returns without creating or touching the file.
            PatrolPoint[] points = data.transform.GetComponentsInChildren<PatrolPoint>(true);
            int pointNum = points.Length;
            if (pointNum == 0)
            {
                return;
            }

            // Renumbering must finish before the next loop, because neighbor references are stored
            // as the neighbors' m_id. Those ids are only valid indices once every point holds its
            // new array position.
            for (int i = 0; i < pointNum; i++)
            {
                points[i].m_id = i;
            }

            data.m_pointInfo = new PatrolPointNode[pointNum];

            for (int i = 0; i < pointNum; i++)
            {
                var Point = points[i];
                var pointInfo = new PatrolPointNode();
                pointInfo.index = (short)Point.m_id;

                // The full world position is kept on the node, but only x and z are written to the
                // file below.
                pointInfo.pos = Point.transform.position;
                pointInfo.name = Point.name;
                // m_maxNeighborNumber is only raised here, to the largest neighbor list seen.
                if (data.m_maxNeighborNumber < Point.m_neighbors.Count)
                    data.m_maxNeighborNumber = Point.m_neighbors.Count;
                pointInfo.neighbors = new List<int>();
                for (int j = 0; j < Point.m_neighbors.Count; j++)
                {
                    pointInfo.neighbors.Add(Point.m_neighbors[j].m_id);
                }
                data.m_pointInfo[i] = pointInfo;
            }

            // File layout: Int32 max neighbor count, Int32 point count, then for each point an
            // Int16 index, the name, x and z as Single, and the neighbor index list.
            // FileMode.Create replaces any existing file.
            var fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            var writer = new System.IO.BinaryWriter(fs);
            BinSerializer.Write_Int32(writer, data.m_maxNeighborNumber);
            BinSerializer.Write_Int32(writer, data.m_pointInfo.Length);

            for (int i = 0; i < data.m_pointInfo.Length; i++)
            {
                var pointinfo = data.m_pointInfo[i];
                BinSerializer.Write_Int16(writer, pointinfo.index);
                BinSerializer.Write_String(writer, pointinfo.name);
                BinSerializer.Write_Single(writer, pointinfo.pos.x);
                BinSerializer.Write_Single(writer, pointinfo.pos.z);
                BinSerializer.WriteList_Int32(writer, pointinfo.neighbors);
            }

            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// 从指定文件加载寻路图，形成寻路图数据结点
        /// </summary>
        /// <param name="path">寻路图地址</param>
        public static void Load(GameObject root, string path)
        {
            // A missing file leaves root unchanged and reports nothing.
            if (!System.IO.File.Exists(path))
            {
                return;
            }
            try
            {
                int pointIndex = 0;
                PatrolPathData data = null;
                using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    using (var reader = new System.IO.BinaryReader(fs))
                    {
                        // The component is added only after the file opens, so a failure to open
                        // is logged below without adding it.
                        data = root.GetComponent<PatrolPathData>();
                        if (data == null)
                        {
                            data = root.AddComponent<PatrolPathData>();
                        }

                        // Reads fields in the order Save writes them. The neighbor list is read
                        // here as an Int16 count followed by Int32 entries.
                        data.m_maxNeighborNumber = BinSerializer.Read_Int32(reader);                        
                        pointIndex = BinSerializer.Read_Int32(reader);
                        // The array is sized from the file's count. A failure partway through
                        // leaves the later entries null, which the nearest-point searches skip.
                        data.m_pointInfo = new PatrolPointNode[pointIndex];

                        for (int i = 0; i < pointIndex; i++)
                        {
                            PatrolPointNode pointinfo = new PatrolPointNode();
                            data.m_pointInfo[i] = pointinfo;
                            pointinfo.index = BinSerializer.Read_Int16(reader);
                            pointinfo.name = BinSerializer.Read_String(reader);
                            pointinfo.pos.x = BinSerializer.Read_Single(reader);
                            pointinfo.pos.z = BinSerializer.Read_Single(reader);
                            short neighborCount = BinSerializer.Read_Int16(reader);
                            pointinfo.neighbors = new List<int>(neighborCount);
                            for (short j = 0; j < neighborCount; j++)
                            {
                                pointinfo.neighbors.Add(BinSerializer.Read_Int32(reader));
                            }
                        }

                        reader.Close();
                    }

                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                // Any read or format error is logged rather than rethrown, and the data keeps
                // whatever was read before it.
                LogFile.Instance.LogError(ex);
            }
        }
    }
}
