/*
 * Computes which cells of a path grid lie under an axis-aligned rectangle so it can act as a
 * dynamic obstacle. The center is made relative to the grid position on the X/Z plane. A row and
 * column window padded by one cell is then scanned, and each existing cell whose center falls
 * within the half-extents is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public class AABB : DynamicBlock
    {
        private Vector2 m_center;
        private Vector2 m_halfSize;

        public AABB(Vector2 center, Vector2 size)
        {
            this.m_center = center;
            // Only half-extents are stored, so the inside test is a plain per-axis distance
            // compare against the center.
            this.m_halfSize = size * 0.5f;
            m_type = DyBlockType.AABB;
        }
        public override List<Int32> GetConverCells(PathGridData grid)
        {
            List<Int32> result = new List<int>();
            Vector2 v = m_center - MathLib.ToVector2_XOZ(ref grid.position);
            float minZ = v.y - m_halfSize.y;
            float maxZ = v.y + m_halfSize.y;
            float minX = v.x - m_halfSize.x;
            float maxX = v.x + m_halfSize.x;

            float cellSize = grid.cellSize;
            Vector2 startZX = Vector2.one * cellSize * 0.5f;//pos for cellindex[0,0]
            // The (int) cast truncates toward zero, so padding by one on each side keeps edge
            // cells from being missed. For example, minZ = -0.5 with recipCellSize 1 gives
            // (int)-0.5 = 0, and then -1.
            int minRow = (int)(minZ * grid.recipCellSize) - 1;
            int maxRow = (int)(maxZ * grid.recipCellSize) + 1;
            int minCol = (int)(minX * grid.recipCellSize) - 1;
            int maxCol = (int)(maxX * grid.recipCellSize) + 1;
            Vector2 calPos = Vector2.zero;
            Vector2 delta = Vector2.zero;

            for (int r = minRow; r <= maxRow; r++)
            {
                calPos.y = startZX.y + r * cellSize;

                for (int c = minCol; c <= maxCol; c++)
                {
                    calPos.x = startZX.x + c * cellSize;
                    int cellIndex = grid.GetCellID(c,r);
                    // GetCellID returns -1 for a row/column it has no cell for, so the padded
                    // window may safely run past the grid edges.
                    if (cellIndex != -1)
                    {
                        delta = calPos - v;
                        // Only the cell center is tested, so a cell that is partly covered but has
                        // its center outside is not returned. A center exactly on the boundary
                        // counts as inside.
                        if( MathLib.FastAbs( delta.x) <= m_halfSize.x && MathLib.FastAbs( delta.y) <= m_halfSize.y)
                        {
                            result.Add(cellIndex);
                        }
                    }
                }
            }
            return result;
        }
    }
}
