/*
 * Declares the abstract obstacle shape that reports the grid cells it covers, plus a circular
 * shape. Circle uses the same scan as the rectangle shape: it shifts its center into grid-relative
 * X/Z space and walks a row/column window padded by one cell. It keeps each valid cell whose
 * center lies within the radius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public abstract class DynamicBlock
    {
        protected DyBlockType m_type;
        /// <summary>
        /// Pairs a cell index with a blocked flag.
        /// </summary>
        internal struct BlockInfo
        {
            public int cellIndex;
            public bool block;
            public BlockInfo(int _cellIndex, bool _block)
            {
                this.cellIndex = _cellIndex;
                this.block = _block;
            }
        }
        /// <summary>
        /// Implementations return indices obtained from grid.GetCellID, with -1 results filtered
        /// out, so every entry is a cell the grid knows.
        /// </summary>
        public abstract List<Int32> GetConverCells(PathGridData grid);
    }

    public class Circle : DynamicBlock
    {
        private Vector2 m_center;
        private float m_radius;

        public Circle(Vector2 center, float radius)
        {
            this.m_center = center;
            this.m_radius = radius;
            m_type = DyBlockType.Circle;
        }
        public override List<int> GetConverCells(PathGridData grid)
        {
            List<Int32> result = new List<int>();
            Vector2 v = m_center - MathLib.ToVector2_XOZ(ref grid.position);
            float minZ = v.y - m_radius;
            float maxZ = v.y + m_radius;
            float minX = v.x - m_radius;
            float maxX = v.x + m_radius;
            // Squared distance is compared with the squared radius, which avoids a square root.
            // For example, radius 2 gives 4, so a cell center at distance 1.9 (squared 3.61) is
            // covered.
            float m_radiusSq = m_radius * m_radius;
            float cellSize = grid.cellSize;
            Vector2 startZX = Vector2.one * cellSize * 0.5f;//pos for cellindex[0,0]
            // Padding by one row and column makes up for (int) truncating toward zero on negative
            // coordinates.
            int minRow = (int)(minZ * grid.recipCellSize) - 1;
            int maxRow = (int)(maxZ * grid.recipCellSize) + 1;
            int minCol = (int)(minX * grid.recipCellSize) - 1;
            int maxCol = (int)(maxX * grid.recipCellSize) + 1;
            Vector2 calPos = Vector2.zero;
            for (int r = minRow; r <= maxRow; r++)
            {
                calPos.y = startZX.y + r * cellSize;

                for (int c = minCol; c <= maxCol; c++)
                {
                    calPos.x = startZX.x + c * cellSize;
                    int cellIndex = grid.GetCellID(c, r);
                    if (cellIndex != -1)
                    {
                        // Only the cell center is tested, and a center exactly on the circle
                        // counts as covered.
                        if (MathLib.GetDistanceSq(ref calPos, ref v) <= m_radiusSq)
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
