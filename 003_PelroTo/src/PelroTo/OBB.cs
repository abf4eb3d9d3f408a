/*
 * Finds the grid cells whose centres fall inside an oriented rectangle. It works relative to the
 * grid origin, takes the four corners, scans their axis-aligned bounding range of rows and columns
 * padded by one cell, and keeps a cell when its centre's projections on the direction and its
 * perpendicular lie within the half extents. The direction must be unit length for those
 * projections to be distances; PathBlocker.CreateOBB normalizes it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelroTo
{
    public class OBB : DynamicBlock
    {
        private Vector2 m_center;            //中心位置
        private Vector2 m_direction;         //朝向
        private Vector2 m_halfSize;
        public OBB(Vector2 center, Vector2 size , Vector2 dir)
        {
            m_center = center;
            // Stored halved so the inside test compares projections straight against half extents.
            m_halfSize = size;
            m_halfSize *= 0.5f;
            m_type = DyBlockType.OBB;
            m_direction = dir;
        }

        public override System.Collections.Generic.List<int> GetConverCells(PathGridData grid)
        {
            List<int> indices = new List<int>();
            // Centre relative to the grid origin in xz, matching the cell-centre coordinates
            // below.
            Vector2 pos = this.m_center - MathLib.ToVector2_XOZ(ref grid.position);
            // Rotates the direction a quarter turn: (1,0) becomes (0,-1).
            Vector2 perp = new Vector2(m_direction.y, -m_direction.x);
            Vector2 axisLength = m_direction * m_halfSize.x;
            Vector2 perpAxisLength = perp * m_halfSize.y;
            Vector2 tl = pos + axisLength + perpAxisLength;
            Vector2 tr = pos + axisLength - perpAxisLength;
            Vector2 bl = pos - axisLength + perpAxisLength;
            Vector2 br = pos - axisLength - perpAxisLength;

            float xMax = System.Math.Max(System.Math.Max(tl.x, tr.x), System.Math.Max(bl.x, br.x));
            float yMax = System.Math.Max(System.Math.Max(tl.y, tr.y), System.Math.Max(bl.y, br.y));

            float xMin = System.Math.Min(System.Math.Min(tl.x, tr.x), System.Math.Min(bl.x, br.x));
            float yMin = System.Math.Min(System.Math.Min(tl.y, tr.y), System.Math.Min(bl.y, br.y));

            float cs = grid.cellSize;

            Vector2 center_pos = Vector2.one * cs * 0.5f;
            // The int casts truncate toward zero and the ±1 padding widens the scan, so edge cells
            // are still visited.
            int rowFrom = (int)(yMin * grid.recipCellSize) - 1;
            int rowTo = (int)(yMax * grid.recipCellSize) + 1;
            int colFrom = (int)(xMin * grid.recipCellSize) - 1;
            int colTo = (int)(xMax * grid.recipCellSize) + 1;
            Vector2 cell_center = Vector2.zero;
            Vector2 start = Vector2.zero;
            Vector2 cost = Vector2.zero;
            for (int row = rowFrom; row <= rowTo; row++)
            {
                cell_center.y = center_pos.y + row * cs;
                for (int col = colFrom; col <= colTo; col++)
                {
                    cell_center.x = center_pos.x + col * cs;
                    int index = grid.GetCellID(col, row);
                    // GetCellID returns -1 outside the grid, and those cells are skipped.
                    if (index == -1) continue;

                    start = cell_center - pos;
                    cost.x = MathLib.VectorDot(ref start, ref m_direction);
                    cost.y = MathLib.VectorDot(ref start, ref perp);

                    // Example with half extents (2,1) and direction (1,0): a centre offset of
                    // (1.5,-0.8) projects to 1.5 and 0.8, both in range, so the cell is kept.
                    if (MathLib.FastAbs(cost.x) <= m_halfSize.x && MathLib.FastAbs(cost.y) <= m_halfSize.y)
                    {
                        indices.Add(index);
                    }
                }
            }
            return indices;
        }

    }
}
