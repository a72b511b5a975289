/*
 * Stack-only view pairing two float matrices with two int buffers taken from GridBuffers. Buffer
 * element j sits at j times a stride, and both strides are read from the first matrix's cfzn and
 * cfzm.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox;

#nullable restore

internal readonly ref struct GridView
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Span<int> primaryBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Span<int> secondaryBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int primaryStride;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int secondaryStride;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FloatMatrixSpan rowView;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FloatMatrixSpan columnView;

	public GridView(in Matrix2<float> table1, in Matrix2<float> table2, GridBuffers storage)
	{
		rowView = new(table1);
		columnView = new(table2);

		primaryStride = table1.cfzn;
		// Both strides come from table1, so table2 has no effect on buffer addressing.
		secondaryStride = table1.cfzm;

		primaryBuffer = storage.ubo();
		secondaryBuffer = storage.ubp();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public FloatMatrixSpan GetRowView() => rowView;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public FloatMatrixSpan GetColumnView() => columnView;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ref int PrimaryElementAt(int j) => ref Unsafe.Add(ref MemoryMarshal.GetReference(primaryBuffer), j * primaryStride);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ref int SecondaryElementAt(int j) => ref Unsafe.Add(ref MemoryMarshal.GetReference(secondaryBuffer), j * secondaryStride);
}
