/*
 * Reads and writes a tagged binary path grid holding one walkability bit per cell packed 32 to an
 * int, a 16-bit height per cell in hundredths of a metre and one weight byte per cell, and answers
 * per-cell block, height and weight queries from the loaded arrays. SavePathGridData writes
 * placeholder section offsets and lengths, streams the three sections row by row, then seeks back
 * to fill them in. Load reads the header, seeks to each section and copies it through one scratch
 * buffer into typed arrays. A cell counts as blocked when its packed bit is 0 or when a per-cell
 * counter raised and lowered by SetBlock is nonzero.
 */
#region

using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Runtime.InteropServices;

#endregion

/// <summary>
/// 一个cell占用1bit数据
/// </summary>
public class PathGridDataRunTime : PathGridData
{
	/// <summary>
	/// Four-byte marker that Load compares against the first four bytes of the stream before
	/// reading anything else.
	/// </summary>
	private static readonly byte[] TAG = { (byte)'R', (byte)'A', (byte)'T', (byte)'H' };

	/// <summary>
	/// Walkable bits in row-major order, with the first cell of each group of 32 in the int's top
	/// bit; a set bit means walkable and a clear bit means blocked.
	/// </summary>
	private int[] mergedDataRunTime;

	private short[] heightMapRunTime;

	private byte[] mergeWeightDataRunTime;

	/// <summary>
	/// Per-cell block counters indexed [row, column]; the array stays null until the first SetBlock
	/// call with block true.
	/// </summary>
	private byte[,] dynamicBlockDataRunTime;

	public override byte[] GetTag()
	{
		return TAG;
	}

	public struct DynamicBlocks
	{
		public byte[,] data;

		public int numberOfRows;
		public int numberOfColumns;
	}
	
	/// <summary>
	/// Hands out the live counter array, not a copy, so data is null when no dynamic block has been
	/// set or after ClearDynamicBlocks.
	/// </summary>
	public DynamicBlocks GetDynamicBlocksData()
	{
		return new DynamicBlocks()
		{
			data = dynamicBlockDataRunTime,
			numberOfRows = numberOfRows,
			numberOfColumns = numberOfColumns
		};
	}

	public void ClearDynamicBlocks()
	{
		dynamicBlockDataRunTime = null;
	}

	const int TempBufferSize = 1024 * 256;
	const uint TopByteHex = 0x80000000; //# 1000 0000 0000 0000 0000 0000 0000 0000

	//# 对读取的二进制数据进行解析
	//# 版本 numberOfRows numberOfColumns 宽度 高度 权重信息
	public override unsafe bool Load(BinaryReader r)
	{
		byte[] tag = Common.BinSerializer.Read_BytesFixSize(r, 4);
		if (!System.Linq.Enumerable.SequenceEqual(tag, GetTag()))
		{
			return false;
		}
		version = Common.BinSerializer.Read_Int32(r);
		headerSize = Common.BinSerializer.Read_Int32(r);
		fileSize = Common.BinSerializer.Read_Int32(r);
		levelName = Common.BinSerializer.Read_StringFixSize(r, 60);

		weightRadius = Common.BinSerializer.Read_Int32(r);
		numberOfColumns = Common.BinSerializer.Read_Int32(r);
		numberOfRows = Common.BinSerializer.Read_Int32(r);
		cellSize = Common.BinSerializer.Read_Single(r);
		position = Common.BinSerializer.Read_Vector3(r);
		heightRangeLimit = Common.BinSerializer.Read_Vector2(r);
		int mergedOffset = Common.BinSerializer.Read_Int32(r);
		int heightOffset = Common.BinSerializer.Read_Int32(r);
		int weightOffset = Common.BinSerializer.Read_Int32(r);
		int mergedLen = Common.BinSerializer.Read_Int32(r);
		int heightLen = Common.BinSerializer.Read_Int32(r);
		int weightLen = Common.BinSerializer.Read_Int32(r);


		var tempBlock = new KeyValuePair<byte[], bool>(null, false);

		try
		{
			// Blocks up to TempBufferSize come from the shared pool and may be longer than
			// requested, so every read and copy below uses the stored length, not the buffer
			// length. A file saved with no merged grid has -1 offsets and zero lengths, so no
			// section is sought and each array comes out empty.
			tempBlock = _ReallocMemBlock(ref tempBlock, mergedLen);
			var merged = tempBlock.Key;
			if (mergedLen > 0) r.BaseStream.Seek(mergedOffset, SeekOrigin.Begin);
			r.Read(tempBlock.Key, 0, mergedLen);

			// Four bytes make one int, and the bytes are reinterpreted in host byte order, which
			// agrees with BinaryWriter's little-endian output on little-endian hosts.
			int numOfInt = mergedLen >> 2;
			mergedDataRunTime = new int[numOfInt];
			fixed (byte* ptrMerged = &merged[0])
			{
				Marshal.Copy((IntPtr)(void*)ptrMerged, mergedDataRunTime, 0, numOfInt);
			}			
			
			
			tempBlock = _ReallocMemBlock(ref tempBlock, heightLen);
			var height = tempBlock.Key;
			if (heightLen > 0) r.BaseStream.Seek(heightOffset, SeekOrigin.Begin);
			r.Read(tempBlock.Key, 0, heightLen);

			int numOfShort = heightLen >> 1;
			heightMapRunTime = new short[numOfShort];
			fixed (byte* ptrHeight = &height[0])
			{
				Marshal.Copy((IntPtr)(void*)ptrHeight, heightMapRunTime, 0, numOfShort);
			}
			tempBlock = _ReallocMemBlock(ref tempBlock, weightLen);			
			var weight = tempBlock.Key;
			if (weightLen > 0) r.BaseStream.Seek(weightOffset, SeekOrigin.Begin);
			r.Read(tempBlock.Key, 0, weightLen);
			
			mergeWeightDataRunTime = new byte[weightLen];
			fixed (byte* ptrWeight = &weight[0])
			{
				Marshal.Copy((IntPtr)(void*)ptrWeight, mergeWeightDataRunTime, 0, weightLen);
			}
		}
		finally
		{
			_FreeMemBlock(ref tempBlock);
		}
	

		// Reciprocal kept alongside cellSize; a cellSize of 0 makes it positive infinity.
		_recipCellSize = 1.0f / cellSize;

		return true;
	}

