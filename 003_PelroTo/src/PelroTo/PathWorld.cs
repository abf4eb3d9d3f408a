using SimpleAI;
using SimpleAI.Navigation;
using SimpleAI.Planning;
using UnityEngine;


namespace PelroTo
{

    public class PathWorld : Grid, IPathTerrain, IPlanningWorld
    {
        // 路径寻路节点.
        public enum eNeighborDirection
        {
            kNoNeighbor = -1,
            kLeft = 0,
            kTop,
            kRight,
            kBottom,

            kNumNeighbors,
        }

        const float WeightScale = 24f;
        private PathGridData m_gridData;
        private float m_weightRadiusSq;

        public float weightRadiusSq
        {
            get { return m_weightRadiusSq; }
        }

        public PathWorld(PathGridData data)
        {
            m_gridData = data;
            m_weightRadiusSq = data.weightRadius * data.weightRadius;
        }

        public void Awake()
        {
            base.Awake(m_gridData.position, m_gridData.numberOfRows, m_gridData.numberOfColumns, m_gridData.cellSize, false);
        }

        #region ---------------------------IPathTerrain impl---------------------------

        //是否有高度
        public bool HasHeightMap()
        {
            return true;
        }


        public int GetMaxNeighborNumber()
        {
            return (int)eNeighborDirection.kNumNeighbors;
        }

        public int GetNeighbors(int index, ref int[] neighbors)
        {
            for (int i = 0; i < (int)eNeighborDirection.kNumNeighbors; ++i)
            {
                neighbors[i] = GetNeighbor(index, (eNeighborDirection)i);
            }
            return (int)eNeighborDirection.kNumNeighbors;
        }

        public int GetNumNodes()
        {
            return m_gridData.numberOfRows * m_gridData.numberOfColumns;
        }

        public byte GetWeight_Unsafe(int col, int row)
        {
            return m_gridData.GetWeightData_unsafe(col, row);
        }

        public byte GetWeight(int col, int row)
        {
            if (!IsInBounds(col, row)) { return 255; }
            return m_gridData.GetWeightData_unsafe(col, row);
        }

