/*
 * Gives a read-only, stack-only view over a float matrix's flattened data, taking its dimensions
 * and span at construction. Elements are read in row-major order, where x selects the row and y
 * the column.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly ref struct MatrixView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlySpan<float> normalized;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int width, height;

    public MatrixView(Matrix2<float> normalized)
    {
        this.width = normalized.ngx;
        this.height = normalized.ngy;
        this.normalized = normalized.nhb();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetColumnCount() => width;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetRowCount() => height;

    [IndexerName("aoze")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float this[int x, int y]
    {
        // The offset is x*width+y; with width 3, [1,2] reads element 5. There is no bounds check,
        // so callers must keep x below the row count and y below the column count.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => Unsafe.Add(ref MemoryMarshal.GetReference(normalized), (x * GetColumnCount()) + y);
    }

    /// <summary>
    /// Removed from non-DEBUG builds; it checks x as a row index and y as a column index, matching
    /// the indexer's layout.
    /// </summary>
    [Conditional("DEBUG")]
    private void ValidateIndices(int x, int y)
    {
        if (x < 0 || x >= GetRowCount())
            throw new ArgumentOutOfRangeException(StringResources.GetString(1104309432), x, $"{x}{StringResources.GetString(1104335920)}");

        if (y < 0 || y >= GetColumnCount())
            throw new ArgumentOutOfRangeException(StringResources.GetString(1104309421), y, $"{y}{StringResources.GetString(1104335920)}");
    }
}
