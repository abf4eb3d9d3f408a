/*
 * Converts world positions on the XZ plane to cell indices, and cell indices back to corner or
 * centre positions, with bounds tests for both. Awake must run first: until then the column and
 * row counts are zero, so every lookup returns SOLID_CELL and every bounds test fails. All
 * position lookups multiply by the inverse cell size that Awake stores, rather than dividing.
 */
using UnityEngine;

namespace SimpleAI
{
	/// <summary>
	/// Regular grid on the XZ plane: cells are numbered row by row (index = row * columns + column)
	/// from the origin, which is the corner of cell 0. Vector2 positions carry the world z in y.
	/// </summary>
	public class Grid
	{
		/// <summary>
		/// Returned for any position or column/row outside the grid, and by GetRow and GetColumn
		/// for a negative index, so callers test one value for both cases.
		/// </summary>
		public const int SOLID_CELL = -1;

		protected Vector3 m_origin;
		protected int m_numberOfRows;
		protected int m_numberOfColumns;
		public float m_cellSize;
		public float m_halfCellSize;
		protected float m_invCellSize;
		protected bool m_debugShow;

		public Vector3 Origin { get { return m_origin; } }
		public int NumberOfRows { get { return m_numberOfRows; } }
		public int NumberOfColumns { get { return m_numberOfColumns; } }
		public int NumberOfCells { get { return m_numberOfRows * m_numberOfColumns; } }
		public float Width { get { return m_numberOfColumns * m_cellSize; } }
		public float Height { get { return m_numberOfRows * m_cellSize; } }
		public float InvCellSize { get { return m_invCellSize; } }

		public virtual void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
		{
			m_origin = origin;
			m_numberOfRows = numRows;
			m_numberOfColumns = numCols;
			m_cellSize = cellSize;
			m_halfCellSize = cellSize * 0.5f;
			// A zero cell size stores an inverse of 0 rather than infinity, so every position
			// floors to column 0, row 0.
			m_invCellSize = cellSize != 0f ? 1f / cellSize : 0f;
			m_debugShow = show;
		}

		/// <summary>The cell under the position, or SOLID_CELL (-1) outside the grid.</summary>
		public int GetCellIndex(ref Vector3 pos)
		{
			return GetCellIndex(pos.x, pos.z);
		}

		public int GetCellIndex(ref Vector2 pos)
		{
			return GetCellIndex(pos.x, pos.y);
		}

		public int GetCellIndex(Vector3 pos)
		{
			return GetCellIndex(pos.x, pos.z);
		}

		int GetCellIndex(float x, float z)
		{
			// FloorToInt, not a cast, sends positions just below the origin to -1 and so out of
			// bounds. Example: origin x 10, cell size 2, x 13.9 gives floor(1.95) = column 1,
			// while x 9 gives floor(-0.5) = -1.
			int col = Mathf.FloorToInt((x - m_origin.x) * m_invCellSize);
			int row = Mathf.FloorToInt((z - m_origin.z) * m_invCellSize);
			if (!IsInBounds(col, row))
			{
				return SOLID_CELL;
			}
			return row * m_numberOfColumns + col;
		}

		public int GetCellIndex(int col, int row)
		{
			return IsInBounds(col, row) ? row * m_numberOfColumns + col : SOLID_CELL;
		}

		public int GetRow(int index)
		{
			// Example: with 5 columns, index 12 is row 2 and column 2.
			return index < 0 || m_numberOfColumns == 0 ? SOLID_CELL : index / m_numberOfColumns;
		}

		public int GetColumn(int index)
		{
			return index < 0 || m_numberOfColumns == 0 ? SOLID_CELL : index % m_numberOfColumns;
		}

		public bool IsInBounds(int index)
		{
			return index >= 0 && index < m_numberOfRows * m_numberOfColumns;
		}

		public bool IsInBounds(int col, int row)
		{
			return col >= 0 && col < m_numberOfColumns && row >= 0 && row < m_numberOfRows;
		}

		public bool IsInBoundsRef(ref Vector3 pos)
		{
			return IsInBoundsXZ(pos.x, pos.z);
		}

		public bool IsInBoundsRef(ref Vector2 pos)
		{
			return IsInBoundsXZ(pos.x, pos.y);
		}

		public bool IsInBounds(Vector3 pos)
		{
			return IsInBoundsXZ(pos.x, pos.z);
		}

		bool IsInBoundsXZ(float x, float z)
		{
			// The far edges are excluded to match the floored lookup: x at origin.x + Width would
			// give a column equal to NumberOfColumns.
			return x >= m_origin.x && x < m_origin.x + Width && z >= m_origin.z && z < m_origin.z + Height;
		}

		/// <summary>The corner of the cell nearest the origin (at the origin's height).</summary>
		public Vector3 GetCellPosition(int index)
		{
			int row = GetRow(index);
			int col = GetColumn(index);
			return new Vector3(m_origin.x + col * m_cellSize, m_origin.y, m_origin.z + row * m_cellSize);
		}

		public Vector3 GetCellCenter(int index)
		{
			Vector3 pos = GetCellPosition(index);
			pos.x += m_halfCellSize;
			pos.z += m_halfCellSize;
			return pos;
		}

		public Bounds GetGridBounds()
		{
			Vector3 size = new Vector3(Width, 1f, Height);
			// Centred on the middle of the grid at the origin's height, one unit tall.
			return new Bounds(m_origin + new Vector3(size.x * 0.5f, 0f, size.z * 0.5f), size);
		}
	}
}