        public byte GetWeight(int index)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row)) { return 255; }
            return m_gridData.GetWeightData_unsafe(col, row);
        }

        public bool IsBlocked(ref Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index)) { return true; }
            int col = GetColumn(index);
            int row = GetRow(index);
            return m_gridData.IsBlock_unsafe(col, row);
        }

        public bool IsBlocked(int index)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row)) { return true; }
            return m_gridData.IsBlock_unsafe(col, row);
        }

        public bool IsInDeadZone(int index, int minArea, bool skipRoot)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row)) { return true; }
            return m_gridData.IsInDeadZone(col, row, minArea, skipRoot);
        }

        public bool IsBlocked(int col, int row)
        {
            if (!IsInBounds(col, row)) { return true; }
            return m_gridData.IsBlock_unsafe(col, row);
        }

        public float GetGCost(int startIndex, int goalIndex)
        {
            Vector3 startPos = GetPathNodePos(startIndex);
            Vector3 endPos = GetPathNodePos(goalIndex);
            float sqrDist = MathLib.GetDistanceSq_XOZ(ref startPos, ref endPos);
            return sqrDist;
        }

        public float GetHCost(int startIndex, int goalIndex)
        {
            Vector3 startPos = GetPathNodePos(startIndex);
            Vector3 endPos = GetPathNodePos(goalIndex);
            float distanceScaler = 2.0f;
            var sqrDist = MathLib.GetDistanceSq_XOZ(ref startPos, ref endPos);
            float h = distanceScaler * sqrDist;
            if (sqrDist > weightRadiusSq)
            {
                h += GetWeight(startIndex) * WeightScale;
            }
            return h;
        }

        public bool IsNodeBlocked(int index)
        {
            return IsBlocked(index);
        }

        public Vector3 GetPathNodePos(int index)
        {
            Vector3 pos = GetCellPosition(index);
            pos.x += m_halfCellSize;
            pos.z += m_halfCellSize;
            return pos;
        }

        public int GetPathNodeIndex(Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index)) { index = -1; }
            return index;
        }

        public int GetPathNodeIndex(Vector2 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index)) { index = -1; }
            return index;
        }

        public int GetPathNodeIndex(ref Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index)) { index = -1; }
            return index;
        }

        public int GetPathNodeIndex(ref Vector2 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index)) { index = -1; }
            return index;
        }

        public void ComputePortalsForPathSmoothing(Vector3[] roughPath, out Vector3[] aLeftPortalEndPts, out Vector3[] aRightPortalEndPts)
        {
            aLeftPortalEndPts = null;
            aRightPortalEndPts = null;
        }

        public Vector3 GetValidPathFloorPos(Vector3 position)
        {
            // 记录座位原点
            Vector3 inPutPosition = position;

            float horizontalShainkage = m_cellSize / 4;

            // collapse position to bound
            Bounds gridBounds = GetGridBounds();
            position.x = Mathf.Clamp(position.x, gridBounds.min.x + horizontalShainkage, gridBounds.max.x - horizontalShainkage);
            position.y = Origin.y;
            position.z = Mathf.Clamp(position.z, gridBounds.min.z + horizontalShainkage, gridBounds.max.z - horizontalShainkage);

            int index = GetCellIndex(ref position);
            if (IsBlocked(index))
            {
                // search the nearest point from this grid and its neighbors
                int[] neighbors = new int[this.GetMaxNeighborNumber()];
                int neighborsNum = GetNeighbors(index, ref neighbors);

                float nearestDistanceSq = float.MaxValue;
                for (int i = 0; i < neighborsNum; ++i)
                {
                    int elementIndex = neighbors[i];
                    if (IsBlocked(elementIndex)) { continue; }
                    Vector3 candidate = GetCellCenter(elementIndex);
                    float distanceSq = (candidate - inPutPosition).sqrMagnitude;
                    // if hit the nearest so far,do assign 
                    if (distanceSq < nearestDistanceSq)
                    {
                        nearestDistanceSq = distanceSq;
#if UNITY_EDITOR
                        Debug.LogWarning("you pick a block grid pos,so i found the nearest valid cell pos!");
#endif
                        position = candidate;
                    }
                }

            }

            return position;
        }

        public float GetTerrainHeight(ref Vector3 position)
        {
            int index = GetCellIndex(ref position);
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row)) { return m_gridData.position.y; }
            return m_gridData.GetHeight_unsafe(col, row);
        }

        // 查找节点方向.
        public eNeighborDirection GetNeighborDirection(int index, int neighborIndex)
        {
            for (int i = 0; i < (int)eNeighborDirection.kNumNeighbors; ++i)
            {
                if (GetNeighbor(index, (eNeighborDirection)i) == neighborIndex)
                {
                    return (eNeighborDirection)i;
                }
            }
            return eNeighborDirection.kNoNeighbor;
        }

        // 计算邻节点.
        private int GetNeighbor(int index, eNeighborDirection neighborDirection)
        {
            Vector3 centerPos = GetCellCenter(index);
            switch (neighborDirection)
            {
                case eNeighborDirection.kLeft:
                    centerPos.x -= m_cellSize;
                    break;
                case eNeighborDirection.kTop:
                    centerPos.z += m_cellSize;
                    break;
                case eNeighborDirection.kRight:
                    centerPos.x += m_cellSize;
                    break;
                case eNeighborDirection.kBottom:
                    centerPos.z -= m_cellSize;
                    break;
            }
            int neighbor = GetCellIndex(ref centerPos);
            if (!IsInBounds(neighbor)) { neighbor = -1; }
            return neighbor;
        }

        #endregion ----------------------------IPathTerrain impl---------------------------
    }
}
