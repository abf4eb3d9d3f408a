/*
 * Turns the editor's WayPoint objects into a compact, index-based graph that path planning can
 * search, and writes that graph to a binary file and reads it back. Each WayPoint keeps its own
 * neighbor list and a numeric id. WayPointPlanData.SaveWayPointData first renumbers every child
 * WayPoint, then copies each one into a WayPointNode so that neighbors become plain integer
 * indices, and writes the result out. LoadWayPointData rebuilds the same WayPointNode array from
 * the file. The IPlanningWorld methods then answer neighbor, cost and nearest-node queries from
 * that array only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SceneElement;
using Common;
using System.IO;


namespace SceneElement
{
	#region WayPoint

	/// <summary>
	/// Scene marker that is linked to other markers by direct references, and whose m_id must match
	/// its position in the planning array before it is serialized.
	/// </summary>
	[ExecuteInEditMode]
	public class WayPoint : SceneObject
	{
		public WayPointFlag m_flags;
		public List<WayPoint> m_neighbors = new List<WayPoint>();

		/// <summary>
		/// Writes the base fields, then the neighbor count, then each neighbor's m_id, then a
		/// trailing zero; the ids are only meaningful once SaveWayPointData has renumbered the
		/// points.
		/// </summary>
		public override void Serialize(BinaryWriter w)
		{
			base.Serialize(w);
			BinSerializer.Write_Int32(w, m_neighbors.Count);
			for (int i = 0; i < m_neighbors.Count; i++)
				BinSerializer.Write_Int32(w, m_neighbors[i].m_id);
			BinSerializer.Write_Int32(w, 0);
		}

		/// <summary>
		/// Only the base fields are restored; the neighbor count, ids and trailing zero written
		/// by Serialize are read and skipped here.
		/// </summary>
		public override void Deserialize(BinaryReader r)
		{
			base.Deserialize(r);
			int neighborCount = BinSerializer.Read_Int32(r);
			for (int i = 0; i < neighborCount; i++)
				BinSerializer.Read_Int32(r);
			BinSerializer.Read_Int32(r);
		}
	}

	#endregion

	#region WayPointPlanData

	/// <summary>
	/// Planning world backed by m_pointInfo, where a node's index is its position in the array; one
	/// of the static Save or Load methods must fill the array before any query runs.
	/// </summary>
	public class WayPointPlanData : MonoBehaviour, SimpleAI.Planning.IPlanningWorld
	{
		//执行时间比较长的层次搜索不要在主线程里做，用这块只读的数据来搜索
		[NonSerialized, HideInInspector]
		public WayPointNode[] m_pointInfo;
		[NonSerialized, HideInInspector]
		public int m_maxNeighborNumber;
		

		/// <summary>
		/// The caller's array must hold at least node.neighbors.Count entries, so it is normally
		/// sized with GetMaxNeighborNumber; the return value tells how many leading slots are
		/// valid.
		/// </summary>
		public int GetNeighbors(int index, ref int[] neighbors)
		{
			WayPointNode node = m_pointInfo[index];
			for (int i = 0; i < node.neighbors.Count; i++)
			{
				neighbors[i] = node.neighbors[i];
			}
			return node.neighbors.Count;
		}

		public int GetMaxNeighborNumber()
		{
			return m_maxNeighborNumber;
		}

		public float GetGCost(int startIndex, int goalIndex)
		{
			return Vector3.Distance(m_pointInfo[startIndex].pos,m_pointInfo[goalIndex].pos);
		}

		/// <summary>
		/// The straight-line distance is doubled, so the heuristic weighs distance to the goal
		/// twice as heavily as the step cost from GetGCost.
		/// </summary>
		public float GetHCost(int startIndex, int goalIndex)
		{
			float h = Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos) * 2;
			return h;
		}

		public int GetNumNodes()
		{
			return m_pointInfo.Length ;

		}

		/// <summary>
		/// A node counts as blocked only when it has no neighbors at all.
		/// </summary>
		public bool IsNodeBlocked(int index)
        {
            return m_pointInfo[index].neighbors.Count <= 0;
        }

        public Vector3 GetPosByIndex(int index)
		{
			return m_pointInfo[index].pos;
		}

		/// <summary>
		/// The Vector2's y is compared against world z, and the comparison uses squared XZ
		/// distance, so no square root is needed; it returns -1 when the array is empty or every
		/// slot is null.
		/// </summary>
		public int GetNearestIndexBypos(ref Vector2 pos)
		{
			int result = -1;
			float minDis = float.MaxValue;
			float x, z;
			for (int i = 0; i < m_pointInfo.Length; i++)
			{
				WayPointNode p = m_pointInfo[i];
				if (p != null)
				{
					x = p.pos.x - pos.x;
					z = p.pos.z - pos.y;
					x = x * x + z * z;
					if (x < minDis)
					{
						minDis = x;
						result = i;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Fills result with a (squared XZ distance, index) pair for every non-null node and
		/// returns the nearest index, as GetNearestIndexBypos does.
		/// </summary>
		public int GetNearestTopNIndexBypos(ref Vector2 pos, ref List<KeyValuePair<float, int>> result, int num)
		{
			int retIdx = -1;
			float minDis = float.MaxValue;
			result.Clear();

			float x, z;
			int count = m_pointInfo.Length;
			for (int i = 0; i < count; i++)
			{
				WayPointNode p = m_pointInfo[i];
				if (p != null)
				{
					x = p.pos.x - pos.x;
					z = p.pos.z - pos.y;
					x = x * x + z * z;
					if (x < minDis) { minDis = x; retIdx = i; }
					result.Add(new KeyValuePair<float, int>(x, i));
				}
			}

			count = result.Count;
			if (count <= 1) return retIdx;
			
			// This is a partial selection sort, so only the first maxIndex slots end up holding
			// the smallest distances in ascending order. For example, with 5 entries and num 3,
			// maxIndex is 3 and slots 0 to 2 get the three nearest nodes; with num 10, maxIndex is
			// 4 and the whole list is sorted.
			int maxIndex = Math.Min(count - 1, num);
			for (int i = 0; i < maxIndex; ++i)
			{
				for (int j = i + 1; j < count; ++j)
				{
					if (result[j].Key < result[i].Key)
					{
						KeyValuePair<float, int> temp = result[j];
						result[j] = result[i];
						result[i] = temp;
					}
				}
			}

			return retIdx;
		}


		//序列化数据存储
		public static void SaveWayPointData(GameObject pointParent, string path)
		{
			WayPointPlanData data = pointParent.GetComponent<WayPointPlanData>() as WayPointPlanData;
			if (data == null)
				data = pointParent.AddComponent<WayPointPlanData>();

			// Inactive children are included, and child order sets the ids, so reordering the
			// hierarchy changes every saved index.
			WayPoint[] pointList =  data.transform.GetComponentsInChildren<WayPoint>(true);
			int pointCount = pointList.Length;
			// With no waypoints, nothing is written and any existing file is left untouched.
			if (pointCount == 0)
				return;

			// Ids must be assigned to every point before the copy loop below, because neighbor
			// lists are translated through m_id.
			for (int i = 0; i < pointCount; i++)
				pointList[i].m_id = i;

			//数" 计和整理
			data.m_pointInfo = new WayPointNode[pointCount];
			for (int i = 0; i < pointCount; i++)
			{
				WayPoint origInfo = pointList[i];
				WayPointNode info = new WayPointNode();
				// The id is cast to short, so it only fits while there are at most 32767 points.
				info.index = (short)origInfo.m_id;
				info.flags = origInfo.m_flags;
				info.pos = origInfo.transform.position;
				info.forward = data.GenForwardInfo(origInfo);
				info.name = origInfo.name;
				// m_maxNeighborNumber only ever rises here, so a larger value left on the same
				// component by an earlier save or load is kept.
				if (data.m_maxNeighborNumber < origInfo.m_neighbors.Count)
				{
					data.m_maxNeighborNumber = origInfo.m_neighbors.Count;
				}
				info.neighbors = new List<int>();
				for (int j = 0; j < origInfo.m_neighbors.Count; j++)
				{
					info.neighbors.Add(origInfo.m_neighbors[j].m_id);
				}
				data.m_pointInfo[i] = info;
			}


			//序列化" 计数组
			FileStream f = new FileStream(path, FileMode.Create, FileAccess.Write);
			BinaryWriter w = new BinaryWriter(f);

			//最大的邻节点数量
			BinSerializer.Write_Int32(w, data.m_maxNeighborNumber);
			//总节点数量
			BinSerializer.Write_Int32(w, data.m_pointInfo.Length);
			for (int i = 0; i < data.m_pointInfo.Length; i++)
			{
				WayPointNode info = data.m_pointInfo[i];

				//id
				BinSerializer.Write_Int16(w, info.index);
				//flag
				BinSerializer.Write_Int16(w, (short)info.flags);

				//name
				BinSerializer.Write_String(w, info.name);

				//pos
				BinSerializer.Write_Single(w, info.pos.x);
				// Only x and z of the position are stored, so a loaded node's pos.y stays 0.
				BinSerializer.Write_Single(w, info.pos.z);

				//forward
				BinSerializer.Write_Single(w, info.forward.x);
				BinSerializer.Write_Single(w, info.forward.y);
				BinSerializer.Write_Single(w, info.forward.z);

				//neighbors
				BinSerializer.WriteList_Int32(w, info.neighbors);
			}
			w.Close();
			f.Close();
		}


		/// <summary>
		/// A missing file returns silently. Any exception while reading is logged and swallowed,
		/// which can leave m_pointInfo only partly filled.
		/// </summary>
		public static void LoadWayPointData(GameObject pointParent, string path)
		{
			if (!File.Exists(path))
				return;

			FileStream f = null;
			try
			{
				f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
				BinaryReader r = new BinaryReader(f);
				//读" 计数袇

				WayPointPlanData data = pointParent.GetComponent<WayPointPlanData>() as WayPointPlanData;
				if (data == null)
					data = pointParent.AddComponent<WayPointPlanData>();

				//最大的邻节点数量
				data.m_maxNeighborNumber = BinSerializer.Read_Int32(r);
				//总节点数量
				int count = BinSerializer.Read_Int32(r);

				data.m_pointInfo = new WayPointNode[count];
				for (int i = 0; i < count; i++)
				{
					WayPointNode info = new WayPointNode();
					data.m_pointInfo[i] = info;
					//id
					info.index = BinSerializer.Read_Int16(r);
					//flag
					info.flags = (WayPointFlag)BinSerializer.Read_Int16(r);
					info.name = BinSerializer.Read_String(r);

					info.pos.x = BinSerializer.Read_Single(r);
					info.pos.z = BinSerializer.Read_Single(r);

					info.forward.x = BinSerializer.Read_Single(r);
					info.forward.y = BinSerializer.Read_Single(r);
					info.forward.z = BinSerializer.Read_Single(r);
					
					// The neighbor count is read as a 16-bit value, and each neighbor index as 32
					// bits.
					short cnt = BinSerializer.Read_Int16(r);
					info.neighbors = new List<int>(cnt);
					for (short j = 0; j < cnt; j++)
					{
						info.neighbors.Add(BinSerializer.Read_Int32(r));
					}
				}
				r.Close();
				f.Close();
			}
			catch (Exception ex)
			{
				LogFile.Instance.LogError(ex);
			}
		}

		//对没有方向信息的Waypoint生成朝向信息
		public Vector3 GenForwardInfo(WayPoint p)
		{
			// Only a point with a zero forward vector reaches the name checks below.
			if (p.transform.forward != Vector3.zero)
				return p.transform.forward;
			string btName = p.name;
			if (btName == "StartPoint1" ||
				btName == "StartPoint2" ||
				btName == "StartPoint3" ||
				btName == "StartPoint4" ||
				btName == "StartPoint5" ||
				btName == "StartPoint6")
			{
				// A start point faces its first neighbor, flattened onto the XZ plane. With no
				// neighbors, it gets (1,0,1) normalized, which is about (0.707, 0, 0.707).
				if (p.m_neighbors.Count > 0)
				{
					Vector3 forwardInfo = p.m_neighbors[0].transform.position - p.transform.position;
					forwardInfo.y = 0;
					return forwardInfo.normalized;
				}
				else
				{
					Vector3 temp = Vector3.one;
					temp.y = 0;
					return temp.normalized;
				}
			}
			// Any other point without a direction keeps a zero forward.
			return Vector3.zero;
		}

	}


	#endregion

	/// <summary>
	/// Read-only copy of one waypoint for searching, where neighbors holds array indices instead of
	/// object references.
	/// </summary>
	public class WayPointNode
	{
		public short index;
		public string name = string.Empty;
		public WayPointFlag flags;
		public Vector3 pos = Vector3.zero;
		public Vector3 forward = Vector3.zero;

		public List<int> neighbors;
	}

}
