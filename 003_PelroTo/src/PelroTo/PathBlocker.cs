/*
 * A dynamic obstacle built from a shape: the constructor asks the shape for the cells it covers
 * and caches their column and row. Enable sets those cells blocked in the shared PathGridData and
 * Disable clears them, and a three-value state stops repeated toggles. Factory methods build AABB,
 * circle or OBB shapes; Navigator registers the blockers by instId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public class PathBlocker
    {
        public struct CellInfo
        {
            public CellInfo(int c, int r)
            {
                column = c;
                row = r;
            }
            public int column;
            public int row;
        }

        /// <summary>
        /// m_state starts at Inactive, the enum's default value.
        /// </summary>
        private enum State
        {
            Inactive,       //未激活
            Enabled,        //激活 
            Disabled,       //失效
        }

        //---------------------------------
        private int m_instId;                                       //实例的id，移除的唯一依据
        private PathGridData m_grid;                               //Blocker所指向的网格
        private DynamicBlock m_blockShape;                          //阻挡的图形

        private State m_state;
        /// <summary>
        /// Filled once at construction; Enable and Disable use this cached list, while GetFillCells
        /// recomputes.
        /// </summary>
        private List<CellInfo> m_fillInfo;

        //--------------------------------------------
        public static PathBlocker CreateAABB(PathGridData grid, ref Vector2 center, ref Vector2 size, int instId = 0)
        {
            return new PathBlocker(grid, new AABB(center, size), instId);
        }
        public static PathBlocker CreateCircle(PathGridData grid, ref Vector2 center, float radius, int instId = 0)
        {
            return new PathBlocker(grid, new Circle(center, radius), instId);
        }
        public static PathBlocker CreateOBB(PathGridData grid, ref Vector2 center, ref Vector2 size, ref Vector2 dir, int instId = 0)
        {
            // Normalizes a copy, so the caller's vector stays as it was; the OBB inside test needs
            // a unit direction.
            Vector2 directive = dir;
            directive.Normalize();
            return new PathBlocker(grid, new OBB(center, size, directive), instId);
        }

        private static int InstIDGen;
        private static int GenId()
        {
            // Pre-increment makes the first generated id 1.
            return ++InstIDGen;
        }

        private PathBlocker(PathGridData grid, DynamicBlock shape, int instId = 0)
        {
            m_instId = instId;
            // Any id of 0 or below is replaced by a generated one.
            if (m_instId <= 0)
            {
               m_instId =  GenId();
            }
            m_grid = grid;
            m_blockShape = shape;
            List<int> fillCells = m_blockShape.GetConverCells(grid);
            m_fillInfo = new List<CellInfo>(fillCells.Count);
            if (instId > 0)
            {
                for (int i = 0; i < fillCells.Count; ++i)
                {
                    int row, column;
                    // Indices that GetCellCoord cannot map are dropped.
                    if (grid.GetCellCoord(fillCells[i], out column, out row))
                    {
                        m_fillInfo.Add(new CellInfo(column, row));
                    }
                }
            }
            else
            {
                for (int i = 0; i < fillCells.Count; ++i)
                {
                    int row, column;
                    if (grid.GetCellCoord(fillCells[i], out column, out row))
                    {
                        m_fillInfo.Add(new CellInfo(column, row));
                    }
                }
            }
        }

        public int instId { get { return m_instId; } }

        /// <summary>
        /// Recomputes coverage from the shape and the grid each call instead of returning the
        /// cached list.
        /// </summary>
        public List<CellInfo> GetFillCells()
        {
            List<int> fillCells = m_blockShape.GetConverCells(m_grid);
            List<CellInfo> infos = new List<CellInfo>(fillCells.Count);
            for (int i = 0; i < fillCells.Count; ++i)
            {
                int row, column;
                if (m_grid.GetCellCoord(fillCells[i], out column, out row))
                {
                    infos.Add(new CellInfo(column, row));
                }
            }
            return infos;
        }


        /// <summary>
        /// Works from Inactive or Disabled and returns true only when it actually marks the cells;
        /// a second call returns false.
        /// </summary>
        public bool Enable()
        {
            if (m_grid != null && m_state != State.Enabled)
            {
                m_state = State.Enabled;
                for (int i = 0; i < m_fillInfo.Count; ++i)
                {
                    CellInfo info = m_fillInfo[i];
                    m_grid.SetBlock(info.column, info.row, true);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only an enabled blocker clears its cells; an Inactive or already Disabled one returns
        /// false and leaves the grid alone.
        /// </summary>
        public bool Disable()
        {
            if (m_grid != null && m_state == State.Enabled)
            {
                m_state = State.Disabled;
                for (int i = 0; i < m_fillInfo.Count; ++i)
                {
                    CellInfo info = m_fillInfo[i];
                    m_grid.SetBlock(info.column, info.row, false);
                }
                return true;
            }
            return false;
        }

        public void UpdatePathGridInfo()
        {
        }
    }
}