	/// <summary>
	/// Returns cur unchanged when its buffer already holds size bytes. Otherwise it frees a pooled
	/// buffer and gets a new one: a pooled TempBufferSize block when size is at most 256 KiB, else
	/// an exact-size array. For lengths 40, 2000 and 300000 the first call pools a block, the
	/// second reuses it, and the third returns it and allocates unpooled.
	/// </summary>
	static KeyValuePair<byte[], bool> _ReallocMemBlock(ref KeyValuePair<byte[], bool> cur, int size)
	{
		if (cur.Key == null || cur.Key.Length < size)
		{
			bool cached = false;
			if (cur.Value && cur.Key != null)
			{
				var buf = cur.Key;
				Common.BlockPool<byte>.sharedInstance.Free(ref buf);
			}
			cached = false;

			byte[] buffer = null;
			if (size <= TempBufferSize)
			{
				buffer = Common.BlockPool<byte>.sharedInstance.Allocate(TempBufferSize);
			}

			// If the pool yields nothing, the exact-size array is used instead and is never sent
			// back to the pool.
			if (buffer != null)
			{
				cached = true;
			}
			else
			{
				buffer = new byte[size];
			}

			return new KeyValuePair<byte[], bool>(buffer, cached);
		}
		return cur;
	}

	/// <summary>
	/// Only pooled buffers go back to the pool; plain arrays are left to the garbage collector.
	/// </summary>
	static void _FreeMemBlock(ref KeyValuePair<byte[], bool> block)
	{
		if (block.Value && block.Key != null)
		{
			var buf = block.Key;
			Common.BlockPool<byte>.sharedInstance.Free(ref buf);
		}
	}

