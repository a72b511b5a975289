/*
 * Presents a float kernel's data as a read-only grid stored row by row. The constructor copies the
 * column and row counts and takes a span over the kernel's data, and the indexer maps a (row,
 * column) pair to one flat position. As a ref struct the view cannot be boxed or kept in a class
 * field.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly ref struct FloatMatrixView
{
	/// <summary>
	/// The span is read-only, so the view can read the kernel's data but never write to it.
	/// </summary>
	public FloatMatrixView(ConvolutionKernel<float> kernel)
	{
		this.columnCount = kernel.abjp;
		this.rowCount = kernel.abjq;
		this.data = kernel.abjt();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int GetColumnCount()
	{
		return this.columnCount;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int GetRowCount()
	{
		return this.rowCount;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float this[int row, int column]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get => this.data[row * this.GetColumnCount() + column];
	}

	/// <summary>
	/// Calls to this method are kept only when DEBUG is defined. It throws
	/// ArgumentOutOfRangeException carrying the offending value, with a message made of that value
	/// followed by a label.
	/// </summary>
	[Conditional("DEBUG")]
	private void CheckIndices(int row, int column)
	{
		if (row < 0 || row >= this.GetRowCount())
		{
			string paramName = StringTable.GetLabel(-535573129);
			object obj = row;
			string text2 = row.ToString();
			string text3 = StringTable.GetLabel(-535608153);
			throw new ArgumentOutOfRangeException(paramName, obj, text2 + text3);
		}
		if (column < 0 || column >= this.GetColumnCount())
		{
			string paramName2 = StringTable.GetLabel(-535573150);
			object obj2 = column;
			string text5 = column.ToString();
			string text6 = StringTable.GetLabel(-535608153);
			throw new ArgumentOutOfRangeException(paramName2, obj2, text5 + text6);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlySpan<float> data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int columnCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int rowCount;
}
