/*
 * Immutable header read straight from raw bytes: a kind, an offset and a length, then a row count
 * and a column count. Sequential layout with Pack = 1 keeps the fields at fixed byte positions
 * with no padding, 14 bytes in all (2 + 4 + 4 + 2 + 2).
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
internal readonly struct RecordHeader
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short kind;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int offset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int length;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short rowCount;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short columnCount;

	#endregion

	#region RecordHeader(short, int, int, short, short)

	public RecordHeader(short kind, int offset, int length, short rowCount, short columnCount)
	{
		this.kind = kind;
		this.offset = offset;
		this.length = length;
		this.rowCount = rowCount;
		this.columnCount = columnCount;
	}

	#endregion

	#region Getters

	public short GetKind()
	{
		return this.kind;
	}

	public int GetOffset()
	{
		return this.offset;
	}

	public int GetLength()
	{
		return this.length;
	}

	public short GetRowCount()
	{
		return this.rowCount;
	}

	public short GetColumnCount()
	{
		return this.columnCount;
	}

	#endregion

	#region ReadFrom

	/// <summary>
	/// Reinterprets the first 14 bytes of data in place, in the machine's byte order. With fewer
	/// than 14 bytes the cast is empty and indexing [0] throws IndexOutOfRangeException.
	/// </summary>
	public static RecordHeader ReadFrom(Span<byte> data)
	{
		return MemoryMarshal.Cast<byte, RecordHeader>(data)[0];
	}

	#endregion
}
