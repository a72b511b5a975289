/*
 * A read-only, stack-only view of the values of a Matrix2<float>, which the indexer reads in
 * row-major order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly ref struct FloatMatrixSpan
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlySpan<float> values;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int rowCount, columnCount;

    public FloatMatrixSpan(Matrix2<float> buffer)
    {
        this.rowCount = buffer.RowCount;
        this.columnCount = buffer.ColumnCount;
        this.values = buffer.GetSpan();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public int GetRowCount() => rowCount;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public int GetColumnCount() => columnCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float this[int r, int c]
    {
        // Element (r, c) sits at r * columnCount + c, e.g. (2, 1) with 4 columns is index 9.
        // Unsafe.Add checks no bounds, so callers must keep r and c in range.
        [MethodImpl(MethodImplOptions.AggressiveInlining)] get => Unsafe.Add(ref MemoryMarshal.GetReference(values), r * columnCount + c);
    }
}