	//# 保存寻路信息
	//# 版本 numberOfRows numberOfColumns 宽度 高度 权重信息
	public override void SavePathGridData(BinaryWriter w, PathBlockComponent pb)
	{
		int headerPos = (int)w.Seek(0, SeekOrigin.Current); // 记录文件头位置，待写完之后会更新这里的数据

		int mergedOffset = -1; // merge block offset
		int heightOffset = -1; // height offset
		int weightOffset = -1; // 一个字节存储一个位置的路点权重信息
		int mergedLen = 0;    // merge block length
		int heightLen = 0;    // height data length (datum and delta height)
		int weightLen = 0;    // weight info length

		// 记录文件头，开始为不确定值
		Common.BinSerializer.Write_Int32(w, mergedOffset);
		Common.BinSerializer.Write_Int32(w, heightOffset);
		Common.BinSerializer.Write_Int32(w, weightOffset);

		Common.BinSerializer.Write_Int32(w, mergedLen);
		Common.BinSerializer.Write_Int32(w, heightLen);
		Common.BinSerializer.Write_Int32(w, weightLen);


		// 记录头结束的位置
		headerSize = (int)w.Seek(0, SeekOrigin.Current);

		if (pb.m_mergedPathGrid != null)
		{
			pb.MergeOutput();

			// 记录保存的位置
			mergedOffset = (int)w.Seek(0, SeekOrigin.Current);
			int totalInt = 0;
			int bitCount = 0;
			int tmpMerged = 0;
			for (int i = 0; i < numberOfRows; ++i)
			{
				for (int j = 0; j < numberOfColumns; ++j)
				{
					// Each cell shifts in at the bottom, so after 32 cells the first one sits in
					// the top bit, matching the TopByteHex >> offset mask in the readers.
					tmpMerged = (tmpMerged << 1) | (pb.m_mergedPathGrid[i, j] ? 1 : 0);

					++bitCount;
					if (bitCount == 32)
					{
						w.Write(tmpMerged);
						bitCount = 0;
						tmpMerged = 0;
						++totalInt;
					}
				}
			}

			// For 40 cells, one full int is written, then the 8 remaining bits are shifted left by
			// 24, giving totalInt 2 and mergedLen 8.
			if (bitCount > 0)
			{
				// The last, partial int is filled from its top bit too, as the readers expect.
				w.Write(tmpMerged << (32 - bitCount));
				++totalInt;
			}

			// merge数据的长度
			mergedLen = totalInt << 2; // total int * 4

			// 高度信息
			heightOffset = (int)w.Seek(0, SeekOrigin.Current);
			heightLen = numberOfRows * numberOfColumns * sizeof(Int16);

			for (int i = 0; i < numberOfRows; ++i)
			{
				for (int j = 0; j < numberOfColumns; ++j)
				{
					// Heights are scaled by 100 and truncated toward zero, so 12.345 m is stored
					// as 1234 and read back as 12.34; values beyond about ±327.67 m do not fit in
					// Int16.
					var data = (Int16)(pb.m_heightMap[i, j] * 100f);
					w.Write(data);
				}
			}

			weightOffset = (int)w.Seek(0, SeekOrigin.Current);
			totalInt = numberOfRows * numberOfColumns;
			weightLen = totalInt;
			for (int i = 0; i < numberOfRows; ++i)
			{
				for (int j = 0; j < numberOfColumns; ++j)
				{
					var data = pb.m_mergedWeightPathGrid[i, j];
					w.Write(data);
				}
			}
		}

		Common.BinSerializer.Write_StringFixSize(w, "EOF", 4);
		fileSize = (int)w.Seek(0, SeekOrigin.Current);

		// 回填头数据
		w.Seek(headerPos, SeekOrigin.Begin);
		// After the seek above, these six ints overwrite the placeholders in place, leaving the
		// writer just past the header rather than at the end of the file.
		Common.BinSerializer.Write_Int32(w, mergedOffset);
		Common.BinSerializer.Write_Int32(w, heightOffset);
		Common.BinSerializer.Write_Int32(w, weightOffset);

		Common.BinSerializer.Write_Int32(w, mergedLen);
		Common.BinSerializer.Write_Int32(w, heightLen);
		Common.BinSerializer.Write_Int32(w, weightLen);
	}

	/// <summary>
	/// Uses the same bit test as _IsBlock but with no bounds checks, so callers must pass 0 &lt;=
	/// column &lt; numberOfColumns and 0 &lt;= row &lt; numberOfRows. With 10 columns, row 3 and
	/// column 7 give index 37, int 1 and offset 5, so the mask is 0x04000000.
	/// </summary>
	public override bool IsBlock_unsafe(int column, int row)
	{
		int index = row * numberOfColumns + column;

		int offset = index & 0x1F;
		return ((mergedDataRunTime[(index >> 5)] & (TopByteHex >> offset)) == 0) || (dynamicBlockDataRunTime != null && dynamicBlockDataRunTime[row ,column] != 0);
	}

	protected override bool _IsBlock(int column, int row)
	{
		// 超出界限的，默认给予的是块，不可行走
		if (column < 0 || column >= numberOfColumns) return true;
		if (row < 0 || row >= numberOfRows) return true;

		int index = row * numberOfColumns + column;

		int offset = index & 0x1F;
		return ((mergedDataRunTime[(index >> 5)] & (TopByteHex >> offset)) == 0) || (dynamicBlockDataRunTime != null && dynamicBlockDataRunTime[row, column] != 0);
	}

	/// <summary>
	/// Counts blocks per cell, so overlapping blockers on the same cell each need their own
	/// unblock; unblocking never goes below zero, and out-of-range cells return false untouched.
	/// </summary>
	public override bool SetBlock(int column, int row, bool block = true)
	{
		// 超出界限的，不做处理
		if (column < 0 || column >= numberOfColumns) return false;
		if (row < 0 || row >= numberOfRows) return false;

		if (block)
		{
			if (dynamicBlockDataRunTime == null)
			{
				dynamicBlockDataRunTime = new byte[numberOfRows, numberOfColumns];
			}
			// The counter is a byte, so a 256th block on one cell wraps it to 0 and the cell then
			// reads as unblocked.
			dynamicBlockDataRunTime[row, column]++;
		}
		else if (dynamicBlockDataRunTime != null && dynamicBlockDataRunTime[row, column] > 0)
		{
			dynamicBlockDataRunTime[row, column]--;
		}

		return true;
	}

	//# 数据下标：[行, 列] 单位：米
	override public float GetHeight_unsafe(int column, int row)
	{
		int index = row * numberOfColumns + column;
		return heightMapRunTime[index] / 100f;
	}

	//#数据下标：[行, 列]
	//#根据给定的列数和行数，可以获取权重路点中一个数值，该数值在0和255之间变化。
	//#当整个地图的寻路路点权重信息不变时，该数值也将保持不变
	override public byte GetWeightData_unsafe(int column, int row)
	{
		int index = row * numberOfColumns + column;
		return mergeWeightDataRunTime[index];
	}
}
