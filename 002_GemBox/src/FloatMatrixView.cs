using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a read-only view into a 2-dimensional matrix of floats.
/// </summary>
readonly ref struct FloatMatrixView
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ReadOnlySpan<float> values;
    /// <summary>
    /// The number of columns in this 2-dimensional view.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int columns;
    /// <summary>
    /// The number of rows in this 2-dimensional view.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int rows;

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatMatrixView" /> struct.
    /// </summary>
    public FloatMatrixView(Matrix2<float> a)
    {
        columns = a.Columns;
        rows = a.Rows;
        values = a.GetSpan();
    }

    /// <summary>
    /// Gets the number of columns in this 2-dimensional view.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetColumnCount() => columns;

    /// <summary>
    /// Gets the number of rows in this 2-dimensional view.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetRowCount() => rows;

    /// <summary>
    /// Indexer at a specified position in this 2-dimensional view.
    /// </summary>
    /// <param name="a">The row offset to the item.</param>
    /// <param name="b">The column offset to the item.</param>
    /// <returns>Returns the item from the current view at the specified position.</returns>
    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float this[int a, int b]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            // No bounds check runs in release builds, so indices out of range read memory outside
            // the view.
            return Unsafe.Add(ref MemoryMarshal.GetReference(values), a * GetColumnCount() + b);
        }
    }

    /// <remarks><para>Verifies whether <paramref name="a" /> and <paramref name="b" /> are in bounds.</para></remarks>
    [Conditional("DEBUG")]
    private void VerifyBounds(int a, int b)
    {
        if (a < 0 || a >= GetRowCount())
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898407409), a, $"{a}{ResourceStrings.ResolveString(1898439326)}");

        if (b < 0 || b >= GetColumnCount())
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898407396), b, $"{b}{ResourceStrings.ResolveString(1898439326)}");
    }
}
