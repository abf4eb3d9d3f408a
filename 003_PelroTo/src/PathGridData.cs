/*
 * Holds a navigation grid for one level and moves it between a binary file and memory. Save writes
 * a fixed header, then SavePathGridData writes the per-cell sections taken from a
 * PathBlockComponent and goes back to fill in their offsets and sizes. Load reads the same layout
 * and packs the walkable and baked masks into 32-column bit words. Queries map world x and z onto
 * column and row through position and _recipCellSize, so Load or SetCellSize must run before them.
 * Cells can also be blocked at run time by a per-cell counter, and flood-fill and grid-walking
 * raycasts build on that blocked test.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;
 
public class PathGridData
{

    /// <summary>
    /// Grid coordinate used as the key of the closed set in IsInDeadZone; x is the column and y the
    /// row.
    /// </summary>
    public struct Point : System.IEquatable<Point>
    {
        public int x;
        public int y;

        public Point(int _x, int _y)
        {
            x = _x; y = _y;
        }

        public bool Equals(Point other)
        {
            return x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode();
        }
    }

    /// <summary>
    /// Stored as one byte per cell in the user-data section. Load casts each stored byte to this
    /// type without checking it, so values other than these three come through unchanged.
    /// </summary>
    public enum Flag : byte
    {
        None = 0,
        AddBlock = 1,
        RemoveBlock = 2,
    }

    /// <summary>
    /// Four-byte file signature. Save writes whatever GetTag returns and Load refuses a file whose
    /// first four bytes differ, so a subclass that overrides GetTag gets its own file kind.
    /// </summary>
    static byte[] TAG = { (byte)'P', (byte)'A', (byte)'T', (byte)'H' };
    /// <summary>
    /// Step limit for Raycast2d and RaycastEx2d. A walk longer than this many cell crossings logs a
    /// warning and reports no hit.
    /// </summary>
    const int MaxRaycastCellNum = 300;

    /// <summary>
    /// Set by Save to the current Unix time in seconds (milliseconds divided by 1000); Load only
    /// reads it back.
    /// </summary>
    public int version;

    /// <summary>
    /// Absolute stream offset where the per-cell sections begin, measured by SavePathGridData after
    /// the offset table is written. Save first writes whatever value the field still holds and
    /// patches it once the real value is known.
    /// </summary>
    public int headerSize;

    /// <summary>
    /// Stream position just past the trailing EOF marker. SavePathGridData fills it in and Save
    /// patches it into the header, in the same way as headerSize.
    /// </summary>
    public int fileSize;

    /// <summary>
    /// Written and read as a fixed 60-byte field.
    /// </summary>
    public string levelName = string.Empty;

    public int weightRadius;

    public int numberOfColumns;

    public int numberOfRows;

    /// <summary>
    /// World size of one square cell. Assign it through SetCellSize: writing the field directly
    /// leaves _recipCellSize on the old value, which every lookup except GetHeight uses.
    /// </summary>
    public float cellSize = 1;

    /// <summary>
    /// World position of the grid's corner. x maps to columns, z maps to rows, and y is only
    /// compared against heightRangeLimit.
    /// </summary>
    public Vector3 position = Vector3.zero;

    /// <summary>
    /// x is the lower bound and y the upper. When the grid's own position.y lies outside it,
    /// GetHeight returns x, and IsBlock(Vector3) and HasPathInRange(Vector3) return false for every
    /// query.
    /// </summary>
    public Vector2 heightRangeLimit = new Vector2(float.MinValue, float.MaxValue);

    /// <summary>
    /// Walkable mask packed 32 columns per int and indexed [row, column &gt;&gt; 5]. A set bit
    /// means the cell is open; a clear bit means it is blocked.
    /// </summary>
    private int[,] mergedData;
    /// <summary>
    /// Per-cell count of run-time blockers from SetBlock, allocated on the first block. Any nonzero
    /// count blocks the cell, whatever mergedData says.
    /// </summary>
    private byte[,] dynamicBlockData;
    /// <summary>
    /// Baked mask in the same packing as mergedData; it is only read by IsBakedBlock_unsafe.
    /// </summary>
    private int[,] bakedData;
    /// <summary>
    /// Height per cell indexed [row, column], stored as four bytes per value in the file.
    /// </summary>
    private float[,] heightMap;
    /// <summary>
    /// Per-cell flags. The array may stay null, which GetUserData_unsafe reports as None.
    /// </summary>
    private PathGridData.Flag[,] userData;
    /// <summary>
    /// One weight byte per cell indexed [row, column]. GetWeightData_unsafe and GetWeight index it
    /// without a null check.
    /// </summary>
    private byte[,] mergeWeightData;

    public float recipCellSize { get { return _recipCellSize; } }
    protected float _recipCellSize = 1;

    /// <summary>
    /// Keeps cellSize and its reciprocal in step. A size of 0 gives an infinite reciprocal rather
    /// than an exception.
    /// </summary>
    public void SetCellSize(float size) {
        cellSize = size;
        _recipCellSize = 1.0f / cellSize;
    }
	/// <summary>
	/// Writes the offset table and the per-cell sections, then seeks back and rewrites the table
	/// with real values. The writer is left just past the table, not at the end of the data; Save
	/// seeks again anyway. The loops run over this object's numberOfRows and numberOfColumns, so
	/// every array read from pb must be at least that large.
	/// </summary>
	public virtual void SavePathGridData (BinaryWriter w, PathBlockComponent pb)
	{
		// Position of the offset table, needed to come back and patch it at the end.
		int rwh = (int)w.Seek (0, SeekOrigin.Current);

		int blockPos = -1, heightPos = -1, bkBlockPos = -1, userDataPos = -1, weightPos = -1;
		int blockSize = 0, heightSize = 0, bkBlockSize = 0, userDataSize = 0, weightSize = 0;

		// Placeholders: -1 offsets and 0 sizes. If pb has no merged grid they are written back
		// unchanged, which Load reads as every section missing.
		BinSerializer.Write_Int32 (w, blockPos);
		BinSerializer.Write_Int32 (w, heightPos);
		BinSerializer.Write_Int32 (w, bkBlockPos);
		BinSerializer.Write_Int32 (w, userDataPos);
		BinSerializer.Write_Int32 (w, weightPos);
		BinSerializer.Write_Int32 (w, blockSize);
		BinSerializer.Write_Int32 (w, heightSize);
		BinSerializer.Write_Int32 (w, bkBlockSize);
		BinSerializer.Write_Int32 (w, userDataSize);
		BinSerializer.Write_Int32 (w, weightSize);
		// headerSize is an absolute position, so it includes the tag and header fields that Save
		// writes before this call.
		headerSize = (int)w.Seek (0, SeekOrigin.Current);

		if (pb.m_mergedPathGrid != null) {

			// These two pb calls must stay ahead of the writes below, because the sections copy
			// pb's arrays as they stand after these calls.
			pb.MergeOutput ();
			pb.UpdateWeightPathGridData ();

			// Each byte section holds one byte per cell in row-major order. For a 20-column,
			// 10-row grid, count is 200, and the height section, at four bytes per float, is 800.
			int count = (this.numberOfRows * this.numberOfColumns);

			blockPos = (int)w.Seek (0, SeekOrigin.Current);
			blockSize = count;

			for (int r = 0; r < this.numberOfRows; r++) {
				for (int c = 0; c < this.numberOfColumns; c++) {
					// true in the merged grid is written as 1, which Load turns into a set (open)
					// bit.
					w.Write ((byte)(pb.m_mergedPathGrid [r, c] ? 1 : 0));
				}
			}

			heightPos = (int)w.Seek (0, SeekOrigin.Current);
			heightSize = this.numberOfRows * this.numberOfColumns * 4;

			for (int r = 0; r < this.numberOfRows; r++) {
				for (int c = 0; c < this.numberOfColumns; c++) {
					w.Write (pb.m_heightMap [r, c]);
				}
			}

			bkBlockPos = (int)w.Seek (0, SeekOrigin.Current);
			bkBlockSize = count;

			for (int r = 0; r < this.numberOfRows; r++) {
				for (int c = 0; c < this.numberOfColumns; c++) {
					w.Write ((byte)(pb.m_bakePathGridOutput [r, c] ? 1 : 0));
				}
			}

			userDataPos = (int)w.Seek (0, SeekOrigin.Current);
			count = this.numberOfRows * this.numberOfColumns;
			userDataSize = count;

			for (int r = 0; r < this.numberOfRows; r++) {
				for (int c = 0; c < this.numberOfColumns; c++) {
					byte userData = (byte)pb.m_userPathGridOutput [r, c];
					w.Write (userData);
				}
			}

			weightPos = (int)w.Seek (0, SeekOrigin.Current);
			count = this.numberOfRows * this.numberOfColumns;
			weightSize = count;

			for (int r = 0; r < this.numberOfRows; r++) {
				for (int c = 0; c < this.numberOfColumns; c++) {
					byte outputData = pb.m_mergedWeightPathGrid [r, c];
					w.Write (outputData);
				}
			}
		}

		// Four-byte end marker, written even when no sections were written; fileSize includes it.
		BinSerializer.Write_StringFixSize (w, "EOF", 4);

		fileSize = (int)w.Seek(0, SeekOrigin.Current);

		// Overwrite the placeholders with the real table, in the same order Load reads it.
		w.Seek (rwh, SeekOrigin.Begin);
		BinSerializer.Write_Int32 (w, blockPos);
		BinSerializer.Write_Int32 (w, heightPos);
		BinSerializer.Write_Int32 (w, bkBlockPos);
		BinSerializer.Write_Int32 (w, userDataPos);
		BinSerializer.Write_Int32 (w, weightPos);
		BinSerializer.Write_Int32 (w, blockSize);
		BinSerializer.Write_Int32 (w, heightSize);
		BinSerializer.Write_Int32 (w, bkBlockSize);
		BinSerializer.Write_Int32 (w, userDataSize);
		BinSerializer.Write_Int32 (w, weightSize);
	}

    /// <summary>
    /// Virtual so a subclass can choose the signature that Save writes and Load expects.
    /// </summary>
    public virtual byte[] GetTag()
    {
        return TAG;
    }

    /// <summary>
    /// Writes the header in the exact order Load reads it, then the sections. It then returns to
    /// the headerSize and fileSize fields to store values only known after SavePathGridData. The
    /// writer's stream must support seeking, and the writer ends just after the fileSize field
    /// rather than at the end of the data.
    /// </summary>
    public void Save(BinaryWriter w, PathBlockComponent pb)
    {
        BinSerializer.Write_BytesFixSize(w, GetTag(), 4);
        // version
        version = (int)(Utils.NowUnixTimeMS() / 1000);
        BinSerializer.Write_Int32(w, version);

        // head_size
        long rw0 = w.Seek(0, SeekOrigin.Current);
        BinSerializer.Write_Int32(w, headerSize);

        // file_size
        BinSerializer.Write_Int32(w, fileSize);

        // level_name
        BinSerializer.Write_StringFixSize(w, levelName, 60);

        BinSerializer.Write_Int32(w, weightRadius);

        BinSerializer.Write_Int32(w, numberOfColumns);
        BinSerializer.Write_Int32(w, numberOfRows);
        BinSerializer.Write_Single(w, cellSize);

        BinSerializer.Write_Vector3(w, position);
        BinSerializer.Write_Vector2(w, heightRangeLimit);

        // Sets headerSize and fileSize as a side effect.
        SavePathGridData(w, pb);

        w.Seek((int)rw0, SeekOrigin.Begin);
        BinSerializer.Write_Int32(w, headerSize);
        BinSerializer.Write_Int32(w, fileSize);
    }

    /// <summary>
    /// No bounds check: the caller must pass 0 &lt;= column &lt; numberOfColumns and 0 &lt;= row
    /// &lt; numberOfRows, and mergedData must have been loaded. Column 37, for example, reads word
    /// 37 &gt;&gt; 5 = 1 and bit 37 &amp; 31 = 5. The cell is blocked if that bit is clear or its
    /// dynamic count is nonzero.
    /// </summary>
    public virtual bool IsBlock_unsafe(int column, int row)
    {
        int column_d32 = column >> 5;
        int column_m32 = column & 0x1F;
        return (mergedData[row, column_d32] & (1 << column_m32)) == 0 || (dynamicBlockData != null && dynamicBlockData[row, column] != 0);
    }

    /// <summary>
    /// Unlike IsBlock_unsafe, this ignores dynamic blockers, and it reports open when no baked mask
    /// has been loaded.
    /// </summary>
    public bool IsBakedBlock_unsafe(int column, int row)
    {
        if (bakedData == null)
            return false;

        int column_d32 = column >> 5;
        int column_m32 = column & 0x1F;
        return (bakedData[row, column_d32] & (1 << column_m32)) == 0;
    }

    /// <summary>
    /// Indexes heightMap directly, so coordinates must be in range and a height section must have
    /// been loaded.
    /// </summary>
    public virtual float GetHeight_unsafe(int column, int row)
    {
        return heightMap[row, column];
    }

    /// <summary>
    /// Returns None when no user-data section was loaded; coordinates are not checked otherwise.
    /// </summary>
    public Flag GetUserData_unsafe(int column, int row)
    {
        if (userData != null) return userData[row, column];
        return PathGridData.Flag.None; 
    }

    public virtual byte GetWeightData_unsafe(int column, int row)
    {
        return mergeWeightData[row, column];
    }


    /// <summary>
    /// Maps world x and z to a cell by truncating toward zero and returns that cell's height. It
    /// returns heightRangeLimit.x when the grid is out of its height range or the point is outside
    /// the grid. pos is passed by ref but not changed.
    /// </summary>
    public float GetHeight(ref Vector3 pos)
    {
        if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
            return heightRangeLimit.x;

        // Computed from cellSize here rather than taken from _recipCellSize, so this method
        // follows cellSize even when it was set without SetCellSize.
        float recipCellSize = 1.0f / cellSize;

        // The cast truncates toward zero: with cellSize 1, a point 0.5 units before the grid's
        // corner gives column 0 and is accepted rather than rejected.
        int column = (int)((pos.x - position.x) * recipCellSize);
        int row = (int)((pos.z - position.z) * recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return heightRangeLimit.x;

        if (row < 0 || row >= numberOfRows)
            return heightRangeLimit.x;

        return GetHeight_unsafe(column, row);
    }

    /// <summary>
    /// Outside the grid, or when the grid is out of its height range, the answer is false (not
    /// blocked), the opposite of _IsBlock's edge rule.
    /// </summary>
    public bool IsBlock(Vector3 pos)
    {
        if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
            return false;

        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.z - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;

        return IsBlock_unsafe(column, row);
    }



    public bool IsValid(int column, int row)
    {
        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;
        return true;
    }

    /// <summary>
    /// pos.y is compared with position.z, because 2D points here are in the x/z plane.
    /// </summary>
    public bool IsValid(Vector2 pos)
    {
        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.y - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;

        return true;
    }

    /// <summary>
    /// Packs row into the upper 16 bits and column into the lower 16, or returns -1 outside the
    /// grid. Row 3, column 5 gives (3 &lt;&lt; 16) | 5 = 196613. Columns above 65535 would run into
    /// the row bits.
    /// </summary>
    public int GetCellID(ref Vector3 pos)
    {
        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.z - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return -1;

        if (row < 0 || row >= numberOfRows)
            return -1;

        return (int)((((uint)(row)) << 16) | ((uint)(column)));
    }

    public int GetCellID(ref Vector2 pos)
    {
        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.y - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return -1;

        if (row < 0 || row >= numberOfRows)
            return -1;

        return (int)((((uint)(row)) << 16) | ((uint)(column)));
    }


    public int GetCellID(float x, float y)
    {
        int column = (int)((x - position.x) * _recipCellSize);
        int row = (int)((y - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return -1;

        if (row < 0 || row >= numberOfRows)
            return -1;

        return (int)((((uint)(row)) << 16) | ((uint)(column)));
    }

    /// <summary>
    /// Packs without any range check, so out-of-grid coordinates still give an id.
    /// </summary>
    public int GetCellID(int column, int row)
    {
        return (int)((((uint)(row)) << 16) | ((uint)(column)));
    }

    /// <summary>
    /// Returns the cell's lower corner relative to the grid corner; position is not added.
    /// </summary>
    public Vector2 GetCellPosition2d(int column, int row)
    {
        return new Vector2(column * cellSize, row * cellSize);
    }

    public Vector2 GetCellPosition2d(int id)
    {
        // Decodes the id as GetCellID packed it. Unlike GetCellCoord, this does not special-case
        // -1.
        return new Vector2((id & 0xFFFF) * cellSize, (id >> 16) * cellSize);
    }

    /// <summary>
    /// Inverse of GetCellID. Returns false and -1 coordinates for the -1 outside id.
    /// </summary>
    public bool GetCellCoord(int id, out int column, out int row)
    {
        if (id == -1)
        {
            column = -1;
            row = -1;
            return false;
        }
        row = id >> 16;
        column = id & 0xFFFF;
        return true;
    }


    /// <summary>
    /// Same as IsBlock(Vector3) but without the height-range check; pos.y stands for world z.
    /// </summary>
    public bool IsBlock(Vector2 pos)
    {
        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.y - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;

        return IsBlock_unsafe(column, row);
    }

    /// <summary>
    /// True if any cell in a square around the cell of pos is open. The radius becomes a whole
    /// number of cells by truncation: radius 1 with cellSize 0.5 gives 2 and a 5x5 square, and a
    /// radius below one cell checks only the cell itself. The centre must be inside the grid, but
    /// square cells beyond the edge count as blocked.
    /// </summary>
    public bool HasPathInRange(Vector3 pos, float radius = 1.0f)
    {
        if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
            return false;

        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.z - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;
        int r = (int)(radius * _recipCellSize);

        return _HasPathInRange(column, row, r);
    }
    /// <summary>
    /// Vector2 form, with pos.y as world z and no height-range check.
    /// </summary>
    public bool HasPathInRange(Vector2 pos, float radius = 1.0f)
    {
        int column = (int)((pos.x - position.x) * _recipCellSize);
        int row = (int)((pos.y - position.z) * _recipCellSize);

        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;

        int r = (int)(radius * _recipCellSize);

        return _HasPathInRange(column, row, r);

    }

    /// <summary>
    /// Copies the blocked state of every cell, static and dynamic. Without transpose the result is
    /// indexed [row, column]; with transpose it is [column, row].
    /// </summary>
    public bool[,] GetSolidity( bool transpose)
    {
        bool[,] solidity;
        if (transpose) 
        {
            solidity = new bool[numberOfColumns, numberOfRows];
            
            // In this branch c walks rows and r walks columns, so solidity[r, c] is [column, row].
            for(int c = 0; c < numberOfRows; c++)
                for(int r = 0; r < numberOfColumns; r++)           
                    solidity[r, c] = IsBlock_unsafe(r, c);
           return solidity;
        }
        
        solidity = new bool[numberOfRows, numberOfColumns];       
        for(int r = 0; r < numberOfRows; r++)
            for(int c = 0; c < numberOfColumns; c++)
                solidity[r, c] = IsBlock_unsafe(c, r);      
      return solidity;
    }
    
    /// <summary>
    /// Copies mergeWeightData in the same two layouts as GetSolidity; a weight section must have
    /// been loaded.
    /// </summary>
    public byte[,] GetWeight( bool transpose)
    {
        byte[,] weight;
        if (transpose) 
        {         
            weight = new byte[numberOfColumns, numberOfRows];  
            // As in GetSolidity, the loop names are swapped, so weight[r, c] is [column, row].
            for(int c = 0; c < numberOfRows; c++)
                for(int r = 0; r < numberOfColumns; r++)           
                    weight[r, c] = GetWeightData_unsafe(r, c);
           return weight;
        }
        
        weight = new byte[numberOfRows, numberOfColumns]; 
        for(int r = 0; r < numberOfRows; r++)
            for(int c = 0; c < numberOfColumns; c++)
                weight[r, c] = GetWeightData_unsafe(c, r);      
      return weight;
    }


    /// <summary>
    /// Bounds-checked blocked test used by the range checks and raycasts. Any cell outside the grid
    /// counts as blocked, so the grid edge behaves as a wall.
    /// </summary>
    protected virtual bool _IsBlock(int column, int row)
    {
        if (column < 0 || column >= numberOfColumns)
            return true;

        if (row < 0 || row >= numberOfRows)
            return true;

        int column_d32 = column >> 5;
        int column_m32 = column & 0x1F;
        return (mergedData[row, column_d32] & (1 << column_m32)) == 0 || (dynamicBlockData != null && dynamicBlockData[row, column] != 0);
    }

    /// <summary>
    /// Adds or removes one run-time blocker on a cell and returns false only when the cell is
    /// outside the grid. Blockers are counted, so two blocks followed by one unblock leave the cell
    /// blocked. An unblock before any block does nothing, because the array does not exist yet.
    /// </summary>
    public virtual bool SetBlock(int column, int row, bool block = true)
    {
        if (column < 0 || column >= numberOfColumns)
            return false;

        if (row < 0 || row >= numberOfRows)
            return false;

        if (block)
        {
            if (dynamicBlockData == null)
                dynamicBlockData = new byte[numberOfRows, numberOfColumns];

            // In C#'s default unchecked context, byte arithmetic wraps without an error: the 256th
            // block on one cell brings the count back to 0, and an unblock at 0 gives 255.
            dynamicBlockData[row, column]++;
        }
        else
        {
            if (dynamicBlockData != null)
                dynamicBlockData[row, column]--;
        }

        return true;
    }

    /// <summary>
    /// Scratch tables for IsInDeadZone. Being static, they are shared by every instance and cleared
    /// after each search, so searches must not overlap, for example from two threads.
    /// </summary>
    private static List<Point> IsInDeadZone_openTable = new List<Point>();
    private static HashSet<Point> IsInDeadZone_closedTable = new HashSet<Point>();
    /// <summary>
    /// Flood-fills the open region containing (col, row) with a depth-first stack over the four
    /// neighbours, and returns true when that region has fewer than minArea cells. The search stops
    /// as soon as minArea cells are counted, so its cost is bounded by minArea. Example: with
    /// minArea 3, starting from an open cell whose only open neighbour is walled in counts 2 and
    /// returns true.
    /// </summary>
    public bool IsInDeadZone(int col, int row, int minArea, bool skipRoot)
    {
        // With skipRoot, the start cell is counted and expanded even if it is blocked; neighbours
        // must still be open.
        if (!skipRoot && _IsBlock(col, row))
            return true;

        // An out-of-grid start is a dead zone even with skipRoot.
        if (!IsValid(col, row))
            return true;

        int counter = 0;
        List<Point> O = IsInDeadZone_openTable;
        HashSet<Point> C = IsInDeadZone_closedTable ;
        // finally empties the shared tables even if a check throws, so the next call starts clean.
        try
        {
            O.Add(new Point(col, row));


            while (O.Count > 0 && counter < minArea)
            {
                // The counter counts distinct cells. A cell pushed twice before it is closed is
                // skipped when popped again.
                int last = O.Count - 1;
                Point current = O[last];
                O.RemoveAt(last);
                if (!C.Add(current))
                    continue;
                counter += 1;

                // Neighbours are pushed only if they are inside the grid, open (static and
                // dynamic) and not yet closed. A cell can still be pushed twice before it is
                // closed.
                Point r = new Point(current.x + 1, current.y);
                if (IsValid(r.x, r.y) && IsBlock_unsafe(r.x, r.y) == false && C.Contains(r) == false)
                    O.Add(r);

                Point l = new Point(current.x - 1, current.y);
                if (IsValid(l.x, l.y) && IsBlock_unsafe(l.x, l.y) == false && C.Contains(l) == false)
                    O.Add(l);

                Point d = new Point(current.x, current.y + 1);
                if (IsValid(d.x, d.y) && IsBlock_unsafe(d.x, d.y) == false && C.Contains(d) == false)
                    O.Add(d);

                Point u = new Point(current.x, current.y - 1);
                if (IsValid(u.x, u.y) && IsBlock_unsafe(u.x, u.y) == false && C.Contains(u) == false)
                    O.Add(u);
            }
        }
        finally
        {
            O.Clear();
            C.Clear();
        }

        // The start cell is always counted, so a minArea of 1 or less never counts as a dead zone
        // for a valid start.
        if (counter < minArea) return true;

        return false;
    }

    /// <summary>
    /// Scans the square of side 2 * radius + 1 centred on the cell and returns at the first open
    /// cell. Cells outside the grid count as blocked, so they never satisfy the test.
    /// </summary>
    private bool _HasPathInRange(int column, int row, int radius)
    {
        int top = row - radius;
        int left = column - radius;

        int bottom = row + radius;
        int right = column + radius;

        for (int r = top; r <= bottom; ++r)
        {
            for (int c = left; c <= right; ++c)
            {
                if (_IsBlock(c, r) == false)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirror of _HasPathInRange that returns at the first blocked cell. A square that reaches past
    /// the grid edge always gives true, because outside cells count as blocked.
    /// </summary>
    private bool _HasBlockInRange(int column, int row, int radius)
    {
        int top = row - radius;
        int left = column - radius;

        int bottom = row + radius;
        int right = column + radius;

        for (int r = top; r <= bottom; ++r)
        {
            for (int c = left; c <= right; ++c)
            {
                if (_IsBlock(c, r))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks the cells crossed by the segment from start to end, one boundary at a time, and
    /// returns the first crossing into a blocked cell. Coordinates are world units relative to the
    /// grid corner (position is not subtracted), with y standing for rows. The start cell is never
    /// tested; the end cell is. hit is the crossing point in those units and stays zero when
    /// nothing is hit.
    /// </summary>
    public bool Raycast2d(Vector2 start, Vector2 end, out Vector2 hit)
    {
        Vector2 realStart = new Vector2(start.x * _recipCellSize, start.y * _recipCellSize);
        Vector2 realEnd = new Vector2(end.x * _recipCellSize, end.y * _recipCellSize);
        hit = Vector2.zero;
        // When start and end are in the same cell, nothing is crossed, so there is no hit.
        if ((int)realStart.x == (int)realEnd.x && (int)realStart.y == (int)realEnd.y)
            return false;

        int sx = realEnd.x > realStart.x ? 1 : -1;
        int sy = realEnd.y > realStart.y ? 1 : -1;

        Vector2 dir = new Vector2(realEnd.x - realStart.x, realEnd.y - realStart.y);

        // One of these is infinite for an axis-aligned segment, since float division by zero does
        // not throw. Each slope is only used when crossing the other axis's boundaries, which such
        // a segment never does.
        float slope_x = dir.x / dir.y;
        float slope_y = dir.y / dir.x;

        float dist_x = realEnd.x - realStart.x;
        float dist_y = realEnd.y - realStart.y;

        dist_y = dist_y < 0 ? -dist_y : dist_y;
        dist_x = dist_x < 0 ? -dist_x : dist_x;

        int current_x = (int)realStart.x;
        int current_y = (int)realStart.y;

        // rx and ry are the distances along the segment to the next x and y boundary, both scaled
        // by |dx| * |dy| so they can be compared without dividing: (fraction left to the x
        // boundary) / |dx| becomes that fraction * |dy|. Each x step adds |dy| and each y step
        // adds |dx|. Example in cell units: from (0.5, 0.2) to (2.5, 1.2), rx = 0.5 and ry = 1.6,
        // so the walk crosses x = 1 (rx 1.5), then x = 2 (rx 2.5), then y = 1.
        float rx = dist_y * (sx > 0 ? 1.0f - realStart.x % 1.0f : realStart.x % 1.0f);
        float ry = dist_x * (sy > 0 ? 1.0f - realStart.y % 1.0f : realStart.y % 1.0f);
        int end_x = (int)realEnd.x;
        int end_y = (int)realEnd.y;

        Vector2 interestGrid = new Vector2();
        int counter = 0;

        bool notFoundX = current_x != end_x;
        bool notFoundY = current_y != end_y;
        while (notFoundX || notFoundY)
        {
            counter++;
            if (counter > MaxRaycastCellNum)
            {
                LogFile.Instance.LogWarning("Raycast2d toBreak, calulate overflow");
                break;
            }
            // The smaller value is the boundary met first; on a tie the y branch runs.
            if (rx < ry)
            {
                if (notFoundX)
                {
                    rx += dist_y;
                    current_x += sx;
                    if (_IsBlock(current_x, current_y))
                    {
                        // Moving right, the crossed boundary is the new cell's left edge; moving
                        // left, it is the right edge, one higher. The other coordinate follows
                        // from the line equation, and both are then scaled back by cellSize, so
                        // boundary 3 with cellSize 2 gives x = 6.
                        interestGrid.x = current_x;
                        if (sx < 0)
                            interestGrid.x += 1;
                        interestGrid.y = realStart.y + slope_y * (interestGrid.x - realStart.x);
                        interestGrid.x *= cellSize;
                        interestGrid.y *= cellSize;
                        hit = interestGrid;
                        return true;
                    }
                }
                else
                {
                    // x has reached end_x but y has not, so rx is pushed forward by whole x steps
                    // until it is no longer below ry, and the next pass takes the y step.
                    if (notFoundY == false)
                        break;

                    rx += Mathf.Ceil((ry - rx) / dist_y) * dist_y;
                }
            }
            else
            {
                if (notFoundY)
                {
                    ry += dist_x;
                    current_y += sy;
                    if (_IsBlock(current_x, current_y))
                    {
                        interestGrid.y = current_y;
                        if (sy < 0)
                            interestGrid.y += 1;
                        interestGrid.x = realStart.x + slope_x * (interestGrid.y - realStart.y);
                        interestGrid.x *= cellSize;
                        interestGrid.y *= cellSize;
                        hit = interestGrid;
                        return true;
                    }
                }
                else
                {
                    if (notFoundX == false)
                        break;

                    // Mirror case for a finished y axis. Because ties go to the y branch, ry must
                    // end strictly above rx here, or the loop would return to this branch without
                    // moving.
                    ry += Mathf.Ceil((rx - ry) / dist_x) * dist_x;
                    if (ry <= rx)
                    {
                        ry += dist_x;
                    }
                }
            }

            notFoundX = current_x != end_x;
            notFoundY = current_y != end_y;
        }

        return false;
    }


    /// <summary>
    /// Same walk as Raycast2d, but the hit test is delegated. func gets the column, row and
    /// _IsBlock result of each newly entered cell and returns true to stop there. The start cell is
    /// not passed to func, and func must not be null.
    /// </summary>
    public bool RaycastEx2d(Vector2 start, Vector2 end, out Vector2 hit, System.Func<int,int,bool,bool> func)
    {
        Vector2 realStart = new Vector2(start.x * _recipCellSize, start.y * _recipCellSize);
        Vector2 realEnd = new Vector2(end.x * _recipCellSize, end.y * _recipCellSize);
        hit = Vector2.zero;
        if ((int)realStart.x == (int)realEnd.x && (int)realStart.y == (int)realEnd.y)
            return false;

        int sx = realEnd.x > realStart.x ? 1 : -1;
        int sy = realEnd.y > realStart.y ? 1 : -1;

        Vector2 dir = new Vector2(realEnd.x - realStart.x, realEnd.y - realStart.y);

        float slope_x = dir.x / dir.y;
        float slope_y = dir.y / dir.x;

        float dist_x = realEnd.x - realStart.x;
        float dist_y = realEnd.y - realStart.y;

        dist_y = dist_y < 0 ? -dist_y : dist_y;
        dist_x = dist_x < 0 ? -dist_x : dist_x;

        int current_x = (int)realStart.x;
        int current_y = (int)realStart.y;

        float rx = dist_y * (sx > 0 ? 1.0f - realStart.x % 1.0f : realStart.x % 1.0f);
        float ry = dist_x * (sy > 0 ? 1.0f - realStart.y % 1.0f : realStart.y % 1.0f);
        int end_x = (int)realEnd.x;
        int end_y = (int)realEnd.y;

        Vector2 interestGrid = new Vector2();
        int counter = 0;

        bool notFoundX = current_x != end_x;
        bool notFoundY = current_y != end_y;
        while (notFoundX || notFoundY)
        {
            counter++;
            if (counter > MaxRaycastCellNum)
            {
                LogFile.Instance.LogWarning("Raycast2d toBreak, calulate overflow");
                break;
            }
            if (rx < ry)
            {
                if (notFoundX)
                {
                    rx += dist_y;
                    current_x += sx;
                    if (func.Invoke(current_x, current_y, _IsBlock(current_x, current_y)))
                    {
                        interestGrid.x = current_x;
                        if (sx < 0)
                            interestGrid.x += 1;
                        interestGrid.y = realStart.y + slope_y * (interestGrid.x - realStart.x);
                        interestGrid.x *= cellSize;
                        interestGrid.y *= cellSize;
                        hit = interestGrid;
                        return true;
                    }
                }
                else
                {
                    if (notFoundY == false)
                        break;

                    rx += Mathf.Ceil((ry - rx) / dist_y) * dist_y;
                }
            }
            else
            {
                if (notFoundY)
                {
                    ry += dist_x;
                    current_y += sy;
                    if (func.Invoke(current_x, current_y, _IsBlock(current_x, current_y)))
                    {
                        interestGrid.y = current_y;
                        if (sy < 0)
                            interestGrid.y += 1;
                        interestGrid.x = realStart.x + slope_x * (interestGrid.y - realStart.y);
                        interestGrid.x *= cellSize;
                        interestGrid.y *= cellSize;
                        hit = interestGrid;
                        return true;
                    }
                }
                else
                {
                    if (notFoundX == false)
                        break;

                    ry += Mathf.Ceil((rx - ry) / dist_x) * dist_x;
                    if (ry <= rx)
                    {
                        ry += dist_x;
                    }
                }
            }

            notFoundX = current_x != end_x;
            notFoundY = current_y != end_y;
        }

        return false;
    }

    /// <summary>
    /// Reads the layout written by Save and returns false only for a wrong tag. Arrays for sections
    /// that are absent keep whatever an earlier load left, and dynamic blockers are not reset. A
    /// short stream gives ReadBytes a shorter array, and parsing it then fails with an index
    /// exception.
    /// </summary>
    public virtual bool Load(BinaryReader r)
    {
        // A file whose tag is not this class's tag is refused.
        if (!System.Linq.Enumerable.SequenceEqual(BinSerializer.Read_BytesFixSize(r, 4), GetTag()))
            return false;
        
        // Header fields follow in Save's order; version and sizes are taken as read, not
        // validated.
        version = BinSerializer.Read_Int32(r);
        headerSize = BinSerializer.Read_Int32(r);
        fileSize = BinSerializer.Read_Int32(r);

        levelName = BinSerializer.Read_StringFixSize(r, 60);
        weightRadius = BinSerializer.Read_Int32(r);

        numberOfColumns = BinSerializer.Read_Int32(r);
        numberOfRows = BinSerializer.Read_Int32(r);
        cellSize = BinSerializer.Read_Single(r);

        position = BinSerializer.Read_Vector3(r);
        heightRangeLimit = BinSerializer.Read_Vector2(r);

        int blockPos = BinSerializer.Read_Int32(r);
        int heightPos = BinSerializer.Read_Int32(r);
        int bkBlockPos = BinSerializer.Read_Int32(r);
        int userDataPos = BinSerializer.Read_Int32(r);
        int weightPos = BinSerializer.Read_Int32(r);

        int blockSize = BinSerializer.Read_Int32(r);
        int heightSize = BinSerializer.Read_Int32(r);
        int bkBlockSize = BinSerializer.Read_Int32(r);
        int userDataSize = BinSerializer.Read_Int32(r);
        int weightSize = BinSerializer.Read_Int32(r);
        System.Action parseAction0 = null, parseAction1 = null, parseAction2 = null, parseAction3 = null, parseAction4 = null;
        // Sections are read at their stored offsets, not in file order. A file saved without a
        // merged grid has -1 offsets and 0 sizes here, so its block, height and baked sections
        // are skipped as the optional ones are.
        int count = this.numberOfRows * this.numberOfColumns;

        int count2 = count * 4;
        byte[] raw_mergedData;
        byte[] raw_heightMap;
        byte[] raw_bakedData;
        byte[] raw_userData;
        byte[] raw_mergeWeightData;

        // Ints per packed row, computed as (numberOfColumns + 32) / 32: 31 columns give 1, 32 give
        // 2, 64 give 3. This always covers column >> 5 for the last column.
        int numOfMaskColumn = (this.numberOfColumns + 32) / 32;

        raw_mergedData = null;
        raw_heightMap = null;
        raw_bakedData = null;
        // The block, height and baked sections are read together, and only blockSize decides
        // whether they are. Their offsets are taken as valid once it is positive.
        if (blockSize > 0)
        {
            r.BaseStream.Seek(blockPos, SeekOrigin.Begin);
            raw_mergedData = r.ReadBytes(count);

            r.BaseStream.Seek(heightPos, SeekOrigin.Begin);
            raw_heightMap = r.ReadBytes(count2);

            r.BaseStream.Seek(bkBlockPos, SeekOrigin.Begin);
            raw_bakedData = r.ReadBytes(count);
        }

        raw_userData = null;
        if (userDataSize > 0)
        {
            r.BaseStream.Seek(userDataPos, SeekOrigin.Begin);
            raw_userData = r.ReadBytes(count);
        }

        raw_mergeWeightData = null;
        if (weightSize > 0)
        {
            r.BaseStream.Seek(weightPos, SeekOrigin.Begin);
            raw_mergeWeightData = r.ReadBytes(count);
        }		

		parseAction0 = () => {
			mergedData = new int[this.numberOfRows, numOfMaskColumn];
			int i = 0;
			for(int row = 0; row < this.numberOfRows; row++){
				for(int c = 0; c < this.numberOfColumns; c++){
					// Each stored byte, 0 or 1 as Save writes it, is shifted into bit c & 31 of
					// word c >> 5. A stored value above 1 would also set higher bits.
					mergedData[row, c >> 5] |= raw_mergedData[i++] << (c & 0x1F);
				}
			}
		};

		parseAction1 = () => {
			// Utils converts the count2 raw bytes into a [rows, columns] float array.
			heightMap = Utils.ByteArrayToFloatArray(raw_heightMap, this.numberOfRows, this.numberOfColumns);
		};

		parseAction2 = () => {
			int i = 0;
			bakedData = new int[this.numberOfRows, numOfMaskColumn];
			for (int row = 0; row < this.numberOfRows; row++){
				for (int c = 0; c < this.numberOfColumns; c++){
					bakedData[row, c >> 5] |= raw_bakedData[i++] << (c & 0x1F);
				}
			}
		};

        parseAction3 = () => {
            userData = new PathGridData.Flag[this.numberOfRows, this.numberOfColumns];
            int i = 0;
            for (int row = 0; row < this.numberOfRows; row++) {
                for (int c = 0; c < this.numberOfColumns; c++) {
                    userData[row, c] = (PathGridData.Flag)raw_userData[i++];
                }
            }
        };

        parseAction4 = () =>
        {
            int i = 0;
            mergeWeightData = new byte[this.numberOfRows,this.numberOfColumns];
            for (int row = 0; row < this.numberOfRows; row++) {
                for (int c = 0; c < this.numberOfColumns; c++) {
                    mergeWeightData[row, c] = raw_mergeWeightData[i++];
                }
            }
        };

        // Parsing happens only after all seeks and reads are done, and each parse runs only when
        // its raw array was read.
        if (raw_mergedData != null)
        {
            parseAction0.Invoke();
            parseAction1.Invoke();
            parseAction2.Invoke();
        }

        if (raw_userData != null)
        {
            parseAction3.Invoke();
        }

        if (raw_mergeWeightData != null)
        {
            parseAction4.Invoke();
        }

        // Recomputed from the loaded cellSize, so position lookups use the file's cell size.
        _recipCellSize = 1.0f / cellSize;

        return true;
    }
}
